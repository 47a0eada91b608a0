/*
 * Loads rune definitions from the attributes of rune elements and builds a readable name and
 * description from the tier, slot type, stat and bonus. The description is computed once in the
 * constructor from FullName and BonusAt18, so later changes to the settable properties do not
 * update it.
 */
using System;
using System.Xml.Linq;
using Utils.Stats.Resources;

namespace Stats.DataModel
{
    public class RuneDefinition : LolDefinitionBase
    {
        public enum RuneSlotType { Mark, Glyph, Seal, Quintessence }
        
        public String StatName
        {
            get;
            set;
        }

        public float BonusValue
        {
            get;
            set;
        }

        public bool IsPerLevel
        {
            get;
            set;
        }

        public String Tier
        {
            get;
            set;
        }


        public RuneSlotType RuneType
        {
            get;
            set;
        }

        /// <summary>
        /// Tier "2" adds no prefix, and any tier outside "1" to "4" becomes Special. Example: tier
        /// "3", slot Seal and name Armor give "Greater Seal of Armor".
        /// </summary>
        public String FullName
        {
            get
            {
                String res = "";

                switch (Tier)
                {
                    case "1":
                        res += "Lesser ";
                        break;
                    case "2":
                        break;
                    case "3":
                        res += "Greater ";
                        break;
                    case "4":
                        res += "Razer ";
                        break;
                    default:
                        res += "Special ";
                        break;
                }
                res += RuneType.ToString() + " of " + Name;
                return res;
            }
        }

        /// <summary>
        /// Scales a per-level bonus to level 18 by plain multiplication, so 0.5 per level gives 9.
        /// A flat bonus is returned unchanged.
        /// </summary>
        public float BonusAt18
        {
            get
            {
                if (IsPerLevel)
                    return BonusValue * 18;
                else
                    return BonusValue;
            }
        }

        public RuneDefinition() : base()
        {
            StatName = "";
            BonusValue = 0;
            IsPerLevel = false;
            Tier = "1";
            RuneType = RuneSlotType.Mark;
        }

        public RuneDefinition(XElement runeele) : base()
        {
            // Uses a fixed "." separator so the bonus parses the same way under any culture.
            System.Globalization.NumberFormatInfo ninfo = new System.Globalization.NumberFormatInfo();
            ninfo.NumberDecimalSeparator = ".";
        
            Name = runeele.Attribute("Name").Value.Trim();
            ID = Int32.Parse(runeele.Attribute("key").Value);
            StatName = runeele.Attribute("stat").Value.Trim();
            BonusValue = float.Parse(runeele.Attribute("bonus").Value, ninfo);
            IsPerLevel = Boolean.Parse(runeele.Attribute("perlevel").Value);
            Tier = runeele.Attribute("tier").Value;
            // Enum.Parse is case-sensitive here, so the type attribute must exactly match Mark,
            // Glyph, Seal or Quintessence.
            RuneType = (RuneSlotType)Enum.Parse(typeof(RuneSlotType), runeele.Attribute("type").Value);
            // Must run after Name, Tier, RuneType and BonusValue are set, because FullName and
            // BonusAt18 read them. Example: a Greater Seal of Armor with 0.5 armor per level gets
            // a description ending "+0.5 to armor/level\n+9 at 18".
            Description = String.Format("{0}\n+{1} to {2}", FullName, BonusValue, StatName);
            if (IsPerLevel)
                Description += String.Format("/level\n+{0} at 18", BonusAt18);
        }

        
    }

    public class RuneDefinitionDictionary : DefinitionDictionary<RuneDefinition>
    {
        public static RuneDefinitionDictionary Instance132 = new RuneDefinitionDictionary(XElement.Parse(Resources132.Runes));

        public RuneDefinitionDictionary() : base()
        { 
        }

        public RuneDefinitionDictionary(XElement runedoc) : base()
        {
            foreach (var runeele in runedoc.Elements("rune"))
            {
                // The key is parsed here for the dictionary slot and again in the constructor, and
                // a repeated key keeps the last rune.
                var id = Int32.Parse(runeele.Attribute("key").Value);
                this[id] = new RuneDefinition(runeele);
            }
        }

    
    }
}
