/*
 * Decodes a champion death in which the dead champion is the active entity. The killer ID, two
 * single bytes and a float follow at offsets 0, 4, 5 and 6, so the payload needs ten bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;

namespace Stats.Messages
{
    public class ChampionDeathMessage : ActionMessage
    {
        public uint Killed { get { return ActiveEntityID; } }
        public uint Killer { get; protected set; }
        public float F1 { get; protected set; }
        public int B1 { get; protected set; }
        public int B2 { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // A self kill, where both IDs are equal, yields a single ID.
                return (new List<uint>() { Killed, Killer }).Distinct();
            }
        }
            
        public ChampionDeathMessage(float ts, uint activeEntID, byte[] data) : base(ts, activeEntID)
        {
            Killer = data.GetUInt32(0);
            F1 = data.GetFloat(6);
            B1 = data[4];
            B2 = data[5];
        }
    }
}
