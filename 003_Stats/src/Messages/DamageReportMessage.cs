/*
 * Reads one damage event: an unknown byte at 0, the defender ID at 1, the attacker ID at 5 and the
 * damage float at 9, so at least 13 bytes are needed.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class DamageReportMessage : ActionMessage
    {
        //410008020A0300FA00000000000000000000000004FA007113B3479A9993C200000000

        #region Class Fields

        public Int32 UnkByte { get; protected set; }
        public UInt32 Attacker { get; protected set; }
        public UInt32 Defender { get; protected set; }

        public float Damage { get; protected set; }

        #endregion


        /// <summary>
        /// Lists attacker and defender but not the acting entity, and keeps both even if they are
        /// equal.
        /// </summary>
        public override IEnumerable<uint> EntityIDs
        {
            get { return new List<UInt32>() { Attacker, Defender }; }
        }

        public DamageReportMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            Attacker = data.GetUInt32(5);
            Defender = data.GetUInt32(1);
            UnkByte = data[0];
            Damage = data.GetFloat(9);
        }
    }
}
