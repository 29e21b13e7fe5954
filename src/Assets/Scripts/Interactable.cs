/*
 * Base class for objects a player can trigger. OnInteract records the player and sets a flag, and
 * the next Update on the owning client clears the flag and calls the overridable Interact.
 */
using Survival.Player;
using UnityEngine;

[System.Serializable]
public class Interactable : Photon.MonoBehaviour
{
    [HideInInspector] protected PlayerBase Player;
    public bool HasInteracted = false;

    public virtual void Interact() { return; }

    #region Interactable Functions
    public void OnInteract(PlayerBase player)
    {
        Player = player;
        HasInteracted = true;
    }

    void Update()
    {
        if (Player != null)
        {
            if (!Player.View.isMine)
                return;
        }

        if (HasInteracted)
        {
            HasInteracted = false;

            float Distance = Vector3.Distance(Player.transform.position, transform.position);

            // Distance is in world units, so a request from 1.5 units away is dropped, not
            // retried.
            if (Distance <= 1)
            {
                Interact();
            }
        }
    }
    #endregion
}
