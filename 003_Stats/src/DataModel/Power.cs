/*
 * Loads power definitions from embedded XML. The dictionary walks each Power element and builds a
 * definition whose cost, cooldown and range are each a base value plus a per-level step, and gives
 * it a self effect with the same ID. ReadChildren links child powers and effects by matching ID
 * lists against a merged dictionary of definitions, so it must run after all definitions are
 * loaded. Entry 0 always holds a placeholder named "Unknown" with every value at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Utils.Stats.Resources;

namespace Stats.DataModel
{
    public class PowerDefinition : LolDefinitionBase, IEffectDefinition
    {
        public float Cost
        {
            get;
            set;
        }

        public float CostPerLevel
        {
            get;
            set;
        }

        public float Cooldown
        {
            get;
            set;
        }

        public float CooldownPerLevel
        {
            get;
            set;
        }

        public float Range
        {
            get;
            set;
        }


        public float RangePerLevel
        {
            get;
            set;
        }

        public EffectDefinition SelfEffect
        {
            get;
            set;
        }
        
        /// <summary>
        /// IDs of child definitions. ReadChildren resolves them into ChildPowers and ChildEffects,
        /// and a null list is skipped.
        /// </summary>
        private List<int> _childPowerIDs;
        private List<int> _childEffectIDs;

        public List<PowerDefinition> ChildPowers
        {
            get;
            protected set;
        }

        public List<EffectDefinition> ChildEffects
        {
            get;
            protected set;
        }

        public Dictionary<string,object> Tags
        {
            get;
            protected set;
        }

        public PowerDefinition() : base()
        {
            ID = 0;
            Name = "Unknown";
            Cost = 0;
            CostPerLevel = 0;
            Cooldown = 0;
            CooldownPerLevel = 0;
            Range = 0;
            RangePerLevel = 0;
            SelfEffect = null;
            _childPowerIDs = new List<int>();
            _childEffectIDs = new List<int>();
            ChildPowers = new List<PowerDefinition>();
            ChildEffects = new List<EffectDefinition>();
            Tags = new Dictionary<string, object>();
        }

        public PowerDefinition(XElement powerele, int id) : base()
        {
            Name = powerele.Element("Name").Value;
            Description = powerele.Element("Description").Value;
            ID = id;

            // A fixed "." decimal separator makes values such as "0.5" parse the same way whatever
            // the machine's culture.
            System.Globalization.NumberFormatInfo ninfo = new System.Globalization.NumberFormatInfo();
            ninfo.NumberDecimalSeparator = ".";
            
            // Cost, Cooldown and Range must each be present with base and perLevel attributes. A
            // missing element or attribute gives null, and the .Value access then throws.
            Cost = float.Parse(powerele.Element("Cost").Attribute("base").Value, ninfo);
            CostPerLevel = float.Parse(powerele.Element("Cost").Attribute("perLevel").Value, ninfo);
            Cooldown = float.Parse(powerele.Element("Cooldown").Attribute("base").Value, ninfo);
            CooldownPerLevel = float.Parse(powerele.Element("Cooldown").Attribute("perLevel").Value, ninfo);
            Range = float.Parse(powerele.Element("Range").Attribute("base").Value, ninfo);
            RangePerLevel = float.Parse(powerele.Element("Range").Attribute("perLevel").Value, ninfo);
            // The self effect reuses the power's ID and takes its name from the power, so
            // GetEffectDefinition returns an effect that matches this power by ID.
            SelfEffect = new EffectDefinition(id, Name + "Effect", "Default effect for " + Name);

            ChildPowers = new List<PowerDefinition>();
            ChildEffects = new List<EffectDefinition>();
            Tags = new Dictionary<string, object>();
        }

        public void ReadChildren(Dictionary<int,LolDefinitionBase> master)
        {
            if (_childPowerIDs != null)
            {
                
                // Matches by ID across every PowerDefinition in the master set; IDs with no match
                // are skipped silently. Calling ReadChildren twice adds the same matches again.
                ChildPowers.AddRange(from def in master.Values.OfType<PowerDefinition>()
                                     where _childPowerIDs.Contains(def.ID) 
                                     select def);
            }
            if (_childEffectIDs != null)
            {
                ChildEffects.AddRange(from def in master.Values.OfType<EffectDefinition>() where _childEffectIDs.Contains(def.ID) select def);
            }
        }

        public EffectDefinition GetEffectDefinition()
        {
            return SelfEffect;
        }

    }

    public class PowerDefinitionDictionary : DefinitionDictionary<PowerDefinition>
    {
        /// <summary>
        /// Built once when the class is first used. A parse error here surfaces as a
        /// TypeInitializationException.
        /// </summary>
        public static PowerDefinitionDictionary Instance132 = new PowerDefinitionDictionary(XElement.Parse(Resources132.Powers));

        public PowerDefinitionDictionary(XElement powerdict) : base()
        {
            foreach (var powerele in powerdict.Elements("Power"))
            {
                int id;
                // Elements whose ID is not an integer are skipped instead of failing the whole
                // load, and a repeated ID keeps the last element.
                if (Int32.TryParse(powerele.Attribute("ID").Value, out id))
                {
                    base[id] = new PowerDefinition(powerele, id);
                }
            }
            // Set after the loop, so slot 0 always holds the placeholder, even when the XML has a
            // power with ID 0.
            this[0] = new PowerDefinition();
        }
    }
}
