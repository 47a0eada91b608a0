/*
 * Decodes one entity's block of stat changes from a shared group buffer. It moves a read position
 * owned by the caller, so several blocks can be read one after another. A one-byte mask picks
 * which of four stat groups are present. Each present group gives a 32-bit mask, and every set bit
 * in it carries one 4-byte value, stored under StatKey(group, bit).
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class StatUpdateMessage : LolMessage
    {
        public Dictionary<StatKey, byte[]> Updates { get; protected set; }
        public UInt32 EntityID { get; protected set; }
        public Byte[] Data { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get { return new List<uint>() { EntityID }; }
        }

        public StatUpdateMessage(float ts, Byte[] data, ref int pointer)
            : base(ts)
        {
            Updates = new Dictionary<StatKey, byte[]>();
            // Holds the whole group buffer, not just this block, so ByteString prints every block
            // in the group.
            this.Data = data;
            byte statlistcode, i;
            UInt32 stattypecode;
            byte j;
            StatKey key;


            statlistcode = data[pointer++];

            EntityID = data.GetUInt32(pointer);
            pointer += 4;

            for (i = 0; i < 4; i++)
            {
                // Example: a list code of 0x05 sets bits 0 and 2, so two group masks are read. If
                // each mask is 0x00000003, keys (group, 0) and (group, 1) are added for both
                // groups, using 1 + 4 + 2 × (4 + 8) = 29 bytes in all.
                if ((statlistcode >> i) % 2 == 1)
                {
                    stattypecode = data.GetUInt32(pointer);
                    pointer += 4;
                    for (j = 0; j < 32; j++)
                    {
                        if ((stattypecode >> j) % 2 == 1)
                        {
                            key = new StatKey(i, j);
                            Updates[key] = data.GetSlice(pointer, pointer + 4);
                            pointer += 4;
                        }
                    }
                }
            }
        }

        public override string ByteString()
        {
            return BitConverter.ToString(Data).Replace("-", "");
        }

        public override string DebugString()
        {
            return "";
        }
    }
}
