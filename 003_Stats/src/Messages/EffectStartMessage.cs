/*
 * Reads a fixed-layout payload describing an effect applied to the acting entity, the target, by a
 * source entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class EffectStartMessage : ActionMessage
    {
        //60005D9E7D0211FB0000000C00250000F54AAE46E804590000

        //Class Fields

        public UInt32 TargetID { get { return ActiveEntityID; } }
        public UInt32 SourceID { get; protected set; }

        public float Duration { get; protected set; }
        public int EffectSlot { get; protected set; }
        public int UnkByte { get; protected set; }
        public int EffectStacks { get; protected set; }
        public int EffectID { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            // Distinct reduces the list to one ID when an entity applies an effect to itself.
            get { return new List<uint>() { ActiveEntityID, SourceID }.Distinct(); }
        }

        public EffectStartMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            // Bytes 0–2 are slot, unknown byte and stacks. Byte 3 and bytes 8–11 are skipped. The
            // effect ID is at 4, duration at 12 and source at 16, so at least 20 bytes are needed.
            EffectSlot = data[0];
            UnkByte = data[1];
            EffectStacks = data[2];

            EffectID = data.GetInt32(4);
            Duration = data.GetFloat(12);
            SourceID = data.GetUInt32(16);
        }
    }
}
