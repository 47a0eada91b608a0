/*
 * Three layouts of an item purchase, each producing slot, item number and quantity for the buying
 * entity. Each class reads its own fixed offsets and rejects a payload of the wrong length with a
 * FormatException.
 */
using System;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public abstract class ItemBuyMessageBase : ActionMessage
    {
        public Int32 ItemSlot { get; protected set; }
        public Int32 ItemNumber { get; protected set; }
        public Int32 Quantity { get; protected set; }

        public UInt32 BuyerID { get { return ActiveEntityID; } }

        /// <summary>
        /// The base constructor ignores data; each subclass sets ByteData and the fields itself.
        /// </summary>
        public ItemBuyMessageBase(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID) { }
    }

    public class ItemBuyMessagePre135 : ItemBuyMessageBase
    {
        public ItemBuyMessagePre135(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID, data)
        {
            ByteData = data;
            // Slot is byte 0, the 16-bit item number starts at 1, and quantity is byte 5.
            ItemSlot = data[0];
            ItemNumber = data.GetInt16(1);
            Quantity = data[5];

            // The length check runs after the reads, so a payload shorter than 6 bytes fails at
            // the reads with an index error rather than a FormatException.
            if (data.Length != 7)
                throw new FormatException("Incorrect length for ItemBuy Message");

        }
    }

    public class ItemBuyMessage135 : ItemBuyMessageBase
    {
        public ItemBuyMessage135(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID, data)
        {
            ByteData = data;
            // Item number at offset 0, slot at 4, quantity at 5; this layout requires exactly 8
            // bytes.
            ItemSlot = data[4];
            ItemNumber = data.GetInt16(0);
            Quantity = data[5];

            if (data.Length != 8)
                throw new FormatException("Incorrect length for ItemBuy Message");
        }
    }

    public class ItemBuyMessage138 : ItemBuyMessageBase
    {
        public ItemBuyMessage138(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID, data)
        {
            ByteData = data;
            // Same offsets as ItemBuyMessage135, but here the payload must be exactly 7 bytes.
            ItemSlot = data[4];
            ItemNumber = data.GetInt16(0);
            Quantity = data[5];

            if (data.Length != 7)
                throw new FormatException("Incorrect length for ItemBuy Message");
        }
    }
}
