/*
 * Decodes a non-champion death: killer ID at offset 0, a 16-bit kill type at 4, a 32-bit integer
 * spanning bytes 6 to 9 and a byte at 10, so payloads need at least 11 bytes.
 */
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class NonChampionDeathMessage : ActionMessage
    {
        public uint Killer { get; protected set; }
        public uint Killed { get; protected set; }
        public int KillType { get; protected set; }
        public int UnkInt { get; protected set; }
        public int UnkByte { get; protected set; }
        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // Not deduplicated: a killer equal to the killed entity appears twice.
                return new List<uint>() { Killer, Killed };
            }
        }
        public NonChampionDeathMessage(float ts, uint activeEnt, byte[] data) : base(ts, activeEnt)
        {
            Killer = data.GetUInt32(0);
            Killed = activeEnt;
            KillType = data.GetInt16(4);
            ByteData = data;
            UnkByte = data[10];
            UnkInt = data.GetInt32(6);
        }
    }
}
