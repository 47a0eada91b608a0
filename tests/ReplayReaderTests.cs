/*
 * Reads replays written by TestReplay in each layout ReplayReader handles and checks the version,
 * the heroes, the command line fields and the packet stream. Temp gives every file its own
 * directory. Answer clicks through the dialogs the reader opens, so tests that expect a dialog
 * start Answer before building the reader and join it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Utils;
using Xunit;

// Tests that touch Config/Logger or show dialogs run one at a time.
[CollectionDefinition("Utils", DisableParallelization = true)]
public class UtilsCollection { }

[Collection("Utils")]
public class ReplayReaderTests
{
    /// <summary>
    /// The fields are ip, port, key and account ID, separated by spaces.
    /// </summary>
    internal const string Line = "127.0.0.1 5100 a2V5a2V5 123456";

    /// <summary>
    /// Each call makes a new directory, so fixed file names never collide. Nothing removes these
    /// directories.
    /// </summary>
    internal static string Temp(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "utilstests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    // Answers a dialog as a user would: waits for a form with the given button and clicks it.
    internal static Thread Answer(string button)
    {
        // Polls 200 times at 50 ms, about 10 s, and gives up silently if no button appears. The
        // click runs on the form's own thread through Invoke. IsBackground keeps a waiting thread
        // from holding the process open.
        Thread t = new Thread(() =>
        {
            for (int i = 0; i < 200; i++)
            {
                Thread.Sleep(50);
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    Button b = f.Controls.OfType<Button>().FirstOrDefault(x => x.Text == button);
                    if (b != null) { f.Invoke(new Action(b.PerformClick)); return; }
                }
            }
        }) { IsBackground = true };
        t.Start();
        return t;
    }

    static Packet[] Packets = { TestReplay.Packet(1500f, 1, 2, 3), TestReplay.Packet(75000f, 0xFF) };

    [Theory]
    [InlineData("plain", 4)]
    [InlineData("plain", 2)]
    [InlineData("rfs", 104)]
    [InlineData("rfs", 102)]
    [InlineData("lrf", 0x0046524C)]
    public void ReadsEachFormat(string kind, int first)
    {
        string path = Temp("r." + kind);
        // Unpacked streams take a version string over 10 characters as a bad read.
        string gv = kind == "plain" ? "Version 1.0.0.131 [PUBLIC]" : "1.0.0.131";
        if (kind == "plain") TestReplay.WritePlain(path, first, gv, Line, Packets);
        else if (kind == "rfs") TestReplay.WriteRfs(path, first - 100, gv, Line, Packets);
        else TestReplay.WriteLrf(path, gv, Line, Packets);
        // first is the Int32 at the start of the file: the format for plain files, 100 + format
        // for .rfs, or the LRF magic.
        Assert.Equal(first, ReplayReader.ReadVersionNumber(path));

        ReplayReader r = new ReplayReader(path);
        Assert.False(r.error);
        Assert.Equal("1.0.0.131", r.gameVersion);
        Assert.Equal(TestReplay.Heroes, r.logData.heros);
        Assert.Equal("127.0.0.1", r.ip);
        Assert.Equal(5100, r.port);
        // Matches the writer, which adds the packet type field in LRF streams and from format 4
        // on.
        bool typed = r.lrf != null || r.version >= 4;
        Packet p1 = new Packet(r.reader, typed), p2 = new Packet(r.reader, typed);
        Assert.Equal(new byte[] { 1, 2, 3 }, p1.bytes);
        Assert.Equal(75000f, p2.time);
        Assert.Equal(r.reader.BaseStream.Length, r.reader.BaseStream.Position);
        r.Close();
    }

    [Theory]
    [InlineData(Line, false, "127.0.0.1", 5100)]
    [InlineData("spectator 127.0.0.1:8088 a2V5a2V5 123456 EUW1", true, "127.0.0.1:8088", 0)]
    public void ParsesCommandLines(string line, bool spectator, string ip, int port)
    {
        // A null packet list writes only the header. A spectator line keeps host:port as the ip
        // and leaves the port at 0.
        ReplayReader r = new ReplayReader(TestReplay.WritePlain(Temp("c.rpl"), 4, "1.0.0.131", line, null));
        Assert.False(r.error);
        Assert.Equal(spectator, r.spectator);
        Assert.Equal(ip, r.ip);
        Assert.Equal(port, r.port);
        Assert.Equal("a2V5a2V5", r.EncryptionKey());
        Assert.Equal("123456", r.AccountID());
        r.Close();
    }

    [Fact]
    public void ResaveTempFileCopiesTheStream()
    {
        string path = TestReplay.WritePlain(Temp("t.rpl"), 4, "1.0.0.131", Line, Packets);
        ReplayReader r = new ReplayReader(path, true, true, false);
        Assert.Equal(path + ".tmp", r.tempFilename);
        new Packet(r.reader, true);
        Assert.Equal(75000f, new Packet(r.reader, true).time);
        r.Close();
        byte[] all = File.ReadAllBytes(path), copy = File.ReadAllBytes(r.tempFilename);
        // The temp copy must equal the file's tail from the version string on, without the format
        // number and the log data.
        Assert.Equal(all.Skip(all.Length - copy.Length), copy);
        Assert.Equal("1.0.0.131", new BinaryReader(new MemoryStream(copy)).ReadString());
    }

    [Theory]
    [InlineData("OK", "1.0.0.131")]
    [InlineData("Cancel", "1.0.0.130")]
    public void VerifyFixesLrfVersionFromHash(string answer, string stored)
    {
        Config.Read(Temp("config.txt"));
        LOLUtils.SetOption("versions/ABCD", "1.0.0.131");
        string path = TestReplay.WriteLrf(Temp("v.lrf"), "1.0.0.130", Line, Packets, "ABCD");
        Thread t = Answer(answer);
        ReplayReader r = new ReplayReader(path, true, false, true);
        t.Join();
        Assert.Equal(stored, r.gameVersion);
        Assert.Equal(5100, r.port);
        r.Close();
        LRF.LRFile lrf = new LRF.LRFile();
        lrf.open(path);
        Assert.Equal(stored, lrf.clientVersion);
        Assert.Equal("ABCD", lrf.clientHash);
        Assert.Equal(TestReplay.Heroes, lrf.heros);
    }

    [Fact]
    public void ErrorPathsDoNotCrash()
    {
        string missing = Temp("missing.rpl");
        Assert.Equal(0, ReplayReader.ReadVersionNumber(missing));
        Assert.True(new ReplayReader(missing, true, false, false, false).error);

        // A command line without the expected fields sets error, returns account "-1" and returns
        // a null key.
        ReplayReader bad = new ReplayReader(TestReplay.WritePlain(Temp("b.rpl"), 4, "1.0.0.131", "garbage", null));
        Assert.True(bad.error);
        Assert.Equal("-1", bad.AccountID());
        Assert.Null(bad.EncryptionKey());
        bad.Close();

        // A newer format shows its notice; the reader carries on.
        Thread t = Answer("OK");
        ReplayReader newer = new ReplayReader(TestReplay.WritePlain(Temp("n.rpl"), 5, "1.0.0.131", Line, null));
        t.Join();
        Assert.Equal(5, newer.version);
        Assert.Equal(5100, newer.port);
        newer.Close();
    }
}
