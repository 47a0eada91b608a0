/*
 * Reads a champion respawn: the respawn coordinate decoded from offset 0 and the mana float at
 * offset 12.
 */
using System;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class ChampionRespawnMessage : ActionMessage
    {
        #region Constructor

        public Coordinate RespawnLocation { get; protected set; }
        public float RespawnMana { get; protected set; }

        /// <summary>
        /// Only the acting entity is reported through EntityIDs.
        /// </summary>
        public ChampionRespawnMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            RespawnLocation = data.GetCoordinate(0);
            RespawnMana = data.GetFloat(12);
        }
        #endregion
    }
}
