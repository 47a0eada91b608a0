/*
 * Reads two leading floats and a list of entity pairs. A count byte sits at offset 8, then 10-byte
 * records start at offset 9, each two 32-bit IDs and a 16-bit value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class UnknownAuraEffectMessage : ActionMessage
    {
        //0000163A30008C0000056601000000007FC00000014400000002163A304CBE00000000C8BFDE0700000046EA0F00000000

        #region Class Fields

        private List<AuraEntityPair> _sets;
        public List<AuraEntityPair> Sets { get { return _sets; } }

        public float F1 { get; protected set; }
        public float F2 { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Reports the first entity of every pair, then the second, with duplicates removed; the
        /// acting entity is not added.
        /// </summary>
        public override IEnumerable<uint> EntityIDs
        {
            get 
            {
                List<uint> l = new List<uint>();
                l.AddRange(Sets.Select(pair => pair.Entity1ID));
                l.AddRange(Sets.Select(pair => pair.Entity2ID));
                return l.Distinct();
            }
        }

        public UnknownAuraEffectMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            F1 = data.GetFloat(0);
            F2 = data.GetFloat(4);

            _sets = new List<AuraEntityPair>();
            // The count is read again from data[8] on every pass. Example: a count of 2 reads
            // records at 9 and 19 and needs 29 bytes.
            for (int i = 0; i < data[8]; i++)
            {
                Sets.Add(new AuraEntityPair() 
                {
                    Entity1ID = data.GetUInt32(9 + i * 10),
                    Entity2ID = data.GetUInt32(13 + i * 10),
                    UnknownShort = data.GetInt16(17 + i * 10)
                });
            }
          }
        #endregion

        public class AuraEntityPair
        {
            public UInt32 Entity1ID;
            public UInt32 Entity2ID;
            public Int16 UnknownShort;
        }
    }
}
