using Survival.Player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the pickup of items.
/// </summary>
public class ItemPickup : Interactable
{
    public Item item;

    /// <summary>
    /// Each pickup works on its own copy of the item asset, so stack sizes and WorldModel never
    /// touch the shared asset. Without an item, only this component is removed, not the GameObject.
    /// </summary>
    private void Awake()
    {
        if (item != null)
        {
            item = Instantiate(item);
        }
        else
        {
            Debug.Log("Destroying instance...");
            Destroy(this);
        }
    }

    public override void Interact()
    {
        base.Interact();
        PickUp();
    }

    void PickUp()
    {
        bool Check = Player.Inventory.AddItem(item);
        if (Check)
        {
            // WorldModel links the inventory entry back to this object so DropItem can show and
            // move it again.
            item.WorldModel = gameObject;

            // This will call an RPC for everyone to disable the GameObject for the item.
            if (Player.View.isMine)
                NetworkSetObject(false);
        }
    }

    public void NetworkSetObject(bool setActive)
    {
        // AllBuffered stores the call on the server, so players who join later also see the object
        // hidden or shown.
        GetComponent<PhotonView>().RPC("SetObject", PhotonTargets.AllBuffered, gameObject.GetComponent<PhotonView>().viewID, setActive);
    }

    public void NetworkSetPosition(Vector3 Position)
    {
        GetComponent<PhotonView>().RPC("SetPosition", PhotonTargets.AllBuffered, gameObject.GetComponent<PhotonView>().viewID, Position);
    }

    /// <summary>
    /// Sets the active state of the GameObject for the item.
    /// </summary>
    /// <param name="ItemID">The view ID of the item.</param>
    /// <param name="setActive">Whether the GameObject is active.</param>
    [PunRPC] void SetObject(int ItemID, bool setActive)
    {
        PhotonView View = PhotonView.Find(ItemID);
        // Calls carrying any view ID other than this component's own view are ignored.
        if (View == null || View != photonView)
            return;
        View.transform.gameObject.SetActive(setActive);
    }

    /// <summary>
    /// Set the position of the item.
    /// </summary>
    /// <param name="ItemID">The view ID of the item.</param>
    /// <param name="Position">The position.</param>
    [PunRPC] void SetPosition(int ItemID, Vector3 Position)
    {
        PhotonView View = PhotonView.Find(ItemID);
        if (View == null || View != photonView)
            return;
        View.transform.position = Position;
    }
}
