using Survival.Player;

/// <summary>
/// What a craft takes and what it makes.
/// </summary>
[System.Serializable]
public class Recipie
{
    public string Name;
    public Item Product;
    // How many one craft makes
    public uint Amount = 1;
    public float CraftTime = 1;
    public PlayerCraft.WorkBenchLevel WorkbenchNeeded;
    public Resource[] Components;

    [System.Serializable]
    public class Resource
    {
        public Item Item;
        public uint Amount;
    }
}
