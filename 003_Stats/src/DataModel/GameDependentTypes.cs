/*
 * Holds shared enums and a small struct that pairs a stat name with a value type. MinionType is
 * filled by casting a raw byte, so its declared order fixes the mapping: 0 is MELEE, 1 CASTER, 2
 * SIEGE, 3 SUPER and 4 UNKNOWN.
 */
using System;
using Stats.Messages;

namespace Stats.DataModel
{
    public enum GameType
    {
        CLASSIC,
        DOMINION
    }

    public struct StatDefinition
    {
        public string Name;
        public MessageValueType ValueType;
    }

    /// <summary>
    /// Indicates the type of level
    /// </summary>
    public enum LevelType
    {
        /// <summary>
        /// There is no level.
        /// </summary>
        None,

        /// <summary>
        /// The level value is a champion's level (1-18)
        /// </summary>
        ChampionLevel,

        /// <summary>
        /// The level value is a spell's level (1-5)
        /// </summary>
        PowerLevel,

        /// <summary>
        /// The level value is the current number of stacks (ex. Cassiopeia's 7)
        /// </summary>
        StackLevel
    }

    public enum MinionType
    {
        MELEE,
        CASTER,
        SIEGE,
        SUPER,
        UNKNOWN
    }
}
