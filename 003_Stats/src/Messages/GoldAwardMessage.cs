/*
 * Reads a gold award: earner and source IDs at offsets 0 and 4, then the amount as a float at 8.
 */
using System;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class GoldAwardMessage : ActionMessage
    {
        #region Constructor

        /// <summary>
        /// Earner and source are not included in EntityIDs, which reports only the acting entity.
        /// </summary>
        public UInt32 EarnerID { get; protected set; }
        public UInt32 SourceID { get; protected set; }
        public float Amount { get; protected set; }


        public GoldAwardMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            EarnerID = data.GetUInt32(0);
            SourceID = data.GetUInt32(4);
            Amount = data.GetFloat(8);
        }

        #endregion
    }
}
