/*
 * Holds the inspector-assigned HUD and menu widgets and hands them out through getter methods, so
 * player components read one shared set of UI objects instead of keeping their own. Awake keeps
 * the object alive across scene loads, and Start caches the Canvas on the same object. IsUI
 * reports whether any of the five blocking menus is open, and ChangeState is a plain activate or
 * deactivate helper.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Management
{
    public class UIManager : MonoBehaviour
    {
        /******************************************************************
         * Fields
        *******************************************************************/

        public readonly static Color Clear = new Color(0, 0, 0, 0);

        /******************************************************************
         * Canvas
        *******************************************************************/
        Canvas CanvasUI;

        /******************************************************************
         * Weapon
        *******************************************************************/
        [Header("Weapon UI")]
        [SerializeField] GameObject AmmunitionTextHolder;
        /// <summary>
        /// Ammunition count text, cleared when no weapon is held.
        /// </summary>
        [SerializeField] TMP_Text AmmunitionText;
        /// <summary>
        /// Fire mode text, set and cleared together with the ammunition text.
        /// </summary>
        [SerializeField] TMP_Text WeaponStateText;

        /******************************************************************
         * Inventory
        *******************************************************************/
        [Space]
        [Header("Inventory")]
        [SerializeField] GameObject ItemDescriptionBox;
        /// <summary>
        /// Uses the legacy UI Text component, unlike the TextMeshPro texts elsewhere.
        /// </summary>
        [SerializeField] Text PlayerLevelText;
        /// <summary>
        /// An Image used as a fill bar: its fillAmount carries experience progress.
        /// </summary>
        [SerializeField] Image PlayerLevelSlider;

        /******************************************************************
         * Item Description
        *******************************************************************/
        [SerializeField] GameObject ItemDescriptionSection;
        [Space]
        [SerializeField] TMP_Text SelectedDescription;
        /// <summary>
        /// Image for the selected item's sprite, exposed through GetSelectedSprite.
        /// </summary>
        [SerializeField] Image SelectedSprite;


        /******************************************************************
         * Crafting
        *******************************************************************/
        [Header("Crafting Menu")]
        [SerializeField] GameObject CraftingMenu;
        /// <summary>
        /// Container whose children are destroyed and recreated when the workbench changes.
        /// </summary>
        [SerializeField] GameObject CraftingListParent;
        [SerializeField] GameObject CraftingResourceContent;
        /// <summary>
        /// Amount column, kept row-aligned with CraftingResourceContent.
        /// </summary>
        [SerializeField] GameObject CraftingAmountContent;
        /// <summary>
        /// Instantiated twice per recipe component, once into each column. It needs a TMP_Text in
        /// its children.
        /// </summary>
        [SerializeField] GameObject CraftingDetailsPrefab;
        /// <summary>
        /// Must carry CraftButton and Button components, because each recipe entry reads both.
        /// </summary>
        [SerializeField] GameObject CraftingItemPrefab;
        /// <summary>
        /// Filled with the crafting progress fraction.
        /// </summary>
        [SerializeField] Image CraftingTimeBar;
        [Space]
        [SerializeField] Button CraftToggleButton;
        /// <summary>
        /// Its listeners are replaced on every recipe selection.
        /// </summary>
        [SerializeField] Button CraftItemButton;

        /******************************************************************
         * ToolTips
        *******************************************************************/
        [Header("Tool Tips")]
        [SerializeField] GameObject ToolTipsParent;
        [SerializeField] Image ToolTipsSprite;
        [SerializeField] TMP_Text ToolTipsContent;

        /******************************************************************
         * Settings
        *******************************************************************/
        [Header("Settings Menu")]
        [SerializeField] Button VideoSettingsButton;
        [SerializeField] Button AudioSettingsButton;
        [SerializeField] Button ControlsButton;

        [SerializeField] GameObject ControlsMenu;
        [SerializeField] GameObject VideoSettingMenu;
        [SerializeField] GameObject AudioSettingMenu;
        /// <summary>
        /// Its value, truncated to an integer, becomes Application.targetFrameRate.
        /// </summary>
        [SerializeField] Slider MaximumFPSSlider;

        /******************************************************************
         * Vitals
        *******************************************************************/
        [Header("Vitals")]
        [SerializeField] Image HealthBar;
        /// <summary>
        /// Drawn as health fill plus the tracer fraction, so it shows the part of the health just
        /// lost.
        /// </summary>
        [SerializeField] Image HealthBarTracer;
        [SerializeField] Image HungerBar;

        /******************************************************************
         * Pause Menu
        *******************************************************************/
        [Header("Other")]
        [SerializeField] GameObject PauseMenu;
        /// <summary>
        /// Faded from opaque to clear when the player loads, then disabled.
        /// </summary>
        [SerializeField] Image ScreenOverlay;

        /// <summary>
        /// One of the five menus counted by IsUI.
        /// </summary>
        [SerializeField] GameObject InventoryMenu;

        private void Awake()
        {
            // Applied to the whole GameObject, which Unity only preserves across loads if it is a
            // root object.
            DontDestroyOnLoad(this);
        }

        // Start is called before the first frame update
        void Start()
        {
            // GetCanvas returns null until this has run.
            CanvasUI = GetComponent<Canvas>();
        }

        #region Getters Setters

        #region Weapon
        /// <summary>
        /// Getters return the serialized references unchanged. A field not assigned in the
        /// inspector comes back null.
        /// </summary>
        public GameObject GetAmmunitionTextHolder()
        {
            return AmmunitionTextHolder;
        }

        public TMP_Text GetAmmunitionText()
        {
            return AmmunitionText;
        }

        public TMP_Text GetWeaponStateText()
        {
            return WeaponStateText;
        }
        #endregion
        #region Inventory
        /// <summary>
        /// A prefab that is instantiated for each description box, not a live scene object.
        /// </summary>
        public GameObject GetItemDescriptionBox()
        {
            return ItemDescriptionBox;
        }

        public Text GetPlayerLevelText()
        {
            return PlayerLevelText;
        }

        public Image GetPlayerLevelSlider()
        {
            return PlayerLevelSlider;
        }
        #endregion
        #region Item Descriptions
        public GameObject GetItemDescriptionSection()
        {
            return ItemDescriptionSection;
        }
        #endregion
        #region Crafting
        public GameObject GetCraftingMenu()
        {
            return CraftingMenu;
        }

        public GameObject GetCraftingListParent()
        {
            return CraftingListParent;
        }

        /// <summary>
        /// Resource name column of the selected recipe's detail view.
        /// </summary>
        public GameObject GetCraftingResourceContent()
        {
            return CraftingResourceContent;
        }

        public GameObject GetCraftingAmountContent()
        {
            return CraftingAmountContent;
        }

        public GameObject GetCraftingDetailsPrefab()
        {
            return CraftingDetailsPrefab;
        }

        public GameObject GetCraftingItemPrefab()
        {
            return CraftingItemPrefab;
        }

        public Image GetCraftingTimeBar()
        {
            return CraftingTimeBar;
        }

        public Button GetCraftToggleButton()
        {
            return CraftToggleButton;
        }

        /// <summary>
        /// Listeners on this button are replaced by the recipe selection code.
        /// </summary>
        public Button GetCraftItemButton()
        {
            return CraftItemButton;
        }

        #endregion
        #region Item
        public TMP_Text GetSelectedDescription()
        {
            return SelectedDescription;
        }

        public Image GetSelectedSprite()
        {
            return SelectedSprite;
        }
        #endregion
        #region ToolTips
        public GameObject GetToolTipsParent()
        {
            return ToolTipsParent;
        }

        public Image GetToolTipsSprite()
        {
            return ToolTipsSprite;
        }

        public TMP_Text GetToolTipsContent()
        {
            return ToolTipsContent;
        }
        #endregion
        #region Canvas
        public Canvas GetCanvas()
        {
            return CanvasUI;
        }
        #endregion
        #region Settings Menu
        public Button GetVideoSettingsButton()
        {
            return VideoSettingsButton;
        }

        public Button GetAudioSettingsButton()
        {
            return AudioSettingsButton;
        }

        public Button GetControlsButton()
        {
            return ControlsButton;
        }

        public GameObject GetPauseMenu()
        {
            return PauseMenu;
        }

        /// <summary>
        /// May be polled before it is ready, so callers wait for a non-null result.
        /// </summary>
        public Image GetScreenOverlay()
        {
            return ScreenOverlay;
        }

        public GameObject GetInventoryMenu()
        {
            return InventoryMenu;
        }

        public GameObject GetControlsMenu()
        {
            return ControlsMenu;
        }

        public GameObject GetVideoSettingsMenu()
        {
            return VideoSettingMenu;
        }

        public GameObject GetAudioSettingsMenu()
        {
            return AudioSettingMenu;
        }

        /// <summary>
        /// Its value changes drive the frame-rate handler.
        /// </summary>
        public Slider GetMaximumFPSSlider()
        {
            return MaximumFPSSlider;
        }
        #endregion
        #region Vitals
        public Image GetHealthBar()
        {
            return HealthBar;
        }

        public Image GetHealthBarTracer()
        {
            return HealthBarTracer;
        }

        public Image GetHungerBar()
        {
            return HungerBar;
        }
        #endregion

        #endregion

        #region Checkers
        /// <summary>
        /// Checks to see if any of the UI is active
        /// </summary>
        /// <returns></returns>
        public bool IsUI()
        {
            // Uses activeInHierarchy, so a menu under an inactive parent counts as closed. The
            // checks short-circuit left to right, and each menu must be assigned, or reaching it
            // throws.
            return
                GetPauseMenu().activeInHierarchy ||
                GetInventoryMenu().activeInHierarchy ||
                GetVideoSettingsMenu().activeInHierarchy ||
                GetAudioSettingsMenu().activeInHierarchy ||
                GetControlsMenu().activeInHierarchy;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Changes a UI state
        /// </summary>
        /// <param name="UIObject"></param>
        /// <param name="State"></param>
        public void ChangeState(GameObject UIObject, bool State)
        {
            // No null check, so a null UIObject throws.
            UIObject.SetActive(State);
        }
        #endregion
    }
}
