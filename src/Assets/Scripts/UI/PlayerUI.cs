/*
 * Drives the locally owned player's HUD and menus. Start runs only when this object's photonView
 * belongs to the local client. It starts the fade-in coroutine, wires the UIManager's buttons and
 * FPS slider to the toggle methods, and subscribes the per-frame handlers to the UpdateUI
 * delegate. Update then invokes that delegate every frame for the owner. The handlers read vitals,
 * level and the current weapon from sibling components and write fill amounts and text into
 * widgets exposed by the single UIManager in the scene. The crafting list is rebuilt on workbench
 * updates, and the detail rows and craft button are rebuilt on each recipe selection.
 */
using System.Collections;
using System.Collections.Generic;
using Survival.Management;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Player
{
    public class PlayerUI : MonoBehaviour
    {
        /******************************************************************
         * Events
        *******************************************************************/
        // Called at UI updates
        public UpdateUIDelegate UpdateUI;

        /// <summary>
        /// Parameterless, so handlers needing arguments are subscribed through a lambda, as the
        /// weapon magazine handler is in Start.
        /// </summary>
        public delegate void UpdateUIDelegate();

        /******************************************************************
         * Fields
        *******************************************************************/
        static readonly float IntroFadeRate = 2f;

        /// <summary>
        /// Sibling component references are cached lazily by the matching properties below rather
        /// than in Awake or Start.
        /// </summary>
        private PlayerVitals m_PlayerVitals;
        private PlayerBase m_PlayerBase;
        private PlayerState m_PlayerState;
        private PlayerCraft m_PlayerCraft;
        /// <summary>
        /// Mirrors whether the crafting menu is shown. Only ToggleCraftMenu flips it, and it is
        /// never read back from the GameObject, so activating CraftingMenu elsewhere leaves it out
        /// of step.
        /// </summary>
        private bool isCraftingUI = false;

        private Recipies m_Recipies;
        Color ScreenOverlayColor;

        public readonly Vector2 ItemDescriptionOffset = new Vector2(-150f, 0f);
        /// <summary>
        /// The description box currently spawned by DisplayItemDescription, which
        /// RemoveItemDescription destroys.
        /// </summary>
        GameObject ItemDescription;

        private PlayerCraft.WorkBenchLevel m_CurrentWorkbenchLevel;

        #region Properties
        /// <summary>
        /// Not cached: every access runs FindObjectOfType, which searches the scene. This includes
        /// each widget lookup in the per-frame handlers. If no UIManager exists it returns null,
        /// and the caller's member access throws NullReferenceException.
        /// </summary>
        private UIManager Manager
        {
            get
            {
                return FindObjectOfType<UIManager>();
            }
        }

        private PlayerVitals PlayerVitals
        {
            get
            {
                // Unity's overloaded null check is also true for a destroyed component, so a
                // destroyed reference is fetched again. If the component is missing, GetComponent
                // keeps returning null and the lookup repeats on every access.
                if (m_PlayerVitals == null)
                    m_PlayerVitals = GetComponent<PlayerVitals>();

                return m_PlayerVitals;
            }
        }

        private PlayerBase PlayerBase
        {
            get
            {
                if (m_PlayerBase == null)
                    m_PlayerBase = GetComponent<PlayerBase>();

                return m_PlayerBase;
            }
        }

        private PlayerState PlayerState
        {
            get
            {
                if (m_PlayerState == null)
                    m_PlayerState = GetComponent<PlayerState>();

                return m_PlayerState;
            }
        }

        private PlayerCraft PlayerCraft
        {
            get
            {
                if (m_PlayerCraft == null)
                    m_PlayerCraft = GetComponent<PlayerCraft>();

                return m_PlayerCraft;
            }
        }

        private Recipies Recipies
        {
            get
            {
                // Found by scene search once, then reused. It is searched again only while the
                // result is null.
                if (m_Recipies == null)
                    m_Recipies = FindObjectOfType<Recipies>();

                return m_Recipies;
            }
        }
        #endregion

        #region Unity Calls
        // Start is called before the first frame update
        void Start()
        {
            // Ignore non-owners
            if (!PlayerBase.photonView.isMine)
                return;

            // Play starting screen fade
            StartCoroutine(ScreenFadeIn());

            // Assign Toggle Button
            Manager.GetCraftToggleButton().onClick.AddListener(() => ToggleCraftMenu());

            // Assign Settings Buttons
            Manager.GetVideoSettingsButton().onClick.AddListener(() => ToggleVideoSettings());
            Manager.GetAudioSettingsButton().onClick.AddListener(() => ToggleAudioSettings());
            Manager.GetControlsButton().onClick.AddListener(() => ToggleControlsSettings());
            // The slider's new value passed to the listener is ignored; the handler reads the
            // slider's value directly instead.
            Manager.GetMaximumFPSSlider().onValueChanged.AddListener((value) => OnMaxFPSSliderValueChanged());

            // Subscribe to the Update UI event
            UpdateUI += CheckForInput;
            // Subscription order is call order. CheckForInput runs before CheckForUI, so a menu
            // toggled by a key this frame already has its cursor state corrected in the same
            // frame.
            UpdateUI += CheckForUI;
            UpdateUI += UpdateHealthBar;
            UpdateUI += UpdateHungerBar;
            UpdateUI += UpdatePlayerLevel;
            // PlayerShoot is fetched inside the lambda on every call, so a weapon swap is shown
            // the next frame. If this object has no PlayerShoot, the call throws
            // NullReferenceException.
            UpdateUI += () => UpdateWeaponMagazine(GetComponent<PlayerShoot>().CurrentWeapon);
        }

        /// <summary>
        /// For non-owners Start returned before subscribing anything, so UpdateUI is null for them.
        /// The ownership check here also keeps them from running any UI work.
        /// </summary>
        void Update()
        {
            // Ignore non-owners
            if (!PlayerBase.photonView.isMine)
                return;

            // Call Update UI event
            if (UpdateUI != null)
                UpdateUI();
        }
        #endregion

        #region UI Management
        /// <summary>
        /// Checks to see if UI windows are active
        /// </summary>
        public void CheckForUI()
        {
            // The cursor is shown while any of the five menus checked by IsUI is active in the
            // hierarchy. The crafting menu and the item description are not part of this check.
            if (Manager.IsUI())
                PlayerState.SetCursor(true);
            else
                PlayerState.SetCursor(false);
        }

        /// <summary>
        /// Check for UI player input
        /// </summary>
        public void CheckForInput()
        {
            // Call Cancel (ESCAPE KEY)
            if (InputSystem.CancelKeyPressed())
            {
                // Close any open menu
                if (Manager.GetPauseMenu().activeSelf || Manager.GetVideoSettingsMenu().activeInHierarchy ||
                    Manager.GetAudioSettingsMenu().activeInHierarchy || Manager.GetControlsMenu().activeInHierarchy)
                    CloseAllUI();

                // Display ESC Menu
                else
                    ToggleMenu(Manager.GetPauseMenu());
            }

            // Call inventory (I key)
            if (InputSystem.InventoryKeyPressed())
                ToggleMenu(Manager.GetInventoryMenu());

        }

        /// <summary>
        /// Closes all UI windows
        /// </summary>
        public void CloseAllUI()
        {
            // Each call also hides the cursor, so after all five menus are forced off the cursor
            // ends up hidden.
            ToggleMenu(Manager.GetPauseMenu(), false);
            ToggleMenu(Manager.GetInventoryMenu(), false);
            ToggleMenu(Manager.GetVideoSettingsMenu(), false);
            ToggleMenu(Manager.GetAudioSettingsMenu(), false);
            ToggleMenu(Manager.GetControlsMenu(), false);
        }

        /// <summary>
        /// Toggles the passed game object UI
        /// </summary>
        /// <param name="menu">GameObject of the UI to toggle</param>
        public void ToggleMenu(GameObject menu)
        {
            // The cursor follows the menu's new state, not the overall UI state. For example,
            // closing the inventory while the pause menu is open hides the cursor until CheckForUI
            // runs later in the same Update and shows it again.
            menu.SetActive(!menu.activeSelf);
            PlayerState.SetCursor(menu.activeSelf);
        }

        /// <summary>
        /// Sets an explicit state instead of flipping, so calling it on an already closed menu is
        /// harmless.
        /// </summary>
        public void ToggleMenu(GameObject menu, bool value)
        {
            menu.SetActive(value);
            PlayerState.SetCursor(value);
        }

        /// <summary>
        /// Gets the state of the passed menu
        /// </summary>
        /// <param name="menu"></param>
        /// <returns>True if menu is active</returns>
        public bool GetMenu(GameObject menu)
        {
            // activeSelf ignores parents, unlike the activeInHierarchy checks used by IsUI.
            return menu.activeSelf;
        }

        /// <summary>
        /// Creates screen effect when the player is first loaded
        /// </summary>
        /// <returns></returns>
        IEnumerator ScreenFadeIn()
        {
            // Polls every frame until the overlay reference exists, so the fade cannot start
            // before the UIManager is set up.
            yield return new WaitUntil(() => Manager.GetScreenOverlay() != null);

            Manager.GetScreenOverlay().gameObject.SetActive(true);
            // Elapsed seconds. Mathf.Lerp clamps its third argument to 0..1, so alpha goes from 1
            // to 0 over the first second only. For example, alpha is 0.5 at 0.5 s and 0 at 1.3 s.
            float mTime = 0;

            // The loop lasts IntroFadeRate seconds (2), so the overlay stays fully transparent for
            // the second half before it is disabled.
            while (mTime < IntroFadeRate)
            {
                Manager.GetScreenOverlay().color = new Color(0, 0, 0, Mathf.Lerp(1, 0, mTime));

                mTime += Time.deltaTime;
                // Resumes after the frame has rendered, so each new alpha is applied once per
                // frame.
                yield return new WaitForEndOfFrame();
            }

            Manager.GetScreenOverlay().gameObject.SetActive(false);
        }
        #endregion

        #region Settings
        /// <summary>
        /// Each settings toggle first forces the pause menu closed, then flips the chosen submenu.
        /// The second call leaves the cursor matching the submenu's new state.
        /// </summary>
        public void ToggleVideoSettings()
        {
            ToggleMenu(Manager.GetPauseMenu(), false);
            ToggleMenu(Manager.GetVideoSettingsMenu());
        }

        public void ToggleAudioSettings()
        {
            ToggleMenu(Manager.GetPauseMenu(), false);
            ToggleMenu(Manager.GetAudioSettingsMenu());
        }

        public void ToggleControlsSettings()
        {
            ToggleMenu(Manager.GetPauseMenu(), false);
            ToggleMenu(Manager.GetControlsMenu());
        }

        public void LeaveGame()
        {
            Debug.Log("[Photon] Attempting to leave the server");
            // The player's networked objects are destroyed while the client is still in the room.
            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
            PhotonNetwork.LeaveRoom(true);
            PhotonNetwork.LeaveRoom(false);
        }

        public void OnMaxFPSSliderValueChanged()
        {
            // The slider value is truncated toward zero, so 59.7 becomes 59.
            Application.targetFrameRate = (int)Manager.GetMaximumFPSSlider().value;
            // Writes the applied rate into the entry at index 2 of PlayerConfiguration's
            // Configuration array.
            GetComponent<PlayerConfiguration>().Configuration[2].value = Application.targetFrameRate;
        }
        #endregion

        #region Vitals
        public void UpdateHealthBar()
        {
            // Fill is current over max: 75 of 100 gives 0.75. The tracer bar extends that by
            // healthTracer/100, so a tracer of 10 draws it to 0.85. Image clamps fillAmount to
            // 0..1.
            Manager.GetHealthBar().fillAmount = PlayerVitals.currentHealth / PlayerVitals.MaxHealth;
            Manager.GetHealthBarTracer().fillAmount = Manager.GetHealthBar().fillAmount + PlayerVitals.healthTracer / 100f;
        }

        public void UpdateHungerBar()
        {
            // Same current-over-max fraction as the health bar, with no tracer.
            Manager.GetHungerBar().fillAmount = PlayerVitals.currentHunger / PlayerVitals.MaxHunger;
        }
        #endregion

        #region Inventory
        public void UpdatePlayerLevel()
        {
            Manager.GetPlayerLevelText().text = "Level " + PlayerBase.Level;
            // Experience progress toward the next level as a 0..1 fraction.
            Manager.GetPlayerLevelSlider().fillAmount = PlayerBase.Experience / PlayerBase.MaxExperience;
        }

        public void UpdateWeaponMagazine(Item Weapon)
        {
            // An empty slot or a non-weapon item clears both texts, so stale ammo readouts are not
            // left on screen.
            if (Weapon == null || !Weapon.IsWeapon)
            {
                Manager.GetAmmunitionText().text = string.Empty;
                Manager.GetWeaponStateText().text = string.Empty;
                return;
            }

            // Shows the loaded ammunition count and the current fire mode.
            Manager.GetAmmunitionText().text = (Weapon as Weapon).AmmoLoaded.ToString();
            Manager.GetWeaponStateText().text = (Weapon as Weapon).CurrentFireMode.ToString();
        }

        public void DisplayItemDescription(Item item, Vector2 point, int SlotID)
        {
            // A null item opens nothing, and any existing box is left as it is.
            if (item == null)
                return;

            // The box is spawned at the given point, parented to the UIManager's transform.
            ItemDescription = Instantiate(Manager.GetItemDescriptionBox(), point, Quaternion.identity, Manager.transform);

            // Fills the name and description by matching direct child names. Children with other
            // names are skipped.
            for (int i = 0; i < ItemDescription.transform.childCount; ++i)
            {
                if (ItemDescription.transform.GetChild(i).name == "ItemName")
                    ItemDescription.transform.GetChild(i).GetComponent<TMP_Text>().text = item.name;

                if (ItemDescription.transform.GetChild(i).name == "Description")
                    ItemDescription.transform.GetChild(i).GetComponent<TMP_Text>().text = item.Description;
            }

            // The prefab must have direct children named UseItem, DropItem and Exit, each with a
            // Button. If one is missing, the GetComponent call on the null result throws.
            Transform useItemObject = ItemDescription.transform.Find("UseItem");
            Button useItemButton = useItemObject.GetComponent<Button>();

            // Each button listener captures this item and SlotID, then closes the box after
            // acting.
            useItemButton.onClick.AddListener(() =>
            {
                item.Use(GetComponent<PlayerBase>().Inventory, SlotID);
                RemoveItemDescription();
            });

            Transform DropObject = ItemDescription.transform.Find("DropItem");
            Button DropButton = DropObject.GetComponent<Button>();

            DropButton.onClick.AddListener(() =>
            {
                GetComponent<PlayerBase>().Inventory.DropItem(item, SlotID);
                RemoveItemDescription();
            });

            Transform ExitObject = ItemDescription.transform.Find("Exit");
            Button ExitButton = ExitObject.GetComponent<Button>();

            ExitButton.onClick.AddListener(() =>
            {
                RemoveItemDescription();
            });
        }

        public void RemoveItemDescription()
        {
            // Destroy takes effect at the end of the frame. The field is not cleared, but Unity's
            // null check reports true once the object is gone.
            if (ItemDescription != null)
                Destroy(ItemDescription);
        }

        public PlayerCraft.WorkBenchLevel CurrentWorkbenchLevel
        {
            get
            {
                // Reads PlayerCraft through GetComponent on every access instead of the cached
                // property.
                return GetComponent<PlayerCraft>().CurrentWorkbenchLevel;
            }
        }
        #endregion

        #region Crafting 

        #region Events

        public void OnWorkbenchUpdate()
        {
            // Cleanup old nodes
            for (int i = 0; i < Manager.GetCraftingListParent().transform.childCount; ++i)
            {
                // Destroy is deferred until the end of the frame, so childCount does not change
                // during this loop and every old entry is removed.
                Destroy(Manager.GetCraftingListParent().transform.GetChild(i).gameObject);
            }

            // Add retrieved recipies in the recipie book
            foreach (Recipie recipie in Recipies.RecipieBook)
            {
                // Lists only recipes whose required workbench level is at or below the current
                // one, compared by the underlying enum value.
                if (recipie.WorkbenchNeeded <= CurrentWorkbenchLevel)
                {
                    GameObject craftingItem = Instantiate(Manager.GetCraftingItemPrefab(), Manager.GetCraftingListParent().transform);
                    craftingItem.GetComponent<CraftButton>().ItemName.text = recipie.Name;
                    craftingItem.GetComponent<CraftButton>().Multiplyer.text = "x" + recipie.Amount;

                    // Each iteration of foreach gets its own recipie variable in C#, so each
                    // button selects its own recipe.
                    craftingItem.GetComponent<Button>().onClick.AddListener(() =>
                    { SelectCraftable(recipie); });
                }
            }
        }
        #endregion

        #region Menu Mechanics

        /// <summary>
        /// Rebuilds the two columns in parallel. Row i of the resource column and row i of the
        /// amount column describe the same component.
        /// </summary>
        void SelectCraftable(Recipie recipie)
        {
            // Cleanup old nodes
            for (int i = 0; i < Manager.GetCraftingResourceContent().transform.childCount; ++i)
                Destroy(Manager.GetCraftingResourceContent().transform.GetChild(i).gameObject);

            for (int i = 0; i < Manager.GetCraftingAmountContent().transform.childCount; ++i)
                Destroy(Manager.GetCraftingAmountContent().transform.GetChild(i).gameObject);

            // List each component needed under the selected item
            for (int i = 0; i < recipie.Components.Length; ++i)
            {
                GameObject resource = Instantiate(Manager.GetCraftingDetailsPrefab(), Manager.GetCraftingResourceContent().transform);
                GameObject amount = Instantiate(Manager.GetCraftingDetailsPrefab(), Manager.GetCraftingAmountContent().transform);

                resource.GetComponentInChildren<TMP_Text>().text = recipie.Components[i].Item.name;
                amount.GetComponentInChildren<TMP_Text>().text = recipie.Components[i].Amount.ToString();
            }

            // Let player craft - pass recipie to Player Crafting
            Manager.GetCraftItemButton().onClick.RemoveAllListeners();
            // The RemoveAllListeners call just above is what limits the craft button to the latest
            // selected recipe. Without it, one click would craft every recipe selected so far.
            Manager.GetCraftItemButton().onClick.AddListener(() => 
            {
                PlayerCraft.Craft(recipie);
            });
        }

        void ToggleCraftMenu()
        {
            // Shows crafting and the item description section mutually exclusively. For example,
            // when the flag is false, crafting is turned on, the description is turned off, and
            // the flag becomes true.
            Manager.GetCraftingMenu().SetActive(!isCraftingUI);
            Manager.GetItemDescriptionSection().SetActive(isCraftingUI);
            isCraftingUI = !isCraftingUI;
        }

        public void UpdateCraftTime(float current, float duration)
        {
            // Progress fraction: 1.5 s into a 3 s craft gives 0.5.
            Manager.GetCraftingTimeBar().fillAmount = current / duration;
        }
        #endregion

        #endregion
    }
}
