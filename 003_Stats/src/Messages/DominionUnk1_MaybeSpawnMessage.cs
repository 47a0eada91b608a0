/*
 * Reads a fixed-layout Dominion payload: an entity ID, a byte, a coordinate, three floats, a
 * second coordinate, an int, a short, a byte and two strings.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    public class DominionUnk1_MaybeSpawnMessage : ActionMessage
    {
        public uint EntityID { get; protected set; }

        public byte UnkByte1 { get; protected set; }
        public Coordinate Coord1 { get; protected set; }
        public float F1 { get; protected set; }
        public float F2 { get; protected set; }
        public float F3 { get; protected set; }
        public Coordinate Coord2 { get; protected set; }
        public int UnkInt { get; protected set; }
        public short UnkShort { get; protected set; }
        public byte UnkByte2 { get; protected set; }
        public string String1 { get; protected set; }
        public string String2 { get; protected set; }


        public DominionUnk1_MaybeSpawnMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            EntityID = data.GetUInt32(0);
            UnkByte1 = data[4];

            // The next field starts at 17, and the second coordinate at 29 ends before 41, so each
            // GetCoordinate read spans 12 bytes.
            Coord1 = data.GetCoordinate(5);
            F1 = data.GetFloat(17);
            F2 = data.GetFloat(21);
            F3 = data.GetFloat(25);
            Coord2 = data.GetCoordinate(29);

            UnkInt = data.GetInt32(41);
            UnkShort = data.GetInt16(45);
            UnkByte2 = data[47];

            // The strings start at 48 and 112, which leaves 64 bytes for the first.
            String1 = data.GetString(48);
            String2 = data.GetString(112);
            
        }
    }
}
