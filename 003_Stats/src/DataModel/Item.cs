/*
 * Loads item definitions with price, total price and stat bonuses from the child elements of each
 * Item element in embedded XML. The dictionary keys each item by the ID read from its own ID
 * element. Two resource sets can be loaded, and each is parsed anew on every property read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Utils.Stats.Resources;

namespace Stats.DataModel
{
    public class ItemDefinition : LolDefinitionBase
    {
        public int Price
        {
            get;
            set;
        }

        public int TotalPrice
        {
            get;
            set;
        }

        public List<StatBonus> Bonuses
        {
            get;
            set;
        }

        public ItemDefinition() : base()
        {
            ID = 0;
            Price = 0;
            TotalPrice = 0;
            Bonuses = new List<StatBonus>();
        }

        public ItemDefinition(XElement defele) : base()
        {
            Name = defele.Element("Name").Value;
            Description = defele.Element("Description").Value;
            // ID, ItemPrice and TotalPrice must be integer text; a missing element or a decimal
            // value throws.
            ID = Int32.Parse(defele.Element("ID").Value);
            Price = Int32.Parse(defele.Element("ItemPrice").Value);
            TotalPrice = Int32.Parse(defele.Element("TotalPrice").Value);
            Bonuses = new List<StatBonus>();
            System.Globalization.NumberFormatInfo ninfo = new System.Globalization.NumberFormatInfo();
            ninfo.NumberDecimalSeparator = ".";

            if (defele.Element("Bonuses") != null)
            {
                foreach (var bonele in defele.Element("Bonuses").Elements("Bonus"))
                {
                    // The key "a,b" splits into two bytes for StatKey. Parts beyond two are
                    // ignored, and a key with a single part throws IndexOutOfRangeException at
                    // kparts[1].
                    var kparts = bonele.Attribute("key").Value.Split(',');
                    var perlevel = Boolean.Parse(bonele.Attribute("perLevel").Value);
                    var leveltype = LevelType.None;
                    // The level type is read only for per-level bonuses that carry it, and every
                    // other bonus gets LevelType.None, so a flat bonus may leave the attribute
                    // out.
                    if (perlevel && bonele.Attribute("leveltype") != null)
                    {
                        leveltype = (LevelType)Enum.Parse(typeof(LevelType), bonele.Attribute("leveltype").Value);
                    }
                    Bonuses.Add(new StatBonus()
                    {
                        BonusValue = float.Parse(bonele.Attribute("bonus").Value, ninfo),
                        IsPerLevel = perlevel,
                        PerLevelType = leveltype,
                        Key = new StatKey(Byte.Parse(kparts[0]), Byte.Parse(kparts[1]))
                    });
                }
            }
        }
    }

    public class ItemDefinitionDictionary : DefinitionDictionary<ItemDefinition>
    {
        public static ItemDefinitionDictionary Instance132
        {
            get
            {
                return new ItemDefinitionDictionary(XElement.Parse(Resources132.Items));
            }
        }

        public static ItemDefinitionDictionary Instance133
        {
            get
            {
                return new ItemDefinitionDictionary(XElement.Parse(Resources133.Items));
            }
        }


        public ItemDefinitionDictionary(XElement itemdefs) : base()
        {
            foreach (var itemele in itemdefs.Elements("Item"))
            {
                ItemDefinition def = new ItemDefinition(itemele);
                // Keyed by the parsed ID, so a later item with the same ID replaces the earlier
                // one.
                this[def.ID] = def;
            }
        }
    }
}
