/*
 * Supplies the name, description and integer ID shared by every loaded definition, plus a
 * dictionary type keyed by that ID. The parameterless constructor fills empty strings and ID 0,
 * which subclasses then either overwrite from XML or keep as a blank entry.
 */
using System.Collections.Generic;

namespace Stats.DataModel
{
    public abstract class LolDefinitionBase
    {
        public virtual string Name
        {
            get;
            protected set;
        }

        public string Description
        {
            get;
            protected set;
        }

        public int ID
        {
            get;
            protected set;
        }

        public LolDefinitionBase()
        {
            Name = "";
            Description = "";
            ID = 0;
        }

        public LolDefinitionBase(string name, string descr, int id)
        {
            Name = name;
            Description = descr;
            ID = id;
        }
    }

    public class DefinitionDictionary<T> : Dictionary<int, T> where T : LolDefinitionBase
    {
        public DefinitionDictionary() : base()
        {

        }
    }
}
