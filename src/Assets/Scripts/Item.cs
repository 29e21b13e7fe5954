/*
 * A ScriptableObject that describes an inventory item: its type, icon, description and stack
 * counts, with Use as the hook subclasses override. The Is flags compare the exact runtime type,
 * so a class derived from Weapon or Consumable reports false.
 */
using Survival.Player;
using UnityEngine;
using UnityEngine.UI;

public class Item : ScriptableObject
{
    public enum ItemTypes
    {
        Ammunition,
        Armour,
        Buildable,
        Consumable,
        Resource,
        Weapon
    }

    public ItemTypes ItemType;

    [HideInInspector] public GameObject WorldModel;

    #region Item Types
    public bool IsConsumable {
        get
        {
            return GetType() == typeof(Consumable);
        }
    }

    public bool IsArmour
    {
        get
        {
            return GetType() == typeof(Armour);
        }
    }

    public bool IsWeapon
    {
        get
        {
            return GetType() == typeof(Weapon);
        }
    }

    public bool IsPrimary
    {
        get
        {
            return IsWeapon && GetType() == typeof(Weapon);
        }
    }

    public bool IsSidearm
    {
        get
        {
            return IsWeapon && GetType() == typeof(Weapon);
        }
    }

    public bool IsBackpack
    {
        get
        {
            return false;
        }
    }
    #endregion

    #region Basic Properties
    [Space]
    [Header("Stacking")]
    public bool Stackable;

    public uint StackSize;
    public uint MaxStackSize;
    private void Awake()
    {
        // When the instance wakes, unstackable items get exactly one in the stack, whatever the
        // inspector set.
        if (!Stackable)
        {
            StackSize = 1;
            MaxStackSize = 1;
        }
    }

    /// <summary>
    /// new hides UnityEngine.Object.name, so this display name is separate from the asset's object
    /// name.
    /// </summary>
    new public string name = "New Item";
    public string Description = "";
    public Sprite icon = null;
    public bool IsDefaultItem = false;
    #endregion

    public virtual void Use(PlayerInventory Inventory, int SlotID)
    {
    }
}
