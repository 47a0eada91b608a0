/*
 * Writes the replay layouts ReplayReader accepts: plain files, LRF containers and LZMA-compressed
 * .rfs files. All of them use WriteLogData for the hero list and WriteStream for the version, the
 * command line and the packet records. WriteLrf and WriteRfs first build the stream in memory
 * through Stream.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

// Writes replay files in the layouts Utils.ReplayReader reads (see team CONTEXT.md).
public static class TestReplay
{
    public static readonly string[] Heroes = { "Annie", "Ashe" };

    /// <summary>
    /// Writes an Int32 hero count, then each name as a BinaryWriter length-prefixed string.
    /// </summary>
    static void WriteLogData(BinaryWriter w)
    {
        w.Write(Heroes.Length);
        foreach (string h in Heroes) w.Write(h);
    }

    /// <summary>
    /// Each packet record is the optional type, the time as a float, an Int32 length, the bytes,
    /// then a trailing zero byte. Null packets write no records.
    /// </summary>
    static void WriteStream(BinaryWriter w, string gameVersion, string commandLine, IEnumerable<Utils.Packet> packets, bool withType)
    {
        w.Write(gameVersion);
        w.Write(commandLine);
        foreach (Utils.Packet p in packets ?? new Utils.Packet[0])
        {
            if (withType) w.Write(p.type);
            w.Write(p.time);
            w.Write(p.bytes.Length);
            w.Write(p.bytes);
            w.Write((byte)0);
        }
    }

    public static string WritePlain(string path, int format, string gameVersion, string commandLine, IEnumerable<Utils.Packet> packets)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write(format);
            WriteLogData(w);
            // Formats 3 and up take an extra Int32 1 after the log data. Type fields start at
            // format 4.
            if (format > 2) w.Write(1);
            WriteStream(w, gameVersion, commandLine, packets, format >= 4);
        }
        return path;
    }

    static byte[] Stream(string gameVersion, string commandLine, IEnumerable<Utils.Packet> packets, bool withType)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        // The inner stream always starts with 4, even for a format-2 .rfs written without type
        // fields.
        w.Write(4);
        WriteStream(w, gameVersion, commandLine, packets, withType);
        w.Flush();
        return ms.ToArray();
    }

    public static string WriteLrf(string path, string gameVersion, string commandLine, IEnumerable<Utils.Packet> packets, string clientHash = "")
    {
        byte[] stream = Stream(gameVersion, commandLine, packets, true);
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            // Writes the LRF magic, then the version and the hash as strings, the log data, and
            // the length-prefixed inner stream.
            w.Write(0x0046524C);
            w.Write(gameVersion);
            w.Write(clientHash);
            WriteLogData(w);
            w.Write(stream.Length);
            w.Write(stream);
        }
        return path;
    }

    // Old .rfs: Int32 100+format, log data, [format 2: two junk Int32], LZMA-alone data made by xz.
    public static string WriteRfs(string path, int format, string gameVersion, string commandLine, IEnumerable<Utils.Packet> packets)
    {
        string raw = path + ".raw";
        File.WriteAllBytes(raw, Stream(gameVersion, commandLine, packets, format >= 4));
        // Needs xz on the PATH. -k keeps the input and -f overwrites, leaving raw.lzma to be read
        // back.
        Process xz = Process.Start(new ProcessStartInfo("xz", "--format=lzma -k -f \"" + raw + "\"") { UseShellExecute = false });
        xz.WaitForExit();
        byte[] lzma = File.ReadAllBytes(raw + ".lzma");
        File.Delete(raw);
        File.Delete(raw + ".lzma");
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write(100 + format);
            WriteLogData(w);
            if (format == 2) { w.Write(lzma.Length); w.Write(0); }
            w.Write(lzma);
        }
        return path;
    }

    public static Utils.Packet Packet(float time, params byte[] bytes)
    {
        // The packet type is left at its default.
        return new Utils.Packet { time = time, length = bytes.Length, bytes = bytes };
    }
}
