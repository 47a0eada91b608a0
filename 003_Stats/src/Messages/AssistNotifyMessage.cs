/*
 * Decodes an assist notice in which the assisting entity is the active entity. The killed ID, four
 * unlabelled floats, the assist share, the killer's gold and the killer ID sit at fixed offsets,
 * so the payload needs at least 33 bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;

namespace Stats.Messages
{
    public class AssistNotifyMessage : ActionMessage
    {
        public uint Assister { get; protected set; }
        public uint Killed { get; protected set; }
        public float AssistShare { get; protected set; }
        public float KillerGoldAward { get; protected set; }
        public uint Killer { get; protected set; }
        public List<float> UnkFloats { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // Distinct drops repeats but keeps first-seen order, so if Killer and Assister
                // match, the result is Killed followed by that one ID.
                return (new List<uint>() { Killed, Killer, Assister }).Distinct();
            }
        }

        public AssistNotifyMessage(float ts, uint activeEnt, byte[] data) : base(ts, activeEnt)
        {
            Assister = ActiveEntityID;
            Killed = data.GetUInt32(1);
            ByteData = data;
            UnkFloats = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                UnkFloats.Add(data.GetFloat(5 + i * 4));
            }
            AssistShare = data.GetFloat(21);
            KillerGoldAward  = data.GetFloat(25);
            Killer = data.GetUInt32(29);
        }
    }
}
