/*
 * Reads a shield change on the acting entity: a state byte at offset 0 and a float change starting
 * at the unaligned offset 1.
 */
using System;
using Stats.DataModel;
using Stats.Decoding;

namespace Stats.Messages
{
    public class ShieldUpdateMessage : ActionMessage
    {
        #region Constructor

        public int ShieldState { get; protected set; }
        public float ShieldChange { get; protected set; }

        /// <summary>
        /// ByteData is not set, so ByteString returns an empty string.
        /// </summary>
        public ShieldUpdateMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ShieldState = data[0];
            ShieldChange = data.GetFloat(1);
        }

        //7A0F90650E8001000000ACF70FB20E8001
        //010E0094220E8001000000BDA4A60E8001000000

        #endregion
    }
}
