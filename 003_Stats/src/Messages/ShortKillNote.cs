/*
 * Reads a short kill note from a payload of at least nine bytes: one byte at offset 0, the killed
 * entity ID at 1 and a float at 5.
 */
using Stats.DataModel;
using Stats.Decoding;
using Stats.Messages;

namespace Stats.Messages
{
    public class ShortKillNote : ActionMessage
    {
        public int UnkByte { get; protected set; }
        public uint Killed { get; protected set; }
        public float UnkFloat { get; protected set; }

        public ShortKillNote(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            UnkByte = data[0];
            Killed = data.GetUInt32(1);
            UnkFloat = data.GetFloat(5);          
        }
    }
}
