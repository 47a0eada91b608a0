// Stand-in for the game, to try and test the recorder (002_LOLRecorder) without the real game.
// Usage: GameStandIn.exe <replay file> <log folder> [server address, default 127.0.0.1] [port, default 5100]
// Writes a game log into the log folder in the form PacketLogger reads, sends the replay's packets at their
// times from a UDP server socket on address:port to a client socket, then logs the end of the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Utils;

namespace GameStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GameStandIn.exe <replay file> <log folder> [server address] [port]");
                return 2;
            }
            ReplayReader replay = new ReplayReader(args[0], true, false, false, false);
            if (replay.error)
                return 1;
            List<Packet> packets = new List<Packet>();
            while (replay.reader.BaseStream.Position < replay.reader.BaseStream.Length)
                packets.Add(new Packet(replay.reader, replay.lrf != null || replay.version >= 4));
            replay.Close();
            if (replay.tempFilename != args[0])
                File.Delete(replay.tempFilename);

            IPAddress address = IPAddress.Parse(args.Length > 2 ? args[2] : "127.0.0.1");
            int port = args.Length > 3 ? int.Parse(args[3]) : 5100;
            Directory.CreateDirectory(args[1]);
            string log = Path.Combine(args[1], DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_game.log");
            using (StreamWriter writer = new StreamWriter(new FileStream(log, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)))
            using (UdpClient server = new UdpClient(new IPEndPoint(address, port)))
            using (UdpClient client = new UdpClient(new IPEndPoint(address, 0)))
            {
                writer.AutoFlush = true;
                writer.WriteLine("Version: " + replay.gameVersion);
                writer.WriteLine("CommandLine: " + address + " " + port + " " + replay.secretString);
                foreach (string hero in replay.logData.heros)
                    writer.WriteLine("Hero: " + hero);
                Thread.Sleep(1000); // loading screen: the recorder finds the log meanwhile

                IPEndPoint to = (IPEndPoint)client.Client.LocalEndPoint;
                Stopwatch clock = Stopwatch.StartNew();
                foreach (Packet packet in packets)
                {
                    int wait = (int)(packet.time - clock.ElapsedMilliseconds);
                    if (wait > 0)
                        Thread.Sleep(wait);
                    packet.Send(server, to);
                }
                Thread.Sleep(500);
                writer.WriteLine("Game ended");
            }
            Console.WriteLine(log);
            return 0;
        }
    }
}
