/*
 * End-to-end recorder tests. The first runs PacketLogger while GameStandIn replays a game, then
 * reads back the replays saved to disk. The second runs the recorder window on its own thread and
 * checks its log text before closing it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LOLRecorder;
using Utils;
using Xunit;

[Collection("Utils")]
public class RecorderTests
{
    // Needs root: PacketLogger captures through a raw socket.
    [Fact]
    public void RecordsGameOfStandIn()
    {
        string dir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Config.Read(Path.Combine(dir, "config.txt"));
        LOLUtils.SetOption("logFolder", Path.Combine(dir, "logs"));
        LOLUtils.SetOption("replayFolder", Path.Combine(dir, "replays"));
        LOLUtils.SetOption("gameExe", typeof(GameStandIn.Program).Assembly.Location);
        byte[][] sent = { new byte[] { 1, 2, 3 }, new byte[] { 9 }, Enumerable.Range(0, 1200).Select(i => (byte)i).ToArray() };
        string game = TestReplay.WriteLrf(Path.Combine(dir, "game.lrf"), "1.0.0.131", "10.0.0.1 5099 a2V5a2V5 42",
            sent.Select((b, i) => new Packet { time = i * 30, bytes = b, length = b.Length }));

        PacketLogger.Init(null);
        Directory.CreateDirectory(Path.Combine(dir, "logs"));
        File.WriteAllText(Path.Combine(dir, "logs", "crash.txt"), "crash report\n");
        // A cut-short game log holding only a version and a command line is left beside a crash
        // report before recording starts.
        File.WriteAllText(Path.Combine(dir, "logs", "cut_short_game.log"), "Version: 1.0.0.132\nCommandLine: 10.0.0.2 5099 a2V5 7\n");
        Thread.Sleep(500);
        Assert.Equal(0, GameStandIn.Program.Main(new[] { game, Path.Combine(dir, "logs"), "127.0.0.1", "5111" }));
        string[] saved = new string[0];
        // Polls for up to 5 s for two saved replays. They are sorted by path, so saved[0] and
        // saved[1] follow file-name order.
        for (int i = 0; i < 50 && saved.Length < 2; i++)
        {
            Thread.Sleep(100);
            saved = Directory.Exists(Path.Combine(dir, "replays")) ? Directory.GetFiles(Path.Combine(dir, "replays")).OrderBy(f => f).ToArray() : saved;
        }
        PacketLogger.End();

        ReplayReader cutShort = new ReplayReader(saved[0], true, false, false, false);
        Assert.Equal("1.0.0.132", cutShort.gameVersion);
        Assert.Equal("10.0.0.2 5099 a2V5 7", cutShort.ip + " " + cutShort.port + " " + cutShort.secretString);
        // The cut-short replay must hold nothing after its header.
        Assert.Equal(cutShort.reader.BaseStream.Length, cutShort.reader.BaseStream.Position);
        cutShort.Close();
        ReplayReader replay = new ReplayReader(saved[1], true, false, false, false);
        Assert.Equal("1.0.0.131", replay.gameVersion);
        Assert.Equal("1.0.0.131", LOLUtils.GetVersionFromHash(replay.lrf.clientHash, false));
        Assert.Equal(TestReplay.Heroes, replay.logData.heros);
        Assert.Equal("127.0.0.1 5111 a2V5a2V5 42", replay.ip + " " + replay.port + " " + replay.secretString);
        Assert.Equal(sent, Enumerable.Range(0, 3).Select(i => new Packet(replay.reader, true).bytes));
        Assert.Equal(replay.reader.BaseStream.Length, replay.reader.BaseStream.Position);
        replay.Close();
        Directory.Delete(dir, true);
    }

    // Needs a display (xvfb-run): Main opens the window with its two log lines and ends when it is closed.
    [Fact]
    public void WindowShowsLogAndCloses()
    {
        Thread main = new Thread(() => LOLRecorder.LOLRecorder.Main(new string[0]));
        main.Start();
        Form form = null;
        string text = "";
        for (int i = 0; i < 100 && !text.Contains("automatically recorded"); i++)
        {
            Thread.Sleep(100);
            // Controls belong to the thread that created them, so the log text is read and the
            // form is closed through Invoke.
            form = form ?? Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (form != null)
                text = (string)form.Invoke(new Func<string>(() => ((MainForm)form).logBox.Text));
        }
        Assert.Equal("LOLReplay - " + MainForm.versionNumber, form.Text);
        Assert.StartsWith("League of Legends  -  Replay Recorder\r\nReplays will be automatically recorded\r\n", text);
        form.Invoke(new Action(form.Close));
        Assert.True(main.Join(5000));
    }
}
