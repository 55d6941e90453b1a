using System;
using System.Drawing;
using System.Windows.Forms;

using MBNCSUtil;
using Asgard3.Core.BattleNetClient;
using Asgard3.Core.Plugin;
using Asgard3.Core.Database;
using Asgard3.Core; //added for custom listview


namespace ExamplePlugin
{
    public class Main : IPlugin //each plugin must have a a IPlugin interface
    {

        public IHost Host;
        public ParseCallback SID_PING;
        public ToolStripMenuItem myMenu = new ToolStripMenuItem();
        public ucListView myListView;
        public TabPage myTP;

        public string Author 
        { //each plugin needs an author string
            get 
            {
                return "Jordan";
            }
        }

        public string Name 
        { // each plugin needs a name  string
            get 
            {
                return "Example Plugin";
            }
        }

        public string Description 
        { //each plugin needs a description
            get 
            {
                return "A basic example of an asgard3 plugin.";
            }
        }

        //Its best to treat Initialize(IHost host) like you would a constructor or your plugin, it is called upon someones clicking on the lil button beside your plugin to load it.

        public void Initialize(IHost host)  //called upon loading the plugin
        {
            Host = host;
  
            // Replaces the client's outgoing queue with this plugin's QueueSystem, so every queued
            // chat line from here on is paced by it.
            Host.Client.QueueSystem = new QueueSystem(); //initialize the queue system provided in this example
            Host.Client.HandleSocketData += new SocketDataCallback(Client_HandleSocketData);
            Host.Client.HandleBattleNetChatEvents += new ChatEventCallback(Client_HandleBattleNetChatEvents);
            SID_PING = new ParseCallback(Bnet_Handle_0x25);
            Host.Client.RegisterParseCallback(BattleNetPacketID.Ping, SID_PING);

            // One handler serves both menu entries. myMenus_Click tells them apart by the clicked
            // item's Name.
            EventHandler myEvent = new EventHandler(myMenus_Click);

            myMenu.Text = "Example Plugin"; //sets the text of our main menu

            //this is how you set up a plugin menu, see myMenus_Click

            myMenu.DropDownItems.Add(PluginFunctions.NewToolMenu("Testing", "Users in Channel", myEvent));
            // "Unload" must stay in step with the case label in myMenus_Click, or the click does
            // nothing.
            myMenu.DropDownItems.Add(PluginFunctions.NewToolMenu("Unload", "Unload Me", myEvent));

            // The menu is handed to the host only after its items are added. Unload removes the
            // same instance, so keep myMenu as the one reference.
            Host.SetPluginMenu(myMenu); //submits the plugin menu to the host

            //example of using the user database
            host.UserDatabase.HandleDatabaseMessage += new UserDatabaseList.DelDatabaseHandle(UserDatabase_HandleDatabaseMessage);
            // The flag value is cast straight to DbFlags. Saving right after makes the entry
            // persist, and FindUser below reads it back.
            host.UserDatabase.AddUser("Jordan", "Example Plugin", (DbFlags)0x3FFFFFF);
            Host.UserDatabase.Save();
            // FindUser is called with the same name that was just added, so dbUser is expected to
            // be found here.
            DbUser dbUser = host.UserDatabase.FindUser("Jordan");
            Host.AddChat(Color.Yellow, string.Format("{0}:{1}", dbUser.Username, dbUser.Flags));

             #region Show my custom listview - ** EXAMPLE ONLY **
            myListView = new ucListView();
            // Keep the returned TabPage. RemoveListView in Unload needs this exact object.
            myTP = host.AddListView("Test", myListView);
            myListView.AddItem(new ListViewItem("Hi"));
            #endregion
        }


        void Command_Test(string Command, UserItem user, string message, CommandLocation ReceivedFrom)
        {
            //example for adding commands
            //you can add as many commands as you want to a plugin
            //you can also remove them upon shutting them down
        }

        private void UserDatabase_HandleDatabaseMessage(string message)
        {
            Host.AddChat(Color.Yellow, message);
        }

        private void Client_HandleSocketData(byte packetid, ServiceType socket, string username, string packet, Color col, SocketAction action)//handling incomming data from an active socket
        {
            // Receive and send carry different arguments, so only the Recieve branch is handled
            // and other actions fall through untouched.
            switch (action)
            {//since receiving and sending have two different types of args, we'll need to check action
                case SocketAction.Recieve:
                    switch (socket)
                    {
                        case ServiceType.Bnet: // this is where all the bnet packets are ripped in...

                            // packetid is a raw byte. On the Bnet socket it is read as a
                            // BattleNetPacketID.
                            BattleNetPacketID id = (BattleNetPacketID)packetid; //the packet ID of the current data
                            switch (id)
                            {
                                case BattleNetPacketID.AuthInfo: //0x50
                                    Host.AddChat(Color.AntiqueWhite, "The 0x50 packet has been received...");
                                    // A new Form1 is created on every 0x50 received.
                                    Form1 frm = new Form1(); //just a test form from vs2008 to test the show form function
                                    Host.ShowForm(frm); //sending form1 back to asgard to show it
                                    break; //AuthInfoPacketGot
                            }
                            break; // case ServiceType.BNet
                        case ServiceType.BNFTP:
                            break;
                    }
                    break; //case socketEvent.Recieved:
            }//switch action
        }// void Client_HandleSocketData

