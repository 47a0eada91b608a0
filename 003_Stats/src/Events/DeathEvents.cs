/*
 * Turns decoded kill and destruction messages into serializable death events. Through
 * DeathEventBase they all share a timestamp, a killed ID and a killer ID. Only members marked
 * DataMember take part in data contract serialization.
 */
using System;
using System.Collections.Generic;
using Stats.Messages;
using System.Runtime.Serialization;

namespace Stats.Events
{
    [DataContract]
    public abstract class DeathEventBase : GameEventBase
    {
        [DataMember]
        public virtual uint KilledID { get; protected set; }
        [DataMember]
        public virtual uint KillerID { get; protected set; }
        public DeathEventBase(float ts)
            : base(ts)
        {
        }
    }

    [DataContract]
    public class ChampionDeathEvent : DeathEventBase
    {
        [DataMember]
        public List<uint> Assisters { get; protected set; }
        [DataMember]
        public int KillerGoldValue { get; protected set; }

        /// <summary>
        /// Copies the assister IDs into a new list, so later changes to the message's collection
        /// don't reach the event. The awarded gold is floored, so 300.9 becomes 300.
        /// </summary>
        public ChampionDeathEvent(BasicKillMessage msg)
            : base(msg.Timestamp)
        {
            Assisters = new List<uint>();

            KilledID = msg.Killed;
            KillerID = msg.Killer;

            foreach (uint ent in msg.Assisters)
            {
                Assisters.Add(ent);
            }

            KillerGoldValue = (int)Math.Floor(msg.GoldAwarded);
        }
    }
    [DataContract]
    public class TurretDeathEvent : DeathEventBase
    {
        [DataMember]
        public int Team { get; set; }

        /// <summary>
        /// The constructor never sets Team, so it stays 0 until a caller assigns it.
        /// </summary>
        public TurretDeathEvent(NonChampionDeathMessage msg)
            : base(msg.Timestamp)
        {
            KillerID = msg.Killer;
            KilledID = msg.Killed;

        }
    }

    [DataContract]
    public class InhibitorDeathEvent : DeathEventBase
    {
        public InhibitorDeathEvent(BuildingDestroyedMessage msg)
            : base(msg.Timestamp)
        {
            KillerID = msg.KillerID;
            KilledID = msg.KilledID;
        }


    }
}
