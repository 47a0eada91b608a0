/*
 * Loads effect definitions, each only a name, description and ID, from embedded XML. An effect
 * returns itself as its effect definition, so effects and powers can both be asked for one through
 * the shared interface.
 */
using System;
using System.Xml.Linq;
using Utils.Stats.Resources;

namespace Stats.DataModel
{
    public class EffectDefinition : LolDefinitionBase, IEffectDefinition
    {
        public EffectDefinition() : base()
        {
            ID = 0;
        }

        public EffectDefinition(int id, string name, string descr) : base(name, descr, id)
        {

        }

        public EffectDefinition(XElement defele) : base()
        {
            Name = defele.Element("Name").Value;
            Description = defele.Element("Description").Value;
            ID = Int32.Parse(defele.Attribute("ID").Value);
        }
                
        public EffectDefinition GetEffectDefinition()
        {
            return this;
        }

    }

    public class EffectDefinitionDictionary : DefinitionDictionary<EffectDefinition>
    {
        /// <summary>
        /// Each read parses the XML again and returns a new dictionary, so changes made to one
        /// result do not appear in the next.
        /// </summary>
        public static EffectDefinitionDictionary Instance132
        {
            get
            {
                return new EffectDefinitionDictionary(XElement.Parse(Resources132.Effects));
            }
        }

        public EffectDefinitionDictionary(XElement dictEle) : base()
        {
            foreach (var effectele in dictEle.Elements("Effect"))
            {
                // The ID is parsed here for the key and again inside the constructor. A
                // non-integer ID throws FormatException, and a repeated ID keeps the last element.
                var id = Int32.Parse(effectele.Attribute("ID").Value);
                this[id] = new EffectDefinition(effectele);
            }
        }

        
    }
}
