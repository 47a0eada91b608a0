using System;

namespace Stats.DataModel
{
    /// <summary>
    /// Names one stat by its group (0-3) and its bit in that group's mask, as stat updates carry
    /// it. The CHAMPION_* keys are the ones the built-in data and PlayerInfo use.
    /// </summary>
    public struct StatKey : IEquatable<StatKey>
    {
        public static readonly StatKey CHAMPION_AD = new StatKey(1, 2);
        public static readonly StatKey CHAMPION_ARMOR = new StatKey(1, 3);
        public static readonly StatKey CHAMPION_MRES = new StatKey(1, 4);
        public static readonly StatKey CHAMPION_AS_MULT = new StatKey(1, 5);
        public static readonly StatKey CHAMPION_AP = new StatKey(1, 6);
        public static readonly StatKey CHAMPION_BONUS_AD = new StatKey(1, 7);
        public static readonly StatKey CHAMPION_ARPEN_BASE = new StatKey(1, 8);
        public static readonly StatKey CHAMPION_ARPEN_PERCENT = new StatKey(1, 9);
        public static readonly StatKey CHAMPION_MPEN_BASE = new StatKey(1, 10);
        public static readonly StatKey CHAMPION_MPEN_PERCENT = new StatKey(1, 11);

        public byte Group { get; private set; }
        public byte Bit { get; private set; }

        public StatKey(byte group, byte bit) : this()
        {
            Group = group;
            Bit = bit;
        }

        public bool Equals(StatKey other)
        {
            return Group == other.Group && Bit == other.Bit;
        }

        public override bool Equals(object obj)
        {
            return obj is StatKey && Equals((StatKey)obj);
        }

        public override int GetHashCode()
        {
            return (Group << 8) | Bit;
        }

        public override string ToString()
        {
            return Group + "," + Bit;
        }
    }
}
