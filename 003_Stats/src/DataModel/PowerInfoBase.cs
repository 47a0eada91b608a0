/*
 * Links a player and a power ID to the power's definition and counts the player's uses of it in
 * the message dump.
 */
using System;
using System.Linq;

using Stats.Messages;

namespace Stats.DataModel
{
    public abstract class PowerInfoBase
    {       
        public PowerDefinition Power { get; protected set; }
        public int UseCount { get; protected set; }

        public PowerInfoBase(GameData data, uint playerID, int powerID)
        {
            // For an unknown power ID, Power is null and UseCount keeps its default of 0.
            if (!data.PowerDefs.ContainsKey(powerID))
            {
                Power = null;
                return;
            }

            Power = data.PowerDefs[powerID];

            // Matches on the attacker ID and on the attack type equal to the power ID.
            UseCount = data.MessageDump.OfType<PowerUseMessageBase>().Where(msg => msg.AttackerID == playerID && msg.AttackType == powerID).Count();
        }
    }
}
