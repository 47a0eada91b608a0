/*
 * Decodes a projectile collision: the projectile is the active entity, and the payload lists the
 * entities it hit. The layout is a 16-bit count at offset 0 followed by that many 32-bit IDs.
 */
using System;
using System.Collections.Generic;

using Stats.Decoding;

namespace Stats.Messages
{
    public class ProjectileCollideMessage : ActionMessage
    {
        private List<UInt32> _targetIDs;

        public UInt32 ProjectileID { get { return base.ActiveEntityID; } }

        public List<UInt32> TargetIDs { get { return _targetIDs; } }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // The projectile always comes first, followed by the targets in payload order.
                var lst = new List<UInt32> { ProjectileID };
                lst.AddRange(TargetIDs);
                return lst;
            }
        }

        public ProjectileCollideMessage(float ts, UInt32 activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            _targetIDs = new List<uint>();
            ByteData = data;

            int targetCount = data.GetInt16(0x00);
            for (int i = 0; i < targetCount; i++)
            {
                // The IDs start right after the two-byte count; with a count of 2 they are read at
                // offsets 2 and 6.
                TargetIDs.Add(data.GetUInt32(0x02 + (i * 0x04)));
            }
        }
    }
}
