/*
 * Reads one effect started on many target/source pairs. A 13-byte header holds an unknown byte,
 * the effect ID, an unknown int and the duration. A count byte at offset 13 follows, then 11-byte
 * records from offset 14.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class MassEffectStartMessage : ActionMessage
    {
        //00001C000008000000000000000000728A210CcBE608000000FA000000DF478600000030478600000002000000

        #region Constructor

        public Int32 UnkByte { get; protected set; }
        public Int32 EffectID { get; protected set; }
        public Int32 UnkInt { get; protected set; }
        public float Duration { get; protected set; }

        private List<EffectStartInfo> _sets;
        public List<EffectStartInfo> Sets
        {
            get { return _sets; }
        }

        /// <summary>
        /// Targets are listed before sources, then duplicates are removed; the acting entity itself
        /// is not included.
        /// </summary>
        public override IEnumerable<uint> EntityIDs
        {
            get 
            {
                List<uint> l = new List<uint>();
                l.AddRange(Sets.Select(set => set.TargetID));
                l.AddRange(Sets.Select(set => set.SourceID));

                return l.Distinct();
            }
        }

        public MassEffectStartMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            _sets = new List<EffectStartInfo>();

            int setCount = data[13];

            for (int i = 0; i < setCount; i++)
            {
                // Each record holds target ID, source ID, then slot, stacks and an unknown byte.
                // Example: a count of 2 reads records at 14 and 25 and needs 36 bytes.
                Sets.Add(new EffectStartInfo()
                {
                    TargetID = data.GetUInt32(i * 11 + 14),
                    SourceID = data.GetUInt32(i * 11 + 18),
                    EffectSlot = data[i * 11 + 22],
                    EffectStacks = data[i * 11 + 23],
                    Unk = data[i * 11 + 24]
                });

            }

            // The header is read after the records; because every offset is absolute, this order
            // does not change the result.
            UnkByte = data[0];
            EffectID = data.GetInt32(1);
            UnkInt = data.GetInt32(5);
            Duration = data.GetFloat(9);
        }

        #endregion

        /// <summary>
        /// A struct, so a record taken from Sets is a copy; changing its fields leaves the list
        /// unchanged.
        /// </summary>
        public struct EffectStartInfo
        {
            public UInt32 TargetID;
            public UInt32 SourceID;
            public Int32 EffectSlot;
            public Int32 EffectStacks;
            public Int32 Unk;
        }
    }
}
