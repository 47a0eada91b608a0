/*
 * Reads the end of one effect on the acting entity from a five-byte payload: a slot byte, then a
 * 32-bit effect ID at offset 1.
 */
using System;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class EffectEndMessage : ActionMessage
    {
        //00004B734B108300000004

        #region Constructor

        public UInt32 TargetID { get { return ActiveEntityID; } }

        public int EffectSlot { get; protected set; }
        public int EffectID { get; protected set; }

        /// <summary>
        /// ByteData is never assigned here, so ByteString returns an empty string.
        /// </summary>
        public EffectEndMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            EffectSlot = data[0];
            EffectID = data.GetInt32(1);
        }

        #endregion
    }
}
