/*
 * Tests the example plug-in end to end: each test builds a fresh HostForm with its own temporary
 * user file, loads the plug-in, then drives it through the stub client's Receive and
 * RaiseChatEvent, menu clicks and the message queue. Results are read back from the host's
 * ChatLog, the client's Outgoing list, the tab control and the saved file. Timed tests pump the
 * Windows Forms message loop themselves, since no Application.Run is active. Parallel runs are
 * switched off because Application.OpenForms is shared by the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Asgard3.Core;
using Asgard3.Core.BattleNetClient;
using ExamplePlugin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates a new instance for every test, so the constructor and Dispose run around each one
/// and no state carries over.
/// </summary>
public class PluginTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file with a unique name, so tests never share a user file.
    /// </summary>
    private readonly string userFile = Path.GetTempFileName();
    private readonly HostForm host;

    public PluginTests()
    {
        host = new HostForm(userFile);
        host.LoadPlugin(new Main());
    }

    public void Dispose()
    {
        host.Dispose();
        File.Delete(userFile);
    }

    private ToolStripMenuItem PluginMenu
    {
        // SingleOrDefault gives null once the menu is removed, which the unload test relies on.
        get { return host.MenuBar.Items.OfType<ToolStripMenuItem>().SingleOrDefault(m => m.Text == "Example Plugin"); }
    }

    [Fact]
    public void InitializeSetsUpQueueMenuDatabaseAndTab()
    {
        Assert.IsType<QueueSystem>(host.Client.QueueSystem);
        // These are item Names, not captions; the DropDownItems["Testing"] lookups below depend on
        // them.
        Assert.Equal(new[] { "Testing", "Unload" }, PluginMenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
        // The listed flags run from A to Z, all 26 of them, so the user saved at load time holds
        // every flag.
        Assert.Contains("[Yellow] Jordan:A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z", host.ChatLog);
        Assert.Contains("[Yellow] Added Jordan.", host.ChatLog);
        Assert.Contains("[Yellow] Found Jordan.", host.ChatLog);
        TabPage page = host.Tabs.TabPages.Cast<TabPage>().Single(p => p.Text == "Test");
        // The first control on the page is the ucListView, and its first control is the ListView
        // inside it.
        ListView list = (ListView)page.Controls[0].Controls[0];
        Assert.Equal("Hi", list.Items[0].Text);
        // Save writes each user as "name flags addedBy", so a file starting with "Jordan " shows
        // the save ran.
        Assert.StartsWith("Jordan ", File.ReadAllText(userFile));
    }

    [Fact]
    public void UsersInChannelListsEachNameInBlue()
    {
        host.Client.UserList.UsersInChannel.Add(new UserItem(new BattleNetFormatUser("Alice")));
        host.Client.UserList.UsersInChannel.Add(new UserItem(new BattleNetFormatUser("Bob")));
        // Only the lines added by the click are compared, so earlier output from loading does not
        // matter.
        int before = host.ChatLog.Count;
        PluginMenu.DropDownItems["Testing"].PerformClick();
        Assert.Equal(new[] { "[Blue] Alice", "[Blue] Bob" }, host.ChatLog.Skip(before));
    }

    [Fact]
    public void UnloadRemovesTabAndMenuThenUnloadsPlugin()
    {
        PluginMenu.DropDownItems["Unload"].PerformClick();
        Assert.DoesNotContain(host.Tabs.TabPages.Cast<TabPage>(), p => p.Text == "Test");
        Assert.Null(PluginMenu);
        Assert.Null(host.Plugin);
        Assert.Equal("[Red] Example Plugin unloaded.", host.ChatLog.Last());
    }

    /// <summary>
    /// Returns the elapsed time; if the count is never reached it returns about timeoutMs, and the
    /// caller's range or content check then fails.
    /// </summary>
    private long PumpUntilSent(int count, int timeoutMs)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (host.Client.Outgoing.Count < count && watch.ElapsedMilliseconds < timeoutMs)
            Application.DoEvents();
        return watch.ElapsedMilliseconds;
    }

    [Fact]
    public void QueuePacesLinesByLength()
    {
        // The expected waits are near 8 s after this 61-character line and near 4 s after the
        // 5-character "short". Each wait is timed from the previous send.
        string longLine = new string('x', 61);
        host.Client.QueueSystem.Enqueue(longLine);
        host.Client.QueueSystem.Enqueue("short");
        host.Client.QueueSystem.Enqueue("last");
        PumpUntilSent(1, 1000);
        Assert.Equal(new[] { "chat " + longLine }, host.Client.Outgoing);
        Assert.InRange(PumpUntilSent(2, 10000), 7500, 8500);
        Assert.Equal("chat short", host.Client.Outgoing[1]);
        Assert.InRange(PumpUntilSent(3, 10000), 3500, 4500);
        Assert.Equal("chat last", host.Client.Outgoing[2]);
    }

    [Fact]
    public void QueueDropsDuplicatesClearsAndSendsPacketsAtOnce()
    {
        IQueue queue = host.Client.QueueSystem;
        queue.Enqueue("one");
        queue.Enqueue("two");
        queue.Enqueue("two");
        // The second "two" is dropped as a duplicate, so only two lines are waiting.
        Assert.Equal(2, queue.QueueCount());
        queue.EnqueuePacket(new byte[] { 0xFF, 0x00 });
        // The packet reaches Outgoing at once, ahead of the lines still queued.
        Assert.Equal(new[] { "raw FF-00" }, host.Client.Outgoing);
        queue.ClearQueue();
        Assert.Equal(0, queue.QueueCount());
        // Pumping for 300 ms after the clear shows no queued line is sent later.
        PumpUntilSent(2, 300);
        Assert.Single(host.Client.Outgoing);
    }

    [Fact]
    public void AuthInfoOnBnetShowsLineAndForm1()
    {
        // 0x51, and 0x50 arriving on the BNFTP socket, must both be ignored; only 0x50 on Bnet
        // reaches the parser.
        host.Client.Receive(0x51, new byte[0]);
        host.Client.Receive(0x50, new byte[0], ServiceType.BNFTP);
        Assert.DoesNotContain("[AntiqueWhite] The 0x50 packet has been received...", host.ChatLog);
        Assert.Empty(Application.OpenForms.OfType<Form1>());
        host.Client.Receive(0x50, new byte[0]);
        Assert.Contains("[AntiqueWhite] The 0x50 packet has been received...", host.ChatLog);
        Form1 form = Application.OpenForms.OfType<Form1>().Single();
        Assert.True(form.Visible);
        // Closing the form keeps it out of OpenForms for later tests.
        form.Close();
    }

    [Fact]
    public void PingIsAnsweredWithItsValue()
    {
        // These bytes are 0x12345678 in little-endian order, and the reply carries the same four
        // bytes in the same order.
        host.Client.Receive(0x25, new byte[] { 0x78, 0x56, 0x34, 0x12 });
        Assert.Contains("[Green] 0x25", host.ChatLog);
        Assert.Equal(new[] { "0x25 78-56-34-12" }, host.Client.Outgoing);
    }

    [Fact]
    public void ChatEventsShowTheirUsers()
    {
        int before = host.ChatLog.Count;
        host.Client.RaiseChatEvent(BattleNetChatEventID.EID_JOIN, new UserItem(new BattleNetFormatUser("Alice")));
        host.Client.RaiseChatEvent(BattleNetChatEventID.EID_CHANNEL, new UserItem(new BattleNetFormatUser("Bob")), "Op Room");
        host.Client.RaiseChatEvent(BattleNetChatEventID.EID_WHISPER, new BattleNetFormatUser("Carol"), "hi");
        host.Client.RaiseChatEvent(BattleNetChatEventID.EID_ERROR, "failed");
        // EID_ERROR adds no line, and the whisper's plain BattleNetFormatUser is shown just like a
        // UserItem's user.
        Assert.Equal(new[] { "[Orange] Alice", "[Olive] Username: Bob <> Op Room", "[Olive] Username: Carol <> hi" }, host.ChatLog.Skip(before));
    }
}
