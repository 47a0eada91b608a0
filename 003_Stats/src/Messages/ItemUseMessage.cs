/*
 * Reads an item use for the acting entity from three single bytes: slot, remaining stacks and an
 * unknown value.
 */
using System;

namespace Stats.Messages
{
    public class ItemUseMessage : ActionMessage
    {
        //0000F4002C040000000003

        #region IUM Constructor

        public int ItemSlot { get; protected set; }
        public int RemainingStacks { get; protected set; }
        public int UnknownInt { get; protected set; }

        /// <summary>
        /// ByteData is not set, so ByteString returns an empty string.
        /// </summary>
        public ItemUseMessage(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ItemSlot = data[0];
            RemainingStacks = data[1];
            UnknownInt = data[2];
        }

        #endregion
    }
}
