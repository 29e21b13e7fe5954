/// <summary>
/// An item that also records its ammunition type, pistol or rifle.
/// </summary>
public class Ammunition : Item
{
    public enum AmmoTypes
    {
        Pistol,
        Rifle
    }

    public AmmoTypes AmmoType;
}
