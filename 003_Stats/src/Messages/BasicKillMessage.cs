/*
 * Decodes a kill record: the killed entity is the active entity ID, while the killer ID, gold,
 * assist count and assister IDs are read at fixed offsets in the payload.
 */
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class BasicKillMessage : ActionMessage
    {
        private List<uint> _assisters;

        public uint Killed { get; protected set; }
        public uint Killer { get; protected set; }
        public float GoldAwarded { get; protected set; }
        protected int AssistCount { get; set; }
        public IEnumerable<uint> Assisters { get { return _assisters; } }
        public byte[] EndSlice { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // Assister IDs come first, then Killed and Killer; repeats are kept, so an ID can
                // appear more than once.
                return new List<uint>(Assisters) { Killed, Killer };
            }
        }

        public BasicKillMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            _assisters = new List<uint>();
            this.ByteData = data;
            Killed = activeEntID;
            Killer = data.GetUInt32(1);
            GoldAwarded = data.GetFloat(5);
            AssistCount = data.GetInt32(9);
            for (int i = 0; i < AssistCount; i++)
            {
                // With an assist count of 2, IDs are read at offsets 13 and 17; a zero or negative
                // count reads none.
                _assisters.Add(data.GetUInt32(13 + i * 4));
            }
            // The slice start is fixed at 29, which is 13 plus room for four assister IDs,
            // whatever the assist count.
            EndSlice = data.GetSlice(29, data.Length);
        }
    }
}
