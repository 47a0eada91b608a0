using System.Collections.Generic;
using Stats.Messages;

namespace Stats.DataModel
{
    /// <summary>
    /// Stat values by key; each key of the definition starts at zero of its value type.
    /// </summary>
    public class StatDictionary : Dictionary<StatKey, object>
    {
        public EntityStatDefinition Definition { get; protected set; }

        public StatDictionary(EntityStatDefinition definition)
        {
            Definition = definition;
            foreach (var def in definition)
            {
                switch (def.Value.ValueType)
                {
                    case MessageValueType.FLOAT:
                        this[def.Key] = 0f;
                        break;
                    case MessageValueType.INT:
                        this[def.Key] = 0;
                        break;
                    default:
                        this[def.Key] = new UnknownStatValue(0f, 0);
                        break;
                }
            }
        }
    }
}
