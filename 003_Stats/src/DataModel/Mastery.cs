/*
 * Loads mastery definitions, each with a tree and a list of stat bonuses, from embedded XML.
 * Unlike the other definition sets, the dictionary is a plain Dictionary keyed by mastery key. Two
 * resource sets can be loaded, and each is parsed anew on every property read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Utils.Stats.Resources;

namespace Stats.DataModel
{
    public class MasteryDefinition : LolDefinitionBase
    {
        public enum MasteryTree { Offense, Defense, Utility }

        public MasteryTree Tree
        {
            get;
            set;
        }

        public List<StatBonus> Bonuses
        {
            get;
            protected set;
        }

        public MasteryDefinition(XElement mastele) : base()
        {
            Name = mastele.Attribute("Name").Value;
            ID = Int32.Parse(mastele.Attribute("key").Value);
            Description = mastele.Element("Description").Value;
            Tree = (MasteryTree)Enum.Parse(typeof(MasteryTree), mastele.Attribute("tree").Value);

            Bonuses = new List<StatBonus>();

            System.Globalization.NumberFormatInfo ninfo = new System.Globalization.NumberFormatInfo();
            ninfo.NumberDecimalSeparator = ".";

            // The Bonuses element is optional; without it the list stays empty.
            if (mastele.Element("Bonuses") != null)
            {
                foreach (var bonele in mastele.Element("Bonuses").Elements("Bonus"))
                {
                    // The key attribute holds two byte values split by a comma, so "3,12" gives
                    // StatKey(3, 12). Every bonus here must also carry a leveltype attribute, even
                    // when perLevel is false, because it is parsed in every case.
                    var kparts = bonele.Attribute("key").Value.Split(',');
                    Bonuses.Add(new StatBonus()
                    {
                        BonusValue = float.Parse(bonele.Attribute("bonus").Value, ninfo),
                        IsPerLevel = Boolean.Parse(bonele.Attribute("perLevel").Value),
                        PerLevelType = (LevelType)Enum.Parse(typeof(LevelType), bonele.Attribute("leveltype").Value),
                        Key = new StatKey(Byte.Parse(kparts[0]), Byte.Parse(kparts[1]))
                    });
                }
            }
        }
    }

    public class MasteryDefinitionDictionary : Dictionary<int, MasteryDefinition>
    {
        public MasteryDefinitionDictionary(XElement dictele) : base()
        {
            foreach (var mastele in dictele.Elements("mastery"))
            {
                
                var id = Int32.Parse(mastele.Attribute("key").Value);
                this[id] = new MasteryDefinition(mastele);
            }
        }

        /// <summary>
        /// Each of these properties rebuilds the dictionary from its own resource text on every
        /// read.
        /// </summary>
        public static MasteryDefinitionDictionary Instance132
        {
            get
            {
                return new MasteryDefinitionDictionary(XElement.Parse(Resources132.Masteries));
            }
        }

        public static MasteryDefinitionDictionary Instance133
        {
            get
            {
                return new MasteryDefinitionDictionary(XElement.Parse(Resources133.Masteries));
            }
        }
    }
}
