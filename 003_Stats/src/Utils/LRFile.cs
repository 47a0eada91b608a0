using System.Collections.Generic;
using System.IO;

namespace LRF
{
    /// <summary>
    /// The .lrf container: Int32 magic "LRF\0", string clientVersion, string clientHash,
    /// Int32 hero count and the hero names, Int32 stream length and the stream (Int32 4, string
    /// game version, string command line, then the packet records).
    /// </summary>
    public class LRFile
    {
        const int Magic = 0x0046524C;

        public string filename;
        public string clientVersion = "";
        public string clientHash = "";
        public List<string> heros = new List<string>();
        public byte[] streamData = new byte[0];

        public void open(string path)
        {
            filename = path;
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                r.ReadInt32();
                clientVersion = r.ReadString();
                clientHash = r.ReadString();
                heros = new List<string>();
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                    heros.Add(r.ReadString());
                streamData = r.ReadBytes(r.ReadInt32());
            }
        }

        public void save()
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(filename)))
            {
                w.Write(Magic);
                w.Write(clientVersion);
                w.Write(clientHash);
                w.Write(heros.Count);
                foreach (string h in heros)
                    w.Write(h);
                w.Write(streamData.Length);
                w.Write(streamData);
            }
        }

        public void saveStreamData(string path)
        {
            File.WriteAllBytes(path, streamData);
        }
    }
}
