// Stand-in for the bot program's window that hosts a plug-in: a menu bar, a tab control, a chat
// box that also writes each line to standard output and keeps it in ChatLog, and a text box whose
// line goes to the client's queue.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Asgard3.Core.BattleNetClient;
using Asgard3.Core.Database;
using Asgard3.Core.Plugin;

namespace Asgard3.Core
{
    public class ucListView : UserControl
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.List };

        public ucListView()
        {
            Controls.Add(list);
        }

        public void AddItem(ListViewItem item)
        {
            list.Items.Add(item);
        }
    }

    public class HostForm : Form, IHost
    {
        public IPlugin Plugin;
        public List<string> ChatLog = new List<string>();
        public MenuStrip MenuBar = new MenuStrip();
        public TabControl Tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly RichTextBox chat = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
        private readonly TextBox input = new TextBox { Dock = DockStyle.Bottom };

        public BnetSocket Client { get; private set; }
        public UserDatabaseList UserDatabase { get; private set; }

        public HostForm(string userFile = "users.txt")
        {
            Text = "Plug-in host";
            Size = new Size(640, 480);
            Client = new BnetSocket(this);
            UserDatabase = new UserDatabaseList(userFile);
            Tabs.TabPages.Add("Chat");
            Tabs.TabPages[0].Controls.Add(chat);
            Tabs.TabPages[0].Controls.Add(input);
            Controls.Add(Tabs);
            Controls.Add(MenuBar);
            MainMenuStrip = MenuBar;
            input.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter || Client.QueueSystem == null) return;
                Client.QueueSystem.Enqueue(input.Text);
                input.Clear();
            };
        }

        public void LoadPlugin(IPlugin plugin)
        {
            Plugin = plugin;
            plugin.Initialize(this);
        }

        public void AddChat(Color color, string text)
        {
            string line = "[" + color.Name + "] " + text;
            ChatLog.Add(line);
            Console.WriteLine(line);
            chat.SelectionStart = chat.TextLength;
            chat.SelectionColor = color;
            chat.AppendText(text + Environment.NewLine);
        }

        public void SetPluginMenu(ToolStripMenuItem menu)
        {
            MenuBar.Items.Add(menu);
        }

        public void RemovePluginMenu(ToolStripMenuItem menu)
        {
            MenuBar.Items.Remove(menu);
        }

        public TabPage AddListView(string caption, ucListView listView)
        {
            TabPage page = new TabPage(caption);
            listView.Dock = DockStyle.Fill;
            page.Controls.Add(listView);
            Tabs.TabPages.Add(page);
            return page;
        }

        public void RemoveListView(TabPage page)
        {
            Tabs.TabPages.Remove(page);
        }

        public void ShowForm(Form form)
        {
            form.Show();
        }

        public void UnloadPlugin()
        {
            AddChat(Color.Red, Plugin.Name + " unloaded.");
            Plugin = null;
        }
    }
}
