// Stand-in for the bot program's plug-in API: what a plug-in implements and what the bot hands it.
using System;
using System.Drawing;
using System.Windows.Forms;
using Asgard3.Core.BattleNetClient;
using Asgard3.Core.Database;

namespace Asgard3.Core.Plugin
{
    public interface IPlugin
    {
        string Author { get; }
        string Name { get; }
        string Description { get; }
        string Filename { get; }
        string URL { get; }
        void Initialize(IHost host);
    }

    public interface IHost
    {
        BnetSocket Client { get; }
        UserDatabaseList UserDatabase { get; }
        void AddChat(Color color, string text);
        void SetPluginMenu(ToolStripMenuItem menu);
        void RemovePluginMenu(ToolStripMenuItem menu);
        TabPage AddListView(string caption, ucListView listView);
        void RemoveListView(TabPage page);
        void ShowForm(Form form);
        void UnloadPlugin();
    }

    public static class PluginFunctions
    {
        public static ToolStripMenuItem NewToolMenu(string name, string text, EventHandler onClick)
        {
            return new ToolStripMenuItem(text, null, onClick, name);
        }
    }
}
