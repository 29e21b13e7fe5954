/*
 * Holds a player's level and experience and hands other scripts its PhotonView and the inventory
 * and UI objects they need. Each of the three lookups runs while its private field is null and is
 * then cached; the inventory is searched on the player's own object, while InventoryUI and
 * UIManager are found anywhere in the scene, so the first one found is kept.
 */
using Survival.Management;
using UnityEngine;

namespace Survival.Player
{
    public class PlayerBase : Photon.MonoBehaviour
    {
        public int Level = 1;
        public float Experience = 0;
        public float MaxExperience = 100;

        private PlayerInventory m_Inventory;
        private InventoryUI m_InventoryUI;
        private UIManager m_UIManager;

        #region Properties
        public PhotonView View
        {
            get
            {
                return photonView;
            }
        }

        public PlayerInventory Inventory
        {
            get
            {
                if (m_Inventory == null)
                    m_Inventory = GetComponent<PlayerInventory>();

                return m_Inventory;
            }
        }

        public InventoryUI InventoryUI
        {
            get
            {
                if (m_InventoryUI == null)
                    m_InventoryUI = FindObjectOfType<InventoryUI>();

                return m_InventoryUI;
            }
        }

        public UIManager UIManager
        {
            get
            {
                if (m_UIManager == null)
                    m_UIManager = FindObjectOfType<UIManager>();

                return m_UIManager;
            }
        }
        #endregion
    }
}
