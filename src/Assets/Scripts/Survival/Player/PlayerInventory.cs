using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Player    
{
    /// <summary>
    /// Holds the player's 40 items. An array index is the same index as InventoryUI.Slots, which
    /// decides the slot type.
    /// </summary>
    public class PlayerInventory : Photon.MonoBehaviour
    {
        private InventoryUI m_InventoryUI;
        public InventoryUI InventoryUI
        {
            get
            {
                if (m_InventoryUI == null)
                {
                    m_InventoryUI = FindObjectOfType<InventoryUI>();
                }
                return m_InventoryUI;
            }
        }

        private void Awake()
        {
            // A new inventory object is created with a given number of slots
            InventoryItems = new Item[40];

            // When the OnItemChanged delegate is invoked, the data for the inventory is changed and the GUI is updated.
            if (OnItemChanged == null)
            {
                // Subscribes only when no handler is set, so the UI update is added once.
                OnItemChanged += GetComponent<PlayerBase>().InventoryUI.UpdateInventoryUI;
            }
        }

        /// <summary>
        /// Each frame, empty stackables are removed and the stack sizes of Ammunition matching the
        /// current weapon's AmmoType are summed into TotalAmmunition. The value after the last slot
        /// is the total.
        /// </summary>
        void Update()
        {
            if (GetComponent<PlayerShoot>().CurrentWeapon != null)
            {
                uint Amount = 0;
                for (int i = 0; i < InventoryItems.Length; i++)
                {
                    if (InventoryItems[i] != null)
                    {
                        Debug.Log(InventoryItems[i].StackSize);
                        // StackSize is unsigned, so this means exactly zero.
                        if (InventoryItems[i].StackSize <= 0 && InventoryItems[i].Stackable)
                        {
                            Debug.Log("Remove item");
                            InventoryItems.RemoveItemBySlotID(i);
                        }

                        else if (InventoryItems[i].GetType() == typeof(Ammunition))
                        {
                            if ((InventoryItems[i] as Ammunition).AmmoType == GetComponent<PlayerShoot>().CurrentWeapon.AmmoType)
                            {
                                Amount += InventoryItems[i].StackSize;
                            }
                        }
                    }

                    GetComponent<PlayerShoot>().CurrentWeapon.TotalAmmunition = Amount;
                }
            }
            // Invoke the item changed delegate. This function belongs to the InventoryUI.cs class.
            if (photonView.isMine)
                OnItemChanged.Invoke(this);
        }

        public bool AddItem(Item item)
        {
			// Get the nearest slot for the item.
			//     This will check is the item is a weapon & if it is, will attempt to put it in an available 
			//		weapon's Slot else just put it in the lowest free slot and the player can set it to a Weapon's Slot
			//     If an item is stackable, the item will be pushed into a slot with an item of a similar type.

			// Get the index for the slot in the array.
			int Index = InventoryItems.GetNearestSlot(InventoryUI, item);

			// If the index is -1, then the item was not added.
			if (Index == -1)
            {
				return false;
            }
			else
            {
				// Object is not a default item.
				if (!item.IsDefaultItem)
		        {
			        // Stack the item to the slot at the index.
					// This will check if the item can be stackable then if the stack size + amount is over the max stacksize and if there
					// is already an item in that index. If there is, it will attempt to find a new slot.
					// If this fails, the it will default to putting the item in any free slot.
			        if (item.Stackable && item.StackSize < item.MaxStackSize && InventoryItems[Index] != null) 
					{
						StackItem(item, Index);
					}
			        else // Anything else put it in the free slot.
			        {
				        InventoryItems[Index] = item;
			        }
		        }

				if (item.IsWeapon)
				{
					(item as Weapon).IsHolstered = true;
				}

				return true;
			}
        }
        /// <summary>
        /// Example: the slot holds 8, 5 arrive, max 10. 13 exceeds 10, so the slot is set to 13,
        /// the overflow of 3 is subtracted to leave 10, and the incoming item keeps 3 and goes back
        /// through AddItem for another slot.
        /// </summary>
        private bool StackItem(Item item, int SlotID)
        {
			if ((InventoryItems[SlotID].StackSize + item.StackSize) > item.MaxStackSize)
			{
				InventoryItems[SlotID].StackSize += item.StackSize;

				item.StackSize = 0;

				uint Amount = (InventoryItems[SlotID].StackSize - InventoryItems[SlotID].MaxStackSize);

				InventoryItems[SlotID].StackSize -= Amount;

				item.StackSize = Amount;
				AddItem(item);
			}
			else
			{
				InventoryItems[SlotID].StackSize += item.StackSize;
				item.StackSize = 0;
			}

			return true;
		}

        /// <summary>
        /// Moves an item from one slot to the next
        /// </summary>
        /// <param name="item">The item in the first slot.</param>
        /// <param name="_prev">The first slot (the first slot in the array).</param>
        /// <param name="_next">The second slot (the second slot in the array).</param>
        public void MoveItem(Item item, int _prev, int _next)
        {
            if (!item)
            {
				Debug.Log("No item!");
                return;
            }

			// A drawn weapon is holstered before it changes slot.
			if (item.IsWeapon)
			{
				if (!(item as Weapon).IsHolstered)
				{
					(item as Weapon).HolsterWeapon(GetComponent<PlayerShoot>());
				}
			}

			Item Displaced = InventoryItems[_next];
			// Swaps only if the item is allowed in the target slot's type and any displaced item
			// is allowed in the source slot's type. Otherwise both slots stay as they were.
			if (InventoryItems.ItemFilter(InventoryUI.Slots[_next].SlotType, item) && (!Displaced || InventoryItems.ItemFilter(InventoryUI.Slots[_prev].SlotType, Displaced))) 
			{
				InventoryItems[_prev] = Displaced;
				InventoryItems[_next] = item;
			}
		}

		[SerializeField] private GameObject DropPoint;
		/// <summary>
		/// Drop the item and enables it for every player.
		/// Can only be called my the client with the item.
        /// </summary>
        /// <param name="item">The item to drop.</param>
        public void DropItem(Item item, int _ID)
        {
			if (item == null)
            {
				Debug.Log("No item to drop!");
				return;
            }
			// If the item is a weapon that is not holstered, holster it first.
			if (item.IsWeapon)
			{
				if (!(item as Weapon).IsHolstered)
				{
					(item as Weapon).HolsterWeapon(GetComponent<PlayerShoot>());
				}
			}

			// Only the owner sends the buffered RPCs, which show the world model at DropPoint for
			// every player.
			if (GetComponent<PhotonView>().isMine)
			{
				item.WorldModel.GetComponent<ItemPickup>().NetworkSetObject(true);
				item.WorldModel.GetComponent<ItemPickup>().NetworkSetPosition(DropPoint.transform.position);
			}
			
			// The slot is emptied only when a world model exists, and the model gets an upward
			// impulse of 5.
			if(item && item.WorldModel != null)
			{
				InventoryItems[_ID] = null;
				item.WorldModel.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);
			}
		}

		#region Internal
		public delegate void OnItemChangedDelegate(PlayerInventory Inventory);
        public OnItemChangedDelegate OnItemChanged;

        public Item[] InventoryItems;
		#endregion
	}
}
