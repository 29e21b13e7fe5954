using UnityEngine;

/// <summary>
/// The recipies that players can craft.
/// </summary>
public class Recipies : MonoBehaviour
{
    public Recipie[] RecipieBook;
}
