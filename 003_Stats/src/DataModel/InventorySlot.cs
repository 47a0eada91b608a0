/*
 * Works out what one inventory slot of one player holds at a cutoff time. It collects that slot's
 * sell, buy, inventory-refresh and item-use messages, sorts them by timestamp, and replays them in
 * order, so the last message decides Item and Quantity. A slot with no messages stays empty, with
 * null Item and zero Quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Stats.Messages;

namespace Stats.DataModel
{
    public class InventorySlot
    {
        public int Quantity { get; set; }

        public ItemDefinition Item { get; set; }

        public InventorySlot()
        {
            this.Quantity = 0;
            this.Item = null;
        }

        public InventorySlot(InventorySlot copy)
        {
            this.Quantity = copy.Quantity;
            this.Item = copy.Item;
        }

        public InventorySlot(int quantity, ItemDefinition item)
        {
            this.Quantity = quantity;
            this.Item = item;
        }

        public InventorySlot(UInt32 playerid, int slot, GameData game) : this(playerid, slot, game, 100000f) { }
        public InventorySlot(UInt32 playerid, int slot, GameData game, float timestamp)
        {
            LolMessageDump message_list = game.MessageDump;

            // The four queries share the same player, slot and strict before-cutoff filters and
            // differ only in message type.
            IEnumerable<ActionMessage> sell =
                from msg in message_list.OfType<ItemSellMessage>()
                where msg.ItemSlot == slot
                where msg.ActiveEntityID == playerid
                where msg.Timestamp < timestamp
                select msg;

            IEnumerable<ActionMessage> buys =
                from msg in message_list.OfType<ItemBuyMessageBase>()
                where msg.ItemSlot == slot
                where msg.ActiveEntityID == playerid
                where msg.Timestamp < timestamp
                select msg;

            // A refresh message counts only if at least one of its sets targets this slot, which
            // guarantees that the lookup during replay finds a set.
            IEnumerable<ActionMessage> refresh =
                from msg in message_list.OfType<EntityRefreshMessageBase>()
                where msg.Sets.Where(set => set.Slot == slot).Count() > 0
                where msg.ActiveEntityID == playerid
                where msg.Timestamp < timestamp
                select msg;

            IEnumerable<ActionMessage> useitem =
                from msg in message_list.OfType<ItemUseMessage>()
                where msg.ItemSlot == slot
                where msg.ActiveEntityID == playerid
                where msg.Timestamp < timestamp
                select msg;

            // OrderBy is stable, so messages with equal timestamps keep the union order: sells,
            // then buys, refreshes and uses.
            var query =
                (from x in sell.Union(buys).Union(refresh).Union(useitem)
                 orderby x.Timestamp
                 select x);

            foreach (ActionMessage msg in query)
            {
                if (msg is ItemBuyMessageBase)
                {
                    Item = game.ItemDefs[((ItemBuyMessageBase)msg).ItemNumber];
                    Quantity = ((ItemBuyMessageBase)msg).Quantity;
                }
                else if (msg is ItemSellMessage)
                {
                    // A sell reports the quantity left; when it reaches 0 the slot is cleared.
                    Quantity = ((ItemSellMessage)msg).Quantity;
                    if (Quantity == 0)
                    {
                        Item = null;
                    }
                }
                else if (msg is ItemUseMessage)
                {
                    // Example: buying 3 at t=10 and then a use reporting 2 remaining at t=20
                    // leaves Quantity 2 with the item kept.
                    Quantity = ((ItemUseMessage)msg).RemainingStacks;
                    if (Quantity == 0)
                    {
                        Item = null;
                    }
                }
                else if (msg is EntityRefreshMessageBase)
                {
                    IEnumerable<EntityRefreshMessageBase.InventoryUpdate> slots = ((EntityRefreshMessageBase)msg).Sets;
                    var set = slots.Where(slt => slt.Slot == slot).FirstOrDefault();
                    // An item code of 0 means the refresh emptied the slot, so no item lookup is
                    // made.
                    if (set.ItemCode == 0)
                    {
                        Quantity = 0;
                        Item = null;
                    }
                    else
                    {
                        Item = game.ItemDefs[set.ItemCode];
                        Quantity = set.Quantity;
                    }
                }
            }
        }
    }
}
