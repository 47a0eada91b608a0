/*
 * Decodes a basic attack from its raw payload. The constructor reads a defender, a single byte, a
 * reference ID and a type code at fixed offsets, then an optional ground location. The attacker is
 * not in the payload; it is the active entity passed to the base.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    public class AutoAttackMessage : ActionMessage
    {
        public uint DefenderID
        {
            get;
            protected set;
        }

        public uint AttackerID
        {
            get 
            {
                return ActiveEntityID;
            }
        }

        public uint AttackRefID
        {
            get;
            protected set;
        }

        public int Byte1
        {
            get;
            protected set;
        }

        public AutoAttackType AttackType
        {
            get;
            protected set;
        }

        public Coordinate AttackLocation
        {
            get;
            protected set;
        }

        public AutoAttackMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            ByteData = data;
            // Layout by offset: 0–3 defender ID, 4 single byte, 5–8 reference ID, 9 type code,
            // 10–17 optional X and Y floats. Reading data[9] needs at least 10 bytes.
            DefenderID = data.GetUInt32(0);
            Byte1 = data[4];
            AttackRefID = data.GetUInt32(5);

            // Several codes can map to the same type, and any code not listed becomes UNKNOWN
            // rather than failing the decode.
            switch (data[9])
            {
                case 0x40 : //Normal auto attack
                case 0x41 : //Auto attack on a 5 second timer after a champion hit
                    AttackType = AutoAttackType.NORMAL;
                    break;

                case 0x44 : //Critical auto attack
                    AttackType = AutoAttackType.CRITICAL;
                    break;

                case 0x45 : //Blinded auto attacked (missed)
                    AttackType = AutoAttackType.BLINDED;
                    break;

                case 0x46 : //Dodged auto attack
                    AttackType = AutoAttackType.DODGED;
                    break;

                default: //Unknown
                    AttackType = AutoAttackType.UNKNOWN;
                    break;
            }

            // Only a payload of exactly 18 bytes carries a location; any other length, shorter or
            // longer, gets Coordinate.Unknown. Z is always 0 because only two floats are read.
            if (data.Length == 18)
            {
                AttackLocation = new Coordinate()
                {
                    X = data.GetFloat(10),
                    Y = data.GetFloat(14),
                    Z = 0
                };
            }
            else
            {
                AttackLocation = Coordinate.Unknown;
            }
        }
    }
}
