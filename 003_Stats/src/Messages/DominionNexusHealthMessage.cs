/*
 * Reads two 32-bit integers, a nexus number at offset 0 and its health at offset 4, so the payload
 * needs at least eight bytes.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    public class DominionNexusHealthMessage : ActionMessage
    {
        public int NexusNumber { get; protected set; }
        public int NexusHealth { get; protected set; }
        public DominionNexusHealthMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            this.NexusNumber = data.GetInt32(0);
            this.NexusHealth = data.GetInt32(4);
        }
    }
}
