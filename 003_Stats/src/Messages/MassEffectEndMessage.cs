/*
 * Reads one effect ending on many entities at once. The payload is a 32-bit effect ID, a count
 * byte at offset 4, then that many 5-byte records, each a 32-bit entity ID followed by a slot
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class MassEffectEndMessage : ActionMessage
    {
        //0000FA00040085000000030F650000000C650000001265000000

        #region Constructor

        public Int32 EffectID { get; protected set; }

        private List<EntitySlotPair> _sets;
        public List<EntitySlotPair> Sets
        {
            get { return _sets; }
        }

        public override IEnumerable<uint> EntityIDs
        {
            // Only the entities in the records are reported, not the acting entity, and duplicates
            // are kept.
            get { return new List<uint>(Sets.Select(set => set.EntityID)); }
        }

        public MassEffectEndMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            EffectID = data.GetInt32(0);

            int setCount = data[4];
            _sets = new List<EntitySlotPair>();

            // Example: a count of 3 reads records at offsets 5, 10 and 15, so the payload must
            // hold 20 bytes.
            for (int i = 0; i < setCount; i++)
            {
                Sets.Add(new EntitySlotPair()
                {
                    EntityID = data.GetUInt32(i * 5 + 5),
                    EffectSlot = data[i * 5 + 9]
                });
            }
        }

        #endregion

        public class EntitySlotPair
        {
            public UInt32 EntityID;
            public Int32 EffectSlot;
        }
    }
}
