/*
 * Decodes a message naming one entity and a list of others. The layout is a 32-bit count at offset
 * 0, the main entity ID at offset 4, and then the count's worth of 32-bit IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Stats.Decoding;

namespace Stats.Messages
{
    public class MovingEffectTrackMessage : ActionMessage
    {
        private List<UInt32> _entIDs;

        public UInt32 EntityID { get; protected set; }
        public List<UInt32> OtherEntityIDs { get { return _entIDs; } }
        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                var lst = new List<UInt32> { EntityID };
                lst.AddRange(OtherEntityIDs);
                // Distinct drops repeats, so if EntityID also appears among the others it is
                // reported once.
                return lst.Distinct();
            }
        }

        public MovingEffectTrackMessage(float ts, UInt32 activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            EntityID = data.GetUInt32(0x04);

            int entcount = data.GetInt32(0x00);
            _entIDs = new List<uint>();
            for (int i = 0; i < entcount; i++)
            {
                // The list starts at offset 8; with a count of 3 the IDs are read at 8, 12 and 16.
                OtherEntityIDs.Add(data.GetUInt32(0x08 + (i * 0x04)));
            }
        }
    }
}
