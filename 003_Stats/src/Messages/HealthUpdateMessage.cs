/*
 * Reads two health messages for the acting entity, each as two floats: an update with current and
 * maximum health, and a regen with current health and the amount regenerated.
 */
using System;
using Stats.Decoding;
using Stats.DataModel;
using System.Diagnostics;

namespace Stats.Messages
{
    public class HealthUpdateMessage : ActionMessage
    {
        //6343CD900E0142FE000000AC4FA00D42FE0000000813111EC6FBFC860802000000B79B72940502000000425CA3EE06020000000B591FD80302000000FCFB2574010200000069814EA102020000002310D19F0E02000000616EAFCB

        #region HealthUpdateMessage Constructor

        public float CurrentHealth { get; protected set; }
        public float MaxHealth { get; protected set; }

        public HealthUpdateMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            // Debug.Assert only fires in debug builds; other lengths still fall through to the
            // reads below.
            Debug.Assert((data.Length == 0 || data.Length == 8), "HealthUpdateMessage: Not a standard length");

            if (data.Length == 0) //Rare case apparently, in which there is no health data to be had. Just ignoring.
            {
                // -1 marks a payload with no health values, so consumers must check for it before
                // using these fields.
                CurrentHealth = -1;
                MaxHealth = -1;
                return;
            }

            // Current health is the float at 0 and maximum the float at 4, whatever order they are
            // read in.
            MaxHealth = data.GetFloat(4);
            CurrentHealth = data.GetFloat(0);
        }

        #endregion

    }

    public class HealthRegenMessage : ActionMessage
    {

        //470E53420E562703000014F3648D0E562703000005E7CC1300001200

        #region

        public float CurrentHealth { get; protected set; }
        public float RegenAmount { get; protected set; }

        #endregion

        public HealthRegenMessage(float ts, UInt32 activeEntId, Byte[] data)
            : base(ts, activeEntId)
        {
            ByteData = data;
            
            // Same two-float layout as the update: current health at 0, regen amount at 4.
            CurrentHealth = data.GetFloat(0);
            RegenAmount = data.GetFloat(4);

        }
    }
}
