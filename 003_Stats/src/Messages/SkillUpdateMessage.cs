/*
 * Reads a skill level-up for the acting champion from three bytes: skill slot, new skill level and
 * remaining skill points.
 */
using System;
using Stats.DataModel;
using Stats.Decoding;


namespace Stats.Messages
{
    public class SkillUpdateMessage : ActionMessage
    {
        //00001001 0000FA00 6C6E98F209 310002
        #region Class Fields

        public UInt32 ChampionID { get { return ActiveEntityID; } }

        public Int32 SkillSlot { get; protected set; }
        public Int32 SkillLevel { get; protected set; }
        public Int32 RemainingPoints { get; protected set; }

        #endregion

        /// <summary>
        /// ChampionID is ActiveEntityID under another name.
        /// </summary>
        public SkillUpdateMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            SkillSlot = data[0]; //SkillSlot: 3 - R, 2 - W, 1 - E, 0 - Q
            SkillLevel = data[1];
            RemainingPoints = data[2];
        }

    }
}
