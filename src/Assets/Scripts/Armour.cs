/// <summary>
/// An item type that adds nothing to Item.
/// </summary>
public class Armour : Item
{
}
