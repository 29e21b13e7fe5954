/*
 * A weapon item that Use draws, clearing IsHolstered and making it the PlayerShoot's current
 * weapon; HolsterWeapon sets IsHolstered and clears the current weapon only when it is this one,
 * so holstering another leaves the drawn one in hand.
 */
using Survival.Player;
using UnityEngine;

public class Weapon : Item
{
    public enum FireMode
    {
        Single,
        Burst,
        Auto
    }

    [Header("Weapon")]
    public Ammunition.AmmoTypes AmmoType;
    public uint AmmoLoaded;
    public FireMode CurrentFireMode;

    [HideInInspector] public bool IsHolstered = true;
    // Set by the inventory: the matching ammunition it holds
    [HideInInspector] public uint TotalAmmunition;

    public void HolsterWeapon(PlayerShoot Shoot)
    {
        IsHolstered = true;

        if (Shoot.CurrentWeapon == this)
            Shoot.CurrentWeapon = null;
    }

    /// <summary>
    /// Draws the weapon.
    /// </summary>
    public override void Use(PlayerInventory Inventory, int SlotID)
    {
        IsHolstered = false;
        Inventory.GetComponent<PlayerShoot>().CurrentWeapon = this;
    }
}
