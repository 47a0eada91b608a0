/*
 * Tests for the Utils helpers: JSON reading and writing, keyboard shortcuts saved to and reloaded
 * from a config file, a background image loader filling a PictureBox, and a Packet's hex dump and
 * UDP send. The shortcut test must call Config.Read before ShortcutManager.InitShortcuts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Utils;
using Xunit;

/// <summary>
/// Tests in one xUnit collection run one at a time, which matters because these touch static Config
/// and ShortcutManager state and the global Trace listeners.
/// </summary>
[Collection("Utils")]
public class UtilsTests
{
    [Fact]
    public void JsonReadsAndWrites()
    {
        var chunks = Json.GetPendingChunks("[{\"chunkId\":1,\"duration\":30000},{\"chunkId\":2,\"name\":\"Ann\"}]");
        Assert.Equal(30000, chunks[0]["duration"]);
        Assert.Equal("Ann", chunks[1]["name"]);

        // String values go into the output verbatim as JSON fragments, so "\"x\"" becomes "x" and
        // "[1,2]" stays an array.
        var d = new Dictionary<string, string> { { "a", "1" }, { "b", "\"x\"" }, { "c", "{\"d\":2}" }, { "e", "[1,2]" }, { "f", "55" } };
        string s = Json.MakeJSONString(d);
        Assert.Equal("{\"a\":1,\"b\":\"x\",\"c\":{\"d\":2},\"e\":[1,2],\"f\":55}", s);
        Assert.Equal(d, Json.ReadJSONDict(s));
        Assert.Equal("{}", Json.MakeJSONString(new Dictionary<string, object>()));
    }

    [Fact]
    public void ShortcutsSaveAndReadBackThroughSettingsFile()
    {
        string cfg = ReplayReaderTests.Temp("config.txt");
        Config.Read(cfg);
        ShortcutManager.InitShortcuts();
        Assert.Equal(Keys.I, ShortcutManager.GetKeys("ResetCamera"));
        ShortcutManager.SetKeys("Pause", Keys.Control | Keys.F5);
        ShortcutManager.SaveShortcuts();

        // Reading the file again and re-initialising checks that the Pause binding survives a
        // reload.
        Config.Read(cfg);
        ShortcutManager.InitShortcuts();
        Assert.Equal(Keys.Control | Keys.F5, ShortcutManager.GetKeys("Pause"));
        // Shortcuts that were never set keep their defaults after the reload.
        Assert.Equal(Keys.D3, ShortcutManager.GetKeys("SetSpeed3"));
        Assert.Equal("~", ShortcutManager.KeysToString(Keys.Oemtilde));
    }

    // Needs a display: run under xvfb-run.
    [Fact]
    public void ImageLoaderSetsIconOffUiThread()
    {
        using (Form form = new Form())
        {
            PictureBox box = new PictureBox();
            form.Controls.Add(box);
            form.Show();
            new ThreadedImageLoader(box, "NoArtShipped");
            Stopwatch sw = Stopwatch.StartNew();
            // DoEvents pumps the message queue so work handed back to the UI thread can run; the
            // wait gives up after 10 seconds.
            while (box.BackgroundImage == null && sw.ElapsedMilliseconds < 10000)
                Application.DoEvents();
            Assert.NotNull(box.BackgroundImage);
            Assert.Equal(64, box.BackgroundImage.Width);
        }
    }

    [Fact]
    public void PacketPrintsAndSends()
    {
        // 75000 is expected to print as 00:01:15, i.e. 75 seconds.
        Packet p = TestReplay.Packet(75000f, Enumerable.Range(0, 40).Select(i => (byte)i).ToArray());
        StringWriter log = new StringWriter();
        TextWriterTraceListener listener = new TextWriterTraceListener(log);
        Trace.Listeners.Add(listener);
        p.Print();
        Trace.Flush();
        // Removing the listener keeps later Trace output out of this log.
        Trace.Listeners.Remove(listener);
        string[] lines = log.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("00:01:15", lines[1].Trim());
        // The 40 bytes are expected as dump rows of 16, 16 and 8.
        Assert.Equal(new[] { 16, 16, 8 }, lines.Skip(2).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length));

        // Port 0 lets the OS choose a free port, which is read back from LocalEndPoint.
        using (UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        using (UdpClient client = new UdpClient())
        {
            server.Client.ReceiveTimeout = 5000;
            IPEndPoint addr = (IPEndPoint)server.Client.LocalEndPoint;
            Assert.Equal(40, p.Send(client, addr));
            Assert.Equal(p.bytes, server.Receive(ref addr));
        }
    }
}
