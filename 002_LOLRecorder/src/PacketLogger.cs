using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using LRF;
using Utils;

namespace LOLRecorder
{
    /// <summary>
    /// Records every game played while the program runs. A game shows itself by a new .log file in the
    /// game's log folder with the lines "Version: v", "CommandLine: ip port key accountid", "Hero: name"
    /// and, when it is over, "Game ended". The UDP datagrams its server (ip:port) sends are captured
    /// through a raw socket and saved as an .lrf replay in the replay folder.
    /// </summary>
    public static class PacketLogger
    {
        static Thread thread;
        static volatile bool running;
        static string logFolder, logFile, gameVersion, commandLine;
        static HashSet<string> knownLogs;
        static List<string> heros;
        static IPEndPoint server;
        static Stopwatch clock;
        static BinaryWriter stream;

        public static void Init(MainForm mainForm)
        {
            logFolder = Folder("logFolder", "GameLogs");
            knownLogs = new HashSet<string>(ListLogs());
            logFile = null;
            running = true;
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void End()
        {
            running = false;
            if (thread != null)
                thread.Join();
        }

        static string Folder(string option, string name)
        {
            return LOLUtils.GetOption(option, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "LOLReplay", name));
        }

        static string[] ListLogs()
        {
            return Directory.Exists(logFolder) ? Directory.GetFiles(logFolder) : new string[0];
        }

        static void Run()
        {
            Socket socket;
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Udp);
                socket.Bind(new IPEndPoint(IPAddress.Any, 0));
            }
            catch (Exception e)
            {
                Logger.Log("Unable to capture packets (needs root or administrator rights): " + e.Message);
                return;
            }
            byte[] buffer = new byte[65536];
            Stopwatch lastCheck = Stopwatch.StartNew();
            try
            {
                while (running)
                {
                    if (socket.Poll(100000, SelectMode.SelectRead))
                        Capture(buffer, socket.Receive(buffer));
                    if (lastCheck.ElapsedMilliseconds >= 200)
                    {
                        lastCheck.Restart();
                        CheckLog(socket, buffer);
                    }
                }
                if (stream != null)
                    Save();
            }
            catch (Exception e)
            {
                Logger.Log("Error while recording:\n" + e);
            }
            socket.Close();
        }

        // buffer holds an IPv4 packet: keep the UDP payload when it comes from the game server
        static void Capture(byte[] buffer, int length)
        {
            if (stream == null || length < 28)
                return;
            int header = (buffer[0] & 0x0F) * 4;
            byte[] source = server.Address.GetAddressBytes();
            int port = (buffer[header] << 8) | buffer[header + 1];
            if (port != server.Port || buffer[12] != source[0] || buffer[13] != source[1] || buffer[14] != source[2] || buffer[15] != source[3])
                return;
            int size = length - header - 8;
            stream.Write(1);
            stream.Write((float)clock.Elapsed.TotalMilliseconds);
            stream.Write(size);
            stream.Write(buffer, header + 8, size);
            stream.Write((byte)0);
        }

        static void CheckLog(Socket socket, byte[] buffer)
        {
            foreach (string file in ListLogs())
                if (file.EndsWith(".log") && knownLogs.Add(file))
                {
                    // a newer game log takes over: the game recorded from the older one is saved as it stands
                    Save();
                    logFile = file;
                }
            if (logFile == null)
                return;

            string text;
            using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                text = reader.ReadToEnd();
            heros = new List<string>();
            bool ended = false;
            foreach (string entry in text.Split('\n'))
            {
                string line = entry.Trim();
                if (line.StartsWith("Version: "))
                    gameVersion = line.Substring(9);
                else if (line.StartsWith("CommandLine: "))
                    commandLine = line.Substring(13);
                else if (line.StartsWith("Hero: "))
                    heros.Add(line.Substring(6));
                else if (line == "Game ended")
                    ended = true;
            }

            if (stream == null && gameVersion != null && commandLine != null)
            {
                string[] parts = commandLine.Split(' ');
                server = new IPEndPoint(IPAddress.Parse(parts[0]), int.Parse(parts[1]));
                stream = new BinaryWriter(new MemoryStream());
                stream.Write(4);
                stream.Write(gameVersion);
                stream.Write(commandLine);
                clock = Stopwatch.StartNew();
                Logger.Log("Recording game " + gameVersion + " from " + server);
            }
            if (ended)
            {
                // datagrams that came before the end line may still wait in the socket
                while (socket.Poll(0, SelectMode.SelectRead))
                    Capture(buffer, socket.Receive(buffer));
                Save();
            }
        }

        static void Save()
        {
            if (stream != null)
            {
                string folder = Folder("replayFolder", "Replays");
                Directory.CreateDirectory(folder);
                LRFile lrf = new LRFile();
                lrf.filename = Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".lrf");
                lrf.clientVersion = gameVersion;
                lrf.clientHash = ExeHash();
                lrf.heros = heros;
                lrf.streamData = ((MemoryStream)stream.BaseStream).ToArray();
                lrf.save();
                if (lrf.clientHash != "")
                    LOLUtils.SetOption("versions/" + lrf.clientHash, gameVersion);
                Logger.Log("Replay saved: " + lrf.filename);
            }
            logFile = gameVersion = commandLine = null;
            stream = null;
        }

        // MD5 of the game's executable (option "gameExe"), "" when it is not known
        static string ExeHash()
        {
            string exe = LOLUtils.GetOption("gameExe", "");
            if (exe == "" || !File.Exists(exe))
                return "";
            using (MD5 md5 = MD5.Create())
            using (FileStream file = File.OpenRead(exe))
                return BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "");
        }
    }
}
