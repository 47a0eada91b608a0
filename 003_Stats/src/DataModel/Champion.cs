/*
 * Loads champion definitions: name, description, ID, base attack speed, the ordered list of
 * ability IDs, and base stats typed by the champion stat definition. The dictionary builds one
 * definition per Champion element, keyed by its ID attribute, and GetByName finds a champion by
 * exact name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Utils.Stats.Resources;
using Stats.Messages;

namespace Stats.DataModel
{
    /// <summary>
    /// Defines a champion in the game.
    /// </summary>
    public class ChampionDefinition : LolDefinitionBase
    {
        /// <summary>
        /// The IDs of the abilities this champion has.  There should ALWAYS be six of these, null (0)  if the ability doesn't exist.
        /// </summary>
        public List<int> AbilityIDs
        {
            get;
            protected set;
        }

        /// <summary>
        /// Stat bonuses and how they scale for this champitons.
        /// </summary>
        public StatDictionary BaseStats
        {
            get;
            protected set;
        }

        /// <summary>
        /// ADDS to the BONUS attack speed.
        /// </summary>
        public float BaseAttackSpeed
        {
            get;
            protected set;
        }

        /// <summary>
        /// Placeholder with ID 0 and no abilities. BaseStats stays null here, so code reading it
        /// from this instance must check for null.
        /// </summary>
        public ChampionDefinition() : base()
        {
            ID = 0;
            AbilityIDs = new List<int>();
            BaseAttackSpeed = 0f;
        }

        public ChampionDefinition(XElement champele) : base()
        {

            Name = champele.Element("Name").Value;
            Description = champele.Element("Description").Value;
            ID = Int32.Parse(champele.Attribute("ID").Value);
            System.Globalization.NumberFormatInfo ninfo = new System.Globalization.NumberFormatInfo();
            ninfo.NumberDecimalSeparator = ".";
            // baseAS is required and parsed with the fixed "." separator.
            BaseAttackSpeed = float.Parse(champele.Attribute("baseAS").Value, ninfo);

            AbilityIDs = new List<int>();
            // Order follows the Power elements. An ID that is not an integer becomes 0 rather than
            // being dropped, so every ability keeps its position in the list.
            foreach (var spellele in champele.Element("Powers").Elements("Power"))
            {
                int id;
                if (Int32.TryParse(spellele.Attribute("ID").Value, out id))
                {
                    AbilityIDs.Add(id);
                }
                else
                {
                    AbilityIDs.Add(0);
                }
            }

            // The stat dictionary is created from the champion stat definition first, because each
            // key's value type is looked up from it below.
            BaseStats = new StatDictionary(EntityStatDefinition.ChampionStatDef);

            foreach (var statele in champele.Element("BaseStats").Elements("BaseStat"))
            {
                var kparts = statele.Attribute("key").Value.Split(',');
                var key = new StatKey(Byte.Parse(kparts[0]), Byte.Parse(kparts[1]));
                object val = null;

                // INT values parse as integers and FLOAT values with the "." separator; any other
                // value type leaves val null, and null is then stored for that key. Example: a key
                // whose definition says FLOAT with val "2.5" stores 2.5f.
                switch (BaseStats.Definition[key].ValueType)
                {
                    case MessageValueType.INT:
                        val = Int32.Parse(statele.Attribute("val").Value);
                        break;
                    case MessageValueType.FLOAT:
                        val = float.Parse(statele.Attribute("val").Value, ninfo);
                        break;
                }

                BaseStats[key] = val;
            }

        }
    }

    public class ChampionDefinitionDictionary : DefinitionDictionary<ChampionDefinition>
    {
        public static ChampionDefinitionDictionary Instance132
        {
            get
            {
                // Parses the resource again on every read and returns a new dictionary.
                return new ChampionDefinitionDictionary(XElement.Parse(Resources132.Champions));
            }
        }

        public ChampionDefinitionDictionary() : base()
        {
        }

        public ChampionDefinitionDictionary(XElement champsele) : base()
        {
            foreach (var champele in champsele.Elements("Champion"))
            {
                var id = Int32.Parse(champele.Attribute("ID").Value);
                this[id] = new ChampionDefinition(champele);
            }
        }

        
        /// <summary>
        /// Scans every champion in turn with an exact, case-sensitive comparison and returns null
        /// when nothing matches. If two champions share a name, which one is returned depends on
        /// the dictionary's enumeration order.
        /// </summary>
        public ChampionDefinition GetByName(String name)
        {
            foreach(var champ in Values)
            {
                if (champ.Name == name)
                    return champ;
            }
            return null;
        }

    }
}
