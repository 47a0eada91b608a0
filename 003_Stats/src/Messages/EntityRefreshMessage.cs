/*
 * Decodes an entity refresh into every field of EntityRefreshMessageBase. Layout (this program's
 * own): a count byte and that many 11-byte subsets (short, byte, two entity IDs), a count byte and
 * that many 6-byte inventory updates (slot byte, quantity byte, item code int), the counter (int),
 * the location (coordinate), the switch code (int), then for switch codes 1 and 2 an int and an
 * entity ID as Parts, for other codes the rest of the bytes as one part.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class EntityRefreshMessage : EntityRefreshMessageBase
    {
        public EntityRefreshMessage(float ts, UInt32 activeEntID, byte[] data) : base(ts, activeEntID)
        {
            ByteData = data;
            int pointer = 0;

            _subsets = new List<EntitySubset>();
            entsetCount = data[pointer++];
            for (int i = 0; i < entsetCount; i++, pointer += 11)
            {
                _subsets.Add(new EntitySubset()
                {
                    UnkShort = data.GetInt16(pointer),
                    UnkByte = data[pointer + 2],
                    Entity1 = data.GetUInt32(pointer + 3),
                    Entity2 = data.GetUInt32(pointer + 7)
                });
            }

            _sets = new List<InventoryUpdate>();
            setCount = data[pointer++];
            for (int i = 0; i < setCount; i++, pointer += 6)
            {
                _sets.Add(new InventoryUpdate()
                {
                    Slot = data[pointer],
                    Quantity = data[pointer + 1],
                    ItemCode = data.GetInt32(pointer + 2)
                });
            }

            Counter = data.GetInt32(pointer);
            Location = data.GetCoordinate(pointer + 4);
            _switchCode = data.GetInt32(pointer + 16);
            pointer += 20;

            if (_switchCode == 1 || _switchCode == 2)
                _parts = new List<Object>() { data.GetInt32(pointer), data.GetUInt32(pointer + 4) };
            else
                _parts = new List<Object>() { data.GetSlice(pointer, data.Length) };
        }
    }
}
