/*
 * Decodes a power use into every field of PowerUseMessageBase. Layout (this program's own):
 * 0 counter byte, 1 power ID (int, AttackType), 5 level byte, 6 attacker ID, 10 effect ID,
 * 14 event ID, 18 mana cost, 22 cooldown, 26 and 30 two floats, 34 a count byte and that many
 * coordinates, then a count byte and that many floats, then a count byte and that many 17-byte
 * targets (byte, entity ID, coordinate); the rest is MysterySlice.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class PowerUseMessage : PowerUseMessageBase
    {
        public PowerUseMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            ByteData = data;
            UnknownCounter = data[0];
            AttackType = data.GetInt32(1);
            AttackLevel = data[5];
            AttackerID = data.GetUInt32(6);
            PowerEffectID = data.GetUInt32(10);
            PowerUseEventID = data.GetUInt32(14);
            ManaCost = data.GetFloat(18);
            CooldownTime = data.GetFloat(22);
            F1 = data.GetFloat(26);
            F2 = data.GetFloat(30);

            int pointer = 34;
            _coordinates = new List<Coordinate>();
            for (int i = data[pointer++]; i > 0; i--, pointer += 12)
                _coordinates.Add(data.GetCoordinate(pointer));

            _floatSet = new List<float>();
            for (int i = data[pointer++]; i > 0; i--, pointer += 4)
                _floatSet.Add(data.GetFloat(pointer));

            _sets = new List<PowerTarget>();
            for (int i = data[pointer++]; i > 0; i--, pointer += 17)
            {
                _sets.Add(new PowerTarget()
                {
                    UnkByte = data[pointer],
                    EntityID = data.GetUInt32(pointer + 1),
                    Location = data.GetCoordinate(pointer + 5)
                });
            }

            MysterySlice = data.GetSlice(pointer, data.Length);
        }
    }
}
