/*
 * A UI slot that mirrors one inventory entry. Update redraws the icon and stack count every frame
 * from the item field, which InventoryUI assigns. Dragging reparents the icon under InventoryUI,
 * and on release the local player's inventory either moves the item to the slot under the pointer
 * or drops it. Hovering fills the UIManager preview, and right-clicking asks PlayerUI for a
 * description box.
 */
using Survival.Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerClickHandler
{
	public int SlotID;
	[HideInInspector] public Item item;

	public Image icon;
	public Button RemoveButton;

	Transform TmpParent;

	public SLOTTYPE SlotType;

	[SerializeField] private TMP_Text m_ItemStackCount;
	public TMP_Text ItemStackCount
	{
		get
		{
			// Falls back to the first TMP_Text among the children when none is assigned. If there
			// is none, it stays null and callers skip the count.
			if (m_ItemStackCount == null)
			{
				m_ItemStackCount = GetComponentInChildren<TMP_Text>();
			}
			return m_ItemStackCount;
		}
	}

	public Vector3 Origin => Vector3.zero;

	PlayerBase m_LocalPlayer;
	public PlayerBase LocalPlayer
	{
		get
		{
			// Caches the first PlayerBase whose photonView belongs to this client. Returns null
			// until such a player exists in the scene.
			if (m_LocalPlayer != null)
			{
				return m_LocalPlayer;
			}
			else
			{
				foreach (PlayerBase Player in FindObjectsOfType<PlayerBase>())
				{
					if (Player.photonView.isMine)
					{
						m_LocalPlayer = Player;
						return Player;
					}
				}
				return null;
			}
		}
	}

	private void Update()
	{
		// Redrawing each frame keeps the slot in step with InventoryItems without change events. A
		// null item clears the slot and hides the count.
		if (item != null)
		{
			AddItemIcon(item);

			if (item.Stackable)
			{
				if (ItemStackCount != null)
				{
					ItemStackCount.gameObject.SetActive(true);
					ItemStackCount.text = item.StackSize.ToString();
				}
			}
			else
			{
				if (ItemStackCount != null)
					ItemStackCount.gameObject.SetActive(false);
			}
		}
		else
		{
			ClearSlot();
			if (ItemStackCount != null)
				ItemStackCount.gameObject.SetActive(false);
		}
	}

	public void AddItemIcon(Item newItem)
    {
		icon.sprite = item.icon;
		item = newItem;
		icon.enabled = true;
		RemoveButton.interactable = true;
	}
	public void ClearSlot()
    {
		item = null;
		icon.enabled = false;
		RemoveButton.interactable = false;
	}

	public void ResetTransform()
	{
		icon.transform.localPosition = Origin;
	}

	public void OnRemoveButton()
    {
		// DropItem must run while the item and slot ID are still set, before the entry is removed
		// and the slot cleared.
		LocalPlayer.Inventory.DropItem(item, SlotID);
		LocalPlayer.Inventory.InventoryItems.RemoveItemBySlotID(SlotID);
		ClearSlot();
	}

	public void UseItem()
    {
		if (item != null)
		{
            item.Use(LocalPlayer.Inventory, SlotID);
        }
    }

    #region IDragHandler Implementation
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
		// Turning off raycastTarget lets the release raycast hit the slot under the icon, not the
		// icon itself.
		icon.raycastTarget = false;
		TmpParent = icon.transform.parent;
		icon.transform.SetParent(FindObjectOfType<InventoryUI>().transform);
	}

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
		icon.transform.position = Input.mousePosition;
	}

    public void OnEndDrag(PointerEventData eventData)
    {
		icon.transform.SetParent(TmpParent);

		InventorySlot Slot = null;

		var UI = FindObjectOfType<InventoryUI>();

		// Releasing over nothing leaves the raycast gameObject null, so the call throws and the
		// catch drops the item. Slot stays null, so the method returns below.
		try
		{
			Slot = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<InventorySlot>();
		}
		catch
        {
			LocalPlayer.Inventory.DropItem(item, SlotID);
			ResetTransform();
        }

		if (!Slot)
        {
			Debug.Log("Error");
			ResetTransform();
			return;
		}

		// The release counts as a move only while the pointer is inside one of the seven slot
		// panels; anywhere else drops the item into the world.
		if ((Util.InsideRect(UI.ItemsParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.ArmourParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.HotbarParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.BackpackParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.PrimaryParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.PrimarySlingParent.GetComponent<RectTransform>())) || (Util.InsideRect(UI.SecondaryParent.GetComponent<RectTransform>())))
		{
			LocalPlayer.Inventory.MoveItem(item, SlotID, Slot.SlotID);
		}
		else
        {
			Debug.Log("Drop");
			LocalPlayer.Inventory.DropItem(item, SlotID);
		}
	}

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (item != null)
        {
			LocalPlayer.UIManager.GetSelectedSprite().color = Color.white;
			LocalPlayer.UIManager.GetSelectedSprite().sprite = item.icon;
			LocalPlayer.UIManager.GetSelectedDescription().text = item.Description;
		}
		else
        {
			LocalPlayer.UIManager.GetSelectedSprite().color = Color.clear;
			LocalPlayer.UIManager.GetSelectedSprite().sprite = null;
			LocalPlayer.UIManager.GetSelectedDescription().text = string.Empty;
		}
    }

	public void OnPointerClick(PointerEventData eventData)
	{
		// Right click shows the item's description box beside the slot
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			PlayerUI UI = LocalPlayer.GetComponent<PlayerUI>();
			UI.DisplayItemDescription(item, (Vector2)transform.position + UI.ItemDescriptionOffset, SlotID);
		}
	}
    #endregion

    public enum SLOTTYPE
    {
		INVENTORY,
		ARMOUR,
		HOTBAR,
		BACKPACK,
		SIDEARM,
		PRIMARY,
		PRIMARY_SLING
    }
}
