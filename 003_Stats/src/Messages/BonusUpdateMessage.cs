/*
 * Reads bonuses for many entities. A 16-bit count sits at offset 0, then 17-byte records start at
 * offset 2, each a 32-bit entity ID, a bonus code byte and three floats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class BonusUpdateMessage : ActionMessage
    {
        #region Constructor

        private List<BonusSet> _sets;
        public List<BonusSet> Sets
        {
            get { return _sets; }
        }

        public override IEnumerable<uint> EntityIDs
        {
            // Only the record entity IDs are reported, and duplicates are kept.
            get { return new List<uint>(Sets.Select(set => set.EntityID)); }
        }

        public BonusUpdateMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            _sets = new List<BonusSet>();
            int setCount = data.GetInt16(0);

            for (int i = 0; i < setCount; i++)
            {
                // Example: record 1 starts at 2 + 17 = 19, with its floats at 24, 28 and 32. A
                // count of 0 or below reads no records.
                int j = 2 + 17 * i;
                _sets.Add(new BonusSet() 
                {
                    EntityID = data.GetUInt32(j + 0),
                    BonusCode = data[j + 4],
                    Bonuses = new List<float>() 
                    { data.GetFloat(j + 5), data.GetFloat(j + 9), data.GetFloat(j + 13) }
                });
            }
        }

        #endregion

        public struct BonusSet
        {
            public UInt32 EntityID;
            public Int32 BonusCode;
            public List<float> Bonuses;
        }
    }
}
