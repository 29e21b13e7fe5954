using Survival.Player;
using UnityEngine;

public class Consumable : Item
{
    [Header("Consumable")]
    public float HungerAmount;

    /// <summary>
    /// Eats one: raises the player's hunger and takes one from the stack, the item leaving at none.
    /// </summary>
    public override void Use(PlayerInventory Inventory, int SlotID)
    {
        PlayerVitals Vitals = Inventory.GetComponent<PlayerVitals>();
        Vitals.currentHunger = Mathf.Clamp(Vitals.currentHunger + HungerAmount, 0, Vitals.MaxHunger);

        StackSize--;
        if (StackSize == 0)
            Inventory.InventoryItems.RemoveItemBySlotID(SlotID);
    }
}
