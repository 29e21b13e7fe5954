using UnityEngine;

namespace Survival.Player
{
    public static class Util
    {
        /// <summary>
        /// Checks to see if the pointer is inside the rectangle
        /// </summary>
        public static bool InsideRect(RectTransform Rect)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(Rect, Input.mousePosition);
        }

        #region Inventory
        public static void RemoveItemBySlotID(this Item[] Items, int SlotID)
        {
            Items[SlotID] = null;
        }

        /// <summary>
        /// Checks to see if a slot of the type takes the item
        /// </summary>
        public static bool ItemFilter(this Item[] Items, InventorySlot.SLOTTYPE SlotType, Item item)
        {
            switch (SlotType)
            {
                case InventorySlot.SLOTTYPE.ARMOUR:
                    return item.IsArmour;
                case InventorySlot.SLOTTYPE.PRIMARY:
                case InventorySlot.SLOTTYPE.PRIMARY_SLING:
                    return item.IsPrimary;
                case InventorySlot.SLOTTYPE.SIDEARM:
                    return item.IsSidearm;
                case InventorySlot.SLOTTYPE.BACKPACK:
                    return item.IsBackpack;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Gets the slot for a new item: a stack of the same item with room, a free weapon slot for a weapon,
        /// else the lowest free slot that takes it
        /// </summary>
        /// <returns>The slot's index, or -1 if there is none</returns>
        public static int GetNearestSlot(this Item[] Items, InventoryUI UI, Item item)
        {
            for (int i = 0; i < Items.Length && item.Stackable; i++)
            {
                if (Items[i] != null && Items[i].name == item.name && Items[i].StackSize < Items[i].MaxStackSize)
                    return i;
            }

            for (int i = 0; i < Items.Length && item.IsWeapon; i++)
            {
                InventorySlot.SLOTTYPE SlotType = UI.Slots[i].SlotType;
                if (Items[i] == null && SlotType != InventorySlot.SLOTTYPE.INVENTORY && SlotType != InventorySlot.SLOTTYPE.HOTBAR && Items.ItemFilter(SlotType, item))
                    return i;
            }

            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i] == null && Items.ItemFilter(UI.Slots[i].SlotType, item))
                    return i;
            }

            return -1;
        }
        #endregion
    }
}