        /// <summary>
        /// What o holds depends on evt, so each case casts o[0] and o[1] to the types that event
        /// supplies.
        /// </summary>
        private void Client_HandleBattleNetChatEvents(BattleNetChatEventID evt, params object[] o)//handling the chat events , i.e. joins,ping,channels etc
        {
            switch (evt)
            {
                case BattleNetChatEventID.EID_SHOWUSER:
                case BattleNetChatEventID.EID_USER:
                case BattleNetChatEventID.EID_JOIN:
                case BattleNetChatEventID.EID_CHANNELFULL:
                    // For these events o[0] is a UserItem. The name comes from its nested User.
                    UserItem user = (UserItem)o[0]; // all of these commands put their parameter's into the o array, each event has a new set of params
                    //used when updating a user(s) name in a channel
                    Host.AddChat(Color.Orange, user.User.Name);
                    break; 
                case BattleNetChatEventID.EID_CHANNEL:
                case BattleNetChatEventID.EID_INFO:
                    
                    user = (UserItem)o[0];
                    string text = (string)o[1];
                    Host.AddChat(Color.Olive, "Username: " + user.User.Name + " <> " + text);
                    break; 
                case BattleNetChatEventID.EID_WHISPER:
                case BattleNetChatEventID.EID_WHISPERSENT:
                    // For whispers o[0] is a BattleNetFormatUser, not a UserItem, so Name is read
                    // directly.
                    BattleNetFormatUser usr = (BattleNetFormatUser)o[0];
                    text = (string)o[1];
                    Host.AddChat(Color.Olive, "Username: " + usr.Name + " <> " + text);
                    break;
                case BattleNetChatEventID.EID_ERROR:
                    break;
                case BattleNetChatEventID.EID_COMMAND:
                    break;
                case BattleNetChatEventID.EID_EMOTE:
                    break;
            }
        } //void Client_HandleBattleNetChatEvents

        #region Example Events
        private void myMenus_Click(object sender, EventArgs e)
        {
            //example of how to handle the plugin menu item clicks

            ToolStripMenuItem tsm = (ToolStripMenuItem)sender;
            switch (tsm.Name)
            {
                case "Testing":
                    // Lists the names the host currently holds for the channel, one chat line per
                    // user.
                    foreach (UserItem user in Host.Client.UserList.UsersInChannel)
                    {
                        Host.AddChat(Color.Blue, user.User.Name);
                    }
                    break;
                case "Unload":
                    Unload();
                    break;
            }
        }

        /// <summary>
        /// Reads one 32-bit value from the incoming 0x25 data and sends it straight back in a Ping
        /// packet. The read must come before the send, since the reply carries that value.
        /// </summary>
        private void Bnet_Handle_0x25(DataReader dr) //Our method of handling the ping
        { 
            Host.AddChat(Color.Green, "0x25");

            DataBuffer db = new DataBuffer();
            db.InsertInt32(dr.ReadInt32());
            Host.Client.SendBnetPacket(BattleNetPacketID.Ping, db);
        }
        #endregion

        /// <summary>
        /// Order matters. The list view and menu are removed while the host still has this plugin
        /// loaded, and UnloadPlugin comes last.
        /// </summary>
        public void Unload()
        {
            //example for removing your features, do this before calling UnloadPlugin()
            //you can also add removing features upon the UnloadPlugin event, if you'd like everything to happen in one spot
            Host.RemoveListView(myTP); //removes our listview
            Host.RemovePluginMenu(myMenu); //removes our plugin menu
            Host.UserDatabase.HandleDatabaseMessage -= new UserDatabaseList.DelDatabaseHandle(UserDatabase_HandleDatabaseMessage);
            Host.Client.HandleSocketData -= new SocketDataCallback(Client_HandleSocketData);
            Host.Client.HandleBattleNetChatEvents -= new ChatEventCallback(Client_HandleBattleNetChatEvents);
            Host.UnloadPlugin(); // removes myself

        }

        #region IPlugin Members //these methods are needed for any plugin using the IPlugin interface

        public string Filename
        {
            get
            {
                // Must equal the file name of the built assembly.
                return "ExamplePlugin.dll"; //must return the current filename of this dll
            }
        }

        public string URL
        {
            get
            {
                return "http://www.plugins.example/downloads/asgard3/plugins/ExamplePlugin.dll"; // must also return the URL to the latest version, for updating
            }
        }
      #endregion
    }
}
