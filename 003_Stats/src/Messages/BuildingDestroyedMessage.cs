/*
 * Decodes a building destruction whose payload is exactly the 4-byte killer ID; the destroyed
 * building is the active entity, and any other length throws MessageDecodeException before a field
 * is set.
 */
using Stats.Decoding;

namespace Stats.Messages
{
    public class BuildingDestroyedMessage : ActionMessage
    {
        public uint KillerID { get; protected set; }
        public uint KilledID { get { return this.ActiveEntityID; } }

        public BuildingDestroyedMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            if (data.Length != 4)
                throw new MessageDecodeException(string.Format("BuildingDestroyMessage of incorrect length, should be 4, was {0}", data.Length), null, data, null);

            this.KillerID = data.GetUInt32(0);   
        }
    }
}
