using TMPro;
using UnityEngine;

/// <summary>
/// An entry of the crafting list.
/// </summary>
public class CraftButton : MonoBehaviour
{
    public TMP_Text ItemName;
    public TMP_Text Multiplyer;
}
