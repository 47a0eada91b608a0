using System.Collections.Generic;
using Stats.Messages;

namespace Stats.DataModel
{
    /// <summary>
    /// Name and value type of each stat of one kind of entity. A key it does not name reads as
    /// UNK.
    /// </summary>
    public class EntityStatDefinition : Dictionary<StatKey, StatDefinition>
    {
        public static readonly EntityStatDefinition ChampionStatDef = new EntityStatDefinition()
        {
            { new StatKey(1, 0), Def("Health") },
            { new StatKey(1, 1), Def("Mana") },
            { StatKey.CHAMPION_AD, Def("Attack Damage") },
            { StatKey.CHAMPION_ARMOR, Def("Armor") },
            { StatKey.CHAMPION_MRES, Def("Magic Resist") },
            { StatKey.CHAMPION_AS_MULT, Def("Attack Speed Multiplier") },
            { StatKey.CHAMPION_AP, Def("Ability Power") },
            { StatKey.CHAMPION_BONUS_AD, Def("Bonus Attack Damage") },
            { StatKey.CHAMPION_ARPEN_BASE, Def("Armor Penetration") },
            { StatKey.CHAMPION_ARPEN_PERCENT, Def("Armor Penetration %") },
            { StatKey.CHAMPION_MPEN_BASE, Def("Magic Penetration") },
            { StatKey.CHAMPION_MPEN_PERCENT, Def("Magic Penetration %") },
        };

        private static StatDefinition Def(string name)
        {
            return new StatDefinition() { Name = name, ValueType = MessageValueType.FLOAT };
        }

        public new StatDefinition this[StatKey key]
        {
            get
            {
                StatDefinition def;
                if (TryGetValue(key, out def))
                    return def;
                return new StatDefinition() { Name = key.ToString(), ValueType = MessageValueType.UNK };
            }
            set { base[key] = value; }
        }
    }
}
