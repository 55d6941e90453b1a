// Does the bot's part: opens the stand-in host window, loads the plug-in, plays the server's side
// of a short logon, then runs the window until it is closed.
using System;
using System.Windows.Forms;
using Asgard3.Core;
using Asgard3.Core.BattleNetClient;

static class Program
{
    [STAThread]
    static void Main()
    {
        HostForm host = new HostForm();
        host.LoadPlugin(new ExamplePlugin.Main());
        host.Shown += delegate
        {
            host.Client.Receive((byte)BattleNetPacketID.Ping, BitConverter.GetBytes(0x12345678));
            host.Client.Receive((byte)BattleNetPacketID.AuthInfo, new byte[0]);
            host.Client.RaiseChatEvent(BattleNetChatEventID.EID_CHANNEL, new UserItem(new BattleNetFormatUser("ExampleUser")), "Example Channel");
            foreach (string name in new[] { "Alice", "Bob" })
            {
                UserItem user = new UserItem(new BattleNetFormatUser(name));
                host.Client.UserList.UsersInChannel.Add(user);
                host.Client.RaiseChatEvent(BattleNetChatEventID.EID_SHOWUSER, user);
            }
        };
        Application.Run(host);
    }
}
