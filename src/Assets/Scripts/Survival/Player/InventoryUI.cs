/*
 * Gathers every InventorySlot under the panel roots into one flat Slots list in Start, then copies
 * a PlayerInventory's item array into it by index. List position acts as the slot ID. The order is
 * inventory panel children, armour, hotbar, then the single primary, primary sling, secondary and
 * backpack slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Player
{
    public class InventoryUI : MonoBehaviour
    {
        public Transform ItemsParent;
        public Transform ArmourParent;
        public Transform HotbarParent;
        public Transform PrimaryParent;
        public Transform PrimarySlingParent;
        public Transform SecondaryParent;
        public Transform BackpackParent;

        InventorySlot[] InventorySlots;
        InventorySlot[] ArmourSlots;
        public InventorySlot[] HotbarSlots;

        /// <summary>
        /// Start appends to this list rather than creating it, so it must already exist and start
        /// empty, or every index shifts.
        /// </summary>
        public List<InventorySlot> Slots;

        void Start()
        {
            InventorySlots = ItemsParent.GetComponentsInChildren<InventorySlot>();
            foreach (InventorySlot Slot in InventorySlots)
            {
                Slots.Add(Slot);
            }

            ArmourSlots = ArmourParent.GetComponentsInChildren<InventorySlot>();
            foreach (InventorySlot Slot in ArmourSlots)
            {
                Slots.Add(Slot);
            }

            HotbarSlots = HotbarParent.GetComponentsInChildren<InventorySlot>();
            foreach (InventorySlot Slot in HotbarSlots)
            {
                Slots.Add(Slot);
            }

            InventorySlot PrimarySlot = PrimaryParent.GetComponent<InventorySlot>();
            Slots.Add(PrimarySlot);

            InventorySlot PrimarySlingSlot = PrimarySlingParent.GetComponent<InventorySlot>();
            Slots.Add(PrimarySlingSlot);

            InventorySlot SecondarySlot = SecondaryParent.GetComponent<InventorySlot>();
            Slots.Add(SecondarySlot);

            InventorySlot BackpackSlot = BackpackParent.GetComponent<InventorySlot>();
            Slots.Add(BackpackSlot);
        }

        public void UpdateInventoryUI(PlayerInventory Inventory)
        {
            // The loop runs over the item array's length, so Slots needs at least that many
            // entries. With PlayerInventory's 40-element array, that means forty collected slots.
            for (int i = 0; i < Inventory.InventoryItems.Length; i++)
            {
                Slots[i].item = Inventory.InventoryItems[i];
                Slots[i].ResetTransform();
            }
        }
    }
}
