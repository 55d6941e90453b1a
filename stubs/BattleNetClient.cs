// Stand-in for the bot program's Battle.net client. No server is behind it: what it sends is kept
// in Outgoing and shown in chat, and Receive and RaiseChatEvent play the server's side.
using System;
using System.Collections.Generic;
using System.Drawing;
using MBNCSUtil;
using Asgard3.Core.Plugin;

namespace Asgard3.Core.BattleNetClient
{
    public enum BattleNetPacketID : byte
    {
        Null = 0x00, EnterChat = 0x0A, GetChannelList = 0x0B, JoinChannel = 0x0C, ChatCommand = 0x0E,
        ChatEvent = 0x0F, Ping = 0x25, LogonResponse2 = 0x3A, AuthInfo = 0x50, AuthCheck = 0x51
    }

    public enum BattleNetChatEventID
    {
        EID_SHOWUSER, EID_USER, EID_JOIN, EID_CHANNELFULL, EID_CHANNEL, EID_INFO,
        EID_WHISPER, EID_WHISPERSENT, EID_ERROR, EID_COMMAND, EID_EMOTE
    }

    public enum ServiceType { Bnet, BNFTP }

    public enum SocketAction { Recieve, Send }

    public enum CommandLocation { Channel, Whisper }

    public delegate void ParseCallback(DataReader reader);
    public delegate void QueuedMessageReadyCallback(string message);
    public delegate void QueuedPacketReadyCallback(byte[] data);
    public delegate void SocketDataCallback(byte packetid, ServiceType socket, string username, string packet, Color col, SocketAction action);
    public delegate void ChatEventCallback(BattleNetChatEventID evt, params object[] o);

    public interface IQueue
    {
        int QueueCount();
        void Enqueue(string message);
        void ClearQueue();
        void EnqueuePacket(byte[] data);
        event QueuedMessageReadyCallback MessageReady;
        event QueuedPacketReadyCallback PacketReady;
    }

    public class BattleNetFormatUser
    {
        public string Name;

        public BattleNetFormatUser(string name)
        {
            Name = name;
        }
    }

    public class UserItem
    {
        public BattleNetFormatUser User;

        public UserItem(BattleNetFormatUser user)
        {
            User = user;
        }
    }

    public class UserList
    {
        public List<UserItem> UsersInChannel = new List<UserItem>();
    }

    public class BnetSocket
    {
        public UserList UserList = new UserList();
        public List<string> Outgoing = new List<string>();
        public event SocketDataCallback HandleSocketData;
        public event ChatEventCallback HandleBattleNetChatEvents;

        private readonly IHost host;
        private readonly Dictionary<BattleNetPacketID, ParseCallback> parsers = new Dictionary<BattleNetPacketID, ParseCallback>();
        private IQueue queue;

        public BnetSocket(IHost host)
        {
            this.host = host;
        }

        public IQueue QueueSystem
        {
            get { return queue; }
            set
            {
                queue = value;
                queue.MessageReady += message => Send("chat " + message);
                queue.PacketReady += data => Send("raw " + BitConverter.ToString(data));
            }
        }

        public void RegisterParseCallback(BattleNetPacketID id, ParseCallback callback)
        {
            parsers[id] = callback;
        }

        public void SendBnetPacket(BattleNetPacketID id, DataBuffer buffer)
        {
            Send(string.Format("0x{0:X2} {1}", (byte)id, BitConverter.ToString(buffer.ToArray())));
        }

        /// <summary>A packet from the server: raises HandleSocketData, then the parser registered for a Bnet packet's id.</summary>
        public void Receive(byte packetid, byte[] data, ServiceType socket = ServiceType.Bnet)
        {
            if (HandleSocketData != null)
                HandleSocketData(packetid, socket, null, BitConverter.ToString(data), Color.Gray, SocketAction.Recieve);
            ParseCallback parser;
            if (socket == ServiceType.Bnet && parsers.TryGetValue((BattleNetPacketID)packetid, out parser))
                parser(new DataReader(data));
        }

        public void RaiseChatEvent(BattleNetChatEventID evt, params object[] o)
        {
            if (HandleBattleNetChatEvents != null) HandleBattleNetChatEvents(evt, o);
        }

        private void Send(string line)
        {
            Outgoing.Add(line);
            host.AddChat(Color.Gray, "sent " + line);
        }
    }
}
