/*
 * Holds the decoded fields of a power use: who cast it, the power and effect IDs, cost, cooldown
 * and level, the targets with their entity IDs and locations, extra coordinates and floats, and a
 * leftover byte slice. All setters are protected. The constructor only passes the timestamp and
 * active entity to the base, so a derived decoder must fill every field, including the lists,
 * before EntityIDs is read.
 */
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class PowerUseMessageBase : ActionMessage
    {
        /// <summary>
        /// One target entry of a power use; its EntityID is folded into EntityIDs below, next to
        /// the message-level IDs.
        /// </summary>
        public class PowerTarget
        {
            public int UnkByte;
            public uint EntityID;
            public Coordinate Location;
        }

        protected List<PowerTarget> _sets;
        public List<PowerTarget> Sets { get { return _sets; } }

        public int UnknownCounter
        {
            get;
            protected set;
        }

        public uint PowerUseEventID
        {
            get;
            protected set;
        }
        public int AttackType
        {
            get;
            protected set;
        }

        public int AttackLevel
        {
            get;
            protected set;
        }

        public float F1
        {
            get;
            protected set;
        }

        public float F2
        {
            get;
            protected set;
        }

        public float ManaCost
        {
            get;
            protected set;
        }

        public float CooldownTime
        {
            get;
            protected set;
        }

        public uint AttackerID
        {
            get;
            protected set;
        }

        public uint PowerEffectID
        {
            get;
            protected set;
        }

       
        protected List<Coordinate> _coordinates;
        public List<Coordinate> MainCoordinates { get { return _coordinates; } }

        protected List<float> _floatSet;
        public List<float> FloatSet { get { return _floatSet; } }

        public byte[] MysterySlice
        {
            get;
            protected set;
        }

        public override IEnumerable<uint> EntityIDs
        {
            get {
                // Collects the attacker, effect, event and active entity IDs, then each target's
                // ID, and Distinct drops repeats, so an attacker who is also the active entity
                // appears once. Sets must be non-null when this is read, or Select throws
                // ArgumentNullException.
                var l = new List<uint>() { AttackerID, PowerEffectID, PowerUseEventID, ActiveEntityID };
                l.AddRange(Sets.Select(set => set.EntityID));
                return l.Distinct();
            }
        }

        public PowerUseMessageBase(float ts, uint activeEntID) : base(ts, activeEntID)
        {
        }
    }
}
