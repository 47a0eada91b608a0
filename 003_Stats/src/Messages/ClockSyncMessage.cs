/*
 * Wraps a clock sync payload, a float at offset 0, with the active entity set to 0.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    public class ClockSyncMessage : ActionMessage
    {
        public float Timesync { get; protected set; }

        public ClockSyncMessage(float ts, byte[] data) : base(ts, 0)
        {
            Timesync = data.GetFloat(0);         
            ByteData = data;
        }
    }
}
