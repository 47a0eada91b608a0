/*
 * Holds shared state for entity refresh messages: entity subsets, inventory updates, a switch code
 * and a list of parsed parts. The constructor sets only the timestamp and entity. The collections
 * stay null and _switchCode stays 0 until they are assigned elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class EntityRefreshMessageBase : ActionMessage
    {
        #region Nested class declarations

        public struct EntitySubset //Every 2 bytes in beginning of 0x66 indicate this struct count * 2
        {
            public Int16 UnkShort;
            public Byte UnkByte;
            public UInt32 Entity1;
            public UInt32 Entity2; //Not 100%, pretty certain though
        }

        /// <summary>
        /// One inventory slot's new quantity and item code.
        /// </summary>
        public struct InventoryUpdate
        {
            public Int32 Slot;
            public Int32 Quantity;
            public Int32 ItemCode;
        }

        protected List<EntitySubset> _subsets;
        protected List<InventoryUpdate> _sets;
        protected Int32 _switchCode;
        protected List<Object> _parts;

        #endregion

        protected int entsetCount { get; set; }
        public IEnumerable<EntitySubset> Subsets { get { return _subsets; } }

        protected int setCount { get; set; }
        public IEnumerable<InventoryUpdate> Sets { get { return _sets; } }

        public int Counter { get; set; }
        public IEnumerable<Object> Parts { get { return _parts; } }
        public Coordinate Location { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get 
            {
                var l = new List<uint>() { ActiveEntityID };

                // For switch codes 1 and 2, _parts must have at least two elements and the second
                // must be a boxed UInt32; otherwise the unboxing cast throws.
                if (_switchCode == 2 || _switchCode == 1)
                {
                    l.Add((UInt32)_parts[1]);
                }
                
                return l.Distinct();
            }
        }

        public EntityRefreshMessageBase(float ts, UInt32 activeEntID)
            : base(ts, activeEntID) { }

        /// <summary>
        /// Unlike the base version this has no null fallback, so ByteData must be set before it is
        /// called.
        /// </summary>
        public override string ByteString()
        {
            return BitConverter.ToString(ByteData).Replace("-", "");
        }
    }
}
