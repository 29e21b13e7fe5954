/*
 * Crafts recipes for the owning player: Craft first checks that the inventory holds enough of
 * every component, summing stacks that share the item's name, and returns before taking anything
 * if one falls short. The taking walks slots from the lowest index, emptying a stack before moving
 * on, and a stack that reaches zero is cleared from its slot. A coroutine then advances the craft
 * time a frame at a time, reporting progress to PlayerUI, and adds Amount fresh copies of the
 * product. Setting the workbench level, and Start for the owner, call PlayerUI.OnWorkbenchUpdate.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Survival.Player
{
    public class PlayerCraft : Photon.MonoBehaviour
    {
        public enum WorkBenchLevel
        {
            None,
            Basic
        }

        [SerializeField] private WorkBenchLevel m_CurrentWorkbenchLevel;

        /// <summary>
        /// The level of the workbench at hand; the crafting list follows it
        /// </summary>
        public WorkBenchLevel CurrentWorkbenchLevel
        {
            get
            {
                return m_CurrentWorkbenchLevel;
            }
            set
            {
                m_CurrentWorkbenchLevel = value;
                GetComponent<PlayerUI>().OnWorkbenchUpdate();
            }
        }

        void Start()
        {
            // Ignore non-owners
            if (!photonView.isMine)
                return;

            GetComponent<PlayerUI>().OnWorkbenchUpdate();
        }

        /// <summary>
        /// Takes the recipie's components from the inventory and adds its product once the craft time is up
        /// </summary>
        public void Craft(Recipie recipie)
        {
            Item[] Items = GetComponent<PlayerInventory>().InventoryItems;

            foreach (Recipie.Resource Resource in recipie.Components)
            {
                if (Items.Where(i => i != null && i.name == Resource.Item.name).Sum(i => (long)i.StackSize) < Resource.Amount)
                {
                    Debug.Log("Cannot craft " + recipie.Name + ": missing " + Resource.Item.name);
                    return;
                }
            }

            foreach (Recipie.Resource Resource in recipie.Components)
            {
                uint Needed = Resource.Amount;
                for (int i = 0; i < Items.Length && Needed > 0; i++)
                {
                    if (Items[i] != null && Items[i].name == Resource.Item.name)
                    {
                        // E.g. 4 wood from two stacks of 6 takes 4 from the lower slot, leaving 2
                        // there and the other stack whole.
                        uint Taken = System.Math.Min(Needed, Items[i].StackSize);
                        Items[i].StackSize -= Taken;
                        Needed -= Taken;

                        if (Items[i].StackSize == 0)
                            Items.RemoveItemBySlotID(i);
                    }
                }
            }

            StartCoroutine(CraftItem(recipie));
        }

        IEnumerator CraftItem(Recipie recipie)
        {
            float Current = 0;
            while (Current < recipie.CraftTime)
            {
                // Clamped so the last report is exactly CraftTime, not past it.
                Current = Mathf.Clamp(Current + Time.deltaTime, 0, recipie.CraftTime);
                GetComponent<PlayerUI>().UpdateCraftTime(Current, recipie.CraftTime);
                yield return null;
            }

            for (int i = 0; i < recipie.Amount; i++)
                GetComponent<PlayerInventory>().AddItem(Instantiate(recipie.Product));
        }
    }
}
