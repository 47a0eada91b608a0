/*
 * Reads an item sale for the acting entity: inventory slot from byte 0 and quantity from byte 1.
 */
using System;

namespace Stats.Messages
{
    public class ItemSellMessage : ActionMessage
    {
        //00002C043800000000011B8600

        #region Constructor

        public int ItemSlot { get; protected set; }
        public int Quantity { get; protected set; }

        public ItemSellMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            ItemSlot = data[0];
            Quantity = data[1];
        }

        #endregion
    }
}
