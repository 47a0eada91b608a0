using System.Collections.Generic;
using System.IO;
using LRF;

namespace Utils
{
    /// <summary>
    /// The game's heroes, stored after the format number; an empty list marks invalid log data.
    /// </summary>
    public class LogData
    {
        public List<string> heros = new List<string>();

        // The block is the same in every format: Int32 count, then count strings.
        public static LogData Read(BinaryReader reader, int version)
        {
            LogData data = new LogData();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                data.heros.Add(reader.ReadString());
            return data;
        }

        public void Init(LRFile lrf)
        {
            heros = new List<string>(lrf.heros);
        }
    }
}
