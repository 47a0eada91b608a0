/*
 * Decodes a change of auto-attack target, where the active entity is the target and the first four
 * payload bytes give the attacker's ID.
 */
using System;
using System.Collections.Generic;

using Stats.Decoding;

namespace Stats.Messages
{
    public class AutoTargetChangeMessage : ActionMessage
    {
        public UInt32 TargetID { get { return ActiveEntityID; } }
        public UInt32 AttackerID { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // Reports the target first and the attacker second.
                return new List<UInt32> { TargetID, AttackerID };
            }
        }

        public AutoTargetChangeMessage(float ts, UInt32 activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            AttackerID = data.GetUInt32(0x00);
        }
    }
}
