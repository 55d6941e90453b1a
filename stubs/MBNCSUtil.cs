// Stand-in for the MBNCSUtil library, which NuGet does not serve: the two classes the plug-in
// calls, reading and writing little-endian values as Battle.net packets carry them.
using System.Collections.Generic;

namespace MBNCSUtil
{
    public class DataReader
    {
        private readonly byte[] data;
        private int position;

        public DataReader(byte[] data)
        {
            this.data = data;
        }

        public int ReadInt32()
        {
            int value = data[position] | data[position + 1] << 8 | data[position + 2] << 16 | data[position + 3] << 24;
            position += 4;
            return value;
        }
    }

    public class DataBuffer
    {
        private readonly List<byte> data = new List<byte>();

        public void InsertInt32(int value)
        {
            for (int i = 0; i < 4; i++)
                data.Add((byte)(value >> 8 * i));
        }

        public byte[] ToArray()
        {
            return data.ToArray();
        }
    }
}
