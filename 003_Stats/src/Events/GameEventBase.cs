/*
 * Base for timed game events stored with DataContract serialization. The KnownType entries let the
 * serializer write and read the three death events through a reference typed as this base.
 */
using System.Runtime.Serialization;

namespace Stats.Events
{
    /// <summary>
    /// Base class for significant game events, like turret and champion deaths.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ChampionDeathEvent))]
    [KnownType(typeof(TurretDeathEvent))]
    [KnownType(typeof(InhibitorDeathEvent))]
    public abstract class GameEventBase
    {
        [DataMember]
        public float Timestamp
        {
            get;
            protected set;
        }

        public GameEventBase(float ts)
        {
            Timestamp = ts;
        }
    }
}
