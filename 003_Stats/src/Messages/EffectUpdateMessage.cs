/*
 * Reads a payload that refreshes an existing effect's slot, stacks, duration and source on the
 * acting entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class EffectUpdateMessage : ActionMessage
    {
        //60004B734B0211FB0000000C00580000004AFDD9

        #region Constructor

        public UInt32 TargetID { get { return ActiveEntityID; } }

        public int EffectStacks { get; protected set; }
        public int EffectSlot { get; protected set; }
        public float Duration { get; protected set; }
        public Int32 Unk { get; protected set; }
        public UInt32 SourceID { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            // Target and source are reported once each, or once in total if they are the same
            // entity.
            get { return new List<uint>() { TargetID, SourceID }.Distinct(); }
        }

        public EffectUpdateMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            EffectSlot = data[0];
            EffectStacks = data[1];

            // The multi-byte fields start on unaligned offsets: duration at 2, Unk at 6 and source
            // at 10, so the payload needs at least 14 bytes.
            Duration = data.GetFloat(2);
            Unk = data.GetInt32(6);
            SourceID = data.GetUInt32(10);
        }

        #endregion
    }
}
