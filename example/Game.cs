// The start: does the engine's part and no more. It builds the scene in code, as a scene file would hold
// it, then delivers the player's input, one frame a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Survival.Management;
using Survival.Player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Example
{
    /// <summary>
    /// Builds the whole scene in its constructor, then plays input lines through Play. Each object
    /// made goes into Objects under its name and each slot into Slots at its SlotID, and the input
    /// commands find what they name there.
    /// </summary>
    public class Game
    {
        /// <summary>The scene's objects by name (the later of two of a name).</summary>
        public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
        /// <summary>The inventory slots, by SlotID.</summary>
        public readonly InventorySlot[] Slots = new InventorySlot[40];
        /// <summary>
        /// The UIManager that Panel fills by reflection; it is assigned once the canvas exists, and
        /// every panel matching one of its fields is made after that.
        /// </summary>
        readonly UIManager Manager;

        public GameObject this[string name] => Objects[name];

        public Game()
        {
            Engine.Reset();
            // The ground box, 50 by 1 by 50 centred at y = -0.5, has its top at y = 0.
            Make("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(50, 1, 50);

            // The local player
            GameObject player = Make("Player", null, Vector3.zero);
            BoxCollider body = player.AddComponent<BoxCollider>();
            // Centre 0.4 and height 0.8 put the body from y = 0 to 0.8, on the ground's top.
            body.center = new Vector3(0, 0.4f, 0);
            body.size = new Vector3(0.5f, 0.8f, 0.5f);
            player.AddComponent<Rigidbody>();
            // PlayerCraft.Start does its work only when photonView.isMine, hence the local owner.
            player.AddComponent<PhotonView>().owner = PhotonNetwork.player;
            GameObject head = Make("Head", player, new Vector3(0, 0.6f, 0));
            head.AddComponent<CameraAnimations>();
            head.AddComponent<Animation>();
            GameObject camera = Make("Camera", head, Vector3.zero);
            camera.AddComponent<Camera>();
            player.AddComponent<PlayerBase>();
            player.AddComponent<PlayerMovement>().MainCamera = camera.GetComponent<Camera>();
            // Sets the private DropPoint field as a scene file would, to a point 0.8 ahead at
            // height 0.5.
            Serialize(player.AddComponent<PlayerInventory>(), "DropPoint", Make("DropPoint", player, new Vector3(0, 0.5f, 0.8f)));
            foreach (Type script in new[] { typeof(PlayerInteract), typeof(PlayerUI), typeof(PlayerState), typeof(PlayerShoot), typeof(PlayerVitals),
                typeof(PlayerCraft), typeof(PlayerConfiguration), typeof(FPSDisplay) })
                player.AddComponent(script);
            List<ToolTip> tips = player.AddComponent<PlayerToolTips>().ToolTips;
            tips.Add(Tip(ToolTip.Event.E, "Press E to pick up what you look at"));
            tips.Add(Tip(ToolTip.Event.Tab, "Press Tab to carry on"));

            // Items, piled within reach in front of the player
            Item wood = NewItem<Item>("Wood", "A log, for crafting.", 6, 10);
            Ammunition ammunition = NewItem<Ammunition>("Rifle Ammo", "Rounds for a rifle.", 20, 60);
            ammunition.AmmoType = Ammunition.AmmoTypes.Rifle;
            Weapon rifle = NewItem<Weapon>("Rifle", "A hunting rifle.");
            rifle.AmmoType = Ammunition.AmmoTypes.Rifle;
            rifle.AmmoLoaded = 5;
            rifle.CurrentFireMode = Weapon.FireMode.Single;
            Consumable beans = NewItem<Consumable>("Beans", "A can of beans against hunger.", 2, 5);
            beans.HungerAmount = 25;
            // Wood is listed twice: two piles sharing one Item instance, 12 logs in all, enough
            // for three Plank crafts of 4.
            foreach (Item item in new[] { wood, wood, ammunition, rifle, beans, NewItem<Armour>("Helmet", "Guards the head.") })
            {
                // The second object of a name gets " 2", e.g. Wood then Wood 2, so Objects keeps
                // both piles.
                GameObject pickup = Make(Objects.ContainsKey(item.name) ? item.name + " 2" : item.name, null, new Vector3(0, 0.4f, 0.8f));
                pickup.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
                pickup.AddComponent<Rigidbody>();
                pickup.AddComponent<PhotonView>();
                pickup.AddComponent<ItemPickup>().item = item;
            }

            Item plank = NewItem<Item>("Plank", "A sawn board.", 1, 20);
            // Plank turns 4 wood into 2 planks in the default 1 s; Storage Box takes 6 of that
            // same plank item, 3 s and a Basic workbench.
            Make("Recipies", null, Vector3.zero).AddComponent<Recipies>().RecipieBook = new[]
            {
                new Recipie { Name = "Plank", Product = plank, Amount = 2, Components = new[] { new Recipie.Resource { Item = wood, Amount = 4 } } },
                new Recipie { Name = "Storage Box", Product = NewItem<Item>("Storage Box", "Holds things."), CraftTime = 3,
                    WorkbenchNeeded = PlayerCraft.WorkBenchLevel.Basic, Components = new[] { new Recipie.Resource { Item = plank, Amount = 6 } } }
            };

            // The UI canvas: its objects named as the UIManager fields they fill
            GameObject canvas = Panel("Canvas", null, typeof(Canvas));
            canvas.transform.position = new Vector3(960, 540, 0);
            // Set before the panels below, whose names match the UIManager fields that Panel
            // fills.
            Manager = canvas.AddComponent<UIManager>();
            InventoryUI inventory = canvas.AddComponent<InventoryUI>();
            GameObject ammunitionText = Panel("AmmunitionTextHolder", canvas);
            Panel("AmmunitionText", ammunitionText, typeof(TMP_Text));
            Panel("WeaponStateText", ammunitionText, typeof(TMP_Text));
            Panel("HealthBarTracer", canvas, typeof(Image));
            Panel("HealthBar", canvas, typeof(Image));
            Panel("HungerBar", canvas, typeof(Image));
            GameObject toolTips = Panel("ToolTipsParent", canvas, typeof(Animation));
            Panel("ToolTipsSprite", toolTips, typeof(Image));
            Panel("ToolTipsContent", toolTips, typeof(TMP_Text));
            inventory.HotbarParent = Panel("HotbarParent", canvas).transform;
            // Slots 28 to 35, the eight hotbar slots, hang off the canvas itself and so stay on
            // screen while the menu is closed.
            for (int i = 28; i < 36; i++)
                Slot(i, Panel("Slot " + i, inventory.HotbarParent.gameObject), InventorySlot.SLOTTYPE.HOTBAR);

            GameObject menu = Panel("InventoryMenu", canvas);
            inventory.ItemsParent = Panel("ItemsParent", menu).transform;
            inventory.ArmourParent = Panel("ArmourParent", menu).transform;
            // Slots 0 to 23 are inventory slots under ItemsParent, 24 to 27 armour slots under
            // ArmourParent; e.g. i = 25 is armour.
            for (int i = 0; i < 28; i++)
                Slot(i, Panel("Slot " + i, (i < 24 ? inventory.ItemsParent : inventory.ArmourParent).gameObject), i < 24 ? InventorySlot.SLOTTYPE.INVENTORY : InventorySlot.SLOTTYPE.ARMOUR);
            // Slots 36 to 39 are single gear slots; each slot's own transform is the parent field
            // for its kind.
            inventory.PrimaryParent = Slot(36, Panel("Slot 36", menu), InventorySlot.SLOTTYPE.PRIMARY);
            inventory.PrimarySlingParent = Slot(37, Panel("Slot 37", menu), InventorySlot.SLOTTYPE.PRIMARY_SLING);
            inventory.SecondaryParent = Slot(38, Panel("Slot 38", menu), InventorySlot.SLOTTYPE.SIDEARM);
            inventory.BackpackParent = Slot(39, Panel("Slot 39", menu), InventorySlot.SLOTTYPE.BACKPACK);
            Panel("PlayerLevelText", menu, typeof(Text));
            Panel("PlayerLevelSlider", menu, typeof(Image));
            GameObject description = Panel("ItemDescriptionSection", menu);
            Panel("SelectedSprite", description, typeof(Image));
            Panel("SelectedDescription", description, typeof(TMP_Text));
            Button("CraftToggleButton", menu, "Crafting");
            GameObject crafting = Panel("CraftingMenu", menu);
            Panel("CraftingListParent", crafting);
            Panel("CraftingResourceContent", crafting);
            Panel("CraftingAmountContent", crafting);
            Panel("CraftingTimeBar", crafting, typeof(Image)).GetComponent<Image>().fillAmount = 0;
            Button("CraftItemButton", crafting, "Craft");

            GameObject pause = Panel("PauseMenu", canvas);
            Button("VideoSettingsButton", pause, "Video");
            Button("AudioSettingsButton", pause, "Audio");
            Button("ControlsButton", pause, "Controls");
            // Needs the player's PlayerUI, which exists because the player was built first.
            Button("LeaveButton", pause, "Leave").onClick.AddListener(player.GetComponent<PlayerUI>().LeaveGame);
            Panel("MaximumFPSSlider", Panel("VideoSettingMenu", canvas), typeof(Slider)).GetComponent<Slider>().value = 60;
            Panel("AudioSettingMenu", canvas);
            Panel("ControlsMenu", canvas);
            Panel("ScreenOverlay", canvas, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 1);
            // Closed menus leave their slots inactive in the hierarchy, so OnScreen refuses them
            // until the menu opens.
            foreach (GameObject closed in new[] { menu, crafting, pause, this["VideoSettingMenu"], this["AudioSettingMenu"], this["ControlsMenu"] })
                closed.SetActive(false);

            // Prefabs that PlayerUI instantiates
            GameObject box = Panel("ItemDescriptionBox", null);
            Panel("ItemName", box, typeof(TMP_Text));
            Panel("Description", box, typeof(TMP_Text));
            Button("UseItem", box, "Use");
            Button("DropItem", box, "Drop");
            Button("Exit", box, "Exit");
            GameObject entry = Panel("CraftingItemPrefab", null, typeof(CraftButton));
            entry.AddComponent<Button>();
            entry.GetComponent<CraftButton>().ItemName = Panel("ItemName", entry, typeof(TMP_Text)).GetComponent<TMP_Text>();
            entry.GetComponent<CraftButton>().Multiplyer = Panel("Multiplyer", entry, typeof(TMP_Text)).GetComponent<TMP_Text>();
            Panel("Detail", Panel("CraftingDetailsPrefab", null), typeof(TMP_Text));
            foreach (string prefab in new[] { "ItemDescriptionBox", "CraftingItemPrefab", "CraftingDetailsPrefab" })
                Engine.MakePrefab(this[prefab]);
        }

        #region Scene
        /// <summary>
        /// Creates the object with its components, parents it (null leaves it at the root) and
        /// registers it in Objects, replacing an earlier object of that name.
        /// </summary>
        GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
        {
            GameObject obj = new GameObject(name, components);
            obj.transform.SetParent(parent?.transform);
            obj.transform.localPosition = localPosition;
            return Objects[name] = obj;
        }

        /// <summary>A UI object; one named as a UIManager field fills it.</summary>
        GameObject Panel(string name, GameObject parent, Type component = null)
        {
            GameObject obj = Make(name, parent, Vector3.zero, component == null ? new[] { typeof(RectTransform) } : new[] { typeof(RectTransform), component });
            // Only a non-public instance field of UIManager with exactly this name is filled;
            // other names leave it alone.
            FieldInfo field = typeof(UIManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
                field.SetValue(Manager, field.FieldType == typeof(GameObject) ? obj : obj.GetComponentsInChildren<Component>().Last(field.FieldType.IsInstanceOfType));
            return obj;
        }

        Button Button(string name, GameObject parent, string label)
        {
            GameObject obj = Panel(name, parent, typeof(Button));
            // The label child is the button's name plus " Label", with the text a click command
            // can match.
            Panel(name + " Label", obj, typeof(TMP_Text)).GetComponent<TMP_Text>().text = label;
            return obj.GetComponent<Button>();
        }

        Transform Slot(int id, GameObject obj, InventorySlot.SLOTTYPE type)
        {
            // Stored at its id, which must lie in 0 to 39; Step reaches slots only through Slots.
            InventorySlot slot = Slots[id] = obj.AddComponent<InventorySlot>();
            slot.SlotID = id;
            slot.SlotType = type;
            obj.AddComponent<Button>().onClick.AddListener(slot.UseItem);
            slot.icon = Panel("Icon " + id, obj, typeof(Image)).GetComponent<Image>();
            slot.icon.enabled = false;
            Panel("Count " + id, obj, typeof(TMP_Text));
            // Every remove button is labelled x, so click it by name, e.g. click Remove 28; click
            // x matches whichever is found first.
            slot.RemoveButton = Button("Remove " + id, obj, "x");
            slot.RemoveButton.onClick.AddListener(slot.OnRemoveButton);
            return obj.transform;
        }

        /// <summary>
        /// If the type has no such non-public field, GetField returns null and SetValue throws
        /// NullReferenceException.
        /// </summary>
        static void Serialize(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>
        /// A maxStack of 0 means unstackable and both sizes are raised to at least 1: Wood (6, 10)
        /// is 6 of at most 10, Rifle (0, 0) one of one.
        /// </summary>
        static T NewItem<T>(string name, string description, uint stack = 0, uint maxStack = 0) where T : Item, new()
        {
            T item = ScriptableObject.CreateInstance<T>();
            item.name = name;
            item.Description = description;
            item.icon = new Sprite { name = name };
            item.Stackable = maxStack > 0;
            item.StackSize = Math.Max(stack, 1);
            item.MaxStackSize = Math.Max(maxStack, 1);
            return item;
        }

        static ToolTip Tip(ToolTip.Event condition, string content)
        {
            ToolTip tip = ScriptableObject.CreateInstance<ToolTip>();
            tip.Condition = condition;
            tip.Content = content;
            tip.Icon = new Sprite { name = condition + " key" };
            return tip;
        }
        #endregion

        #region Input
        /// <summary>Plays one line of input: keys held and mouse movement, or one pointer action, or show; "xN" at its end repeats it.</summary>
        public void Play(string line)
        {
            List<string> words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            int times = 1;
            // A last word x plus a number repeats the line, e.g. "w x30" holds W for 30 frames.
            if (words.Count > 0 && words[^1].StartsWith('x') && int.TryParse(words[^1].Substring(1), out times))
                words.RemoveAt(words.Count - 1);
            for (int i = 0; i < times; i++)
            {
                // Bad input throws one of these: FormatException for a non-number,
                // ArgumentOutOfRangeException for a missing word, InvalidOperationException from
                // First, IndexOutOfRangeException for a slot id outside 0 to 39; each repeat is
                // reported.
                try
                {
                    Step(words);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is IndexOutOfRangeException)
                {
                    Console.Error.WriteLine("Bad input: " + line);
                }
            }
        }

        void Step(List<string> words)
        {
            // Input starts empty each step, so a key is held only in frames whose line names it.
            List<KeyCode> keys = new List<KeyCode>();
            float mouseX = 0, mouseY = 0;
            // Everything after the command, so a name or label with spaces still matches.
            string rest = string.Join(" ", words.Skip(1));
            PointerEventData pointer = new PointerEventData();
            switch (words.FirstOrDefault())
            {
                // Prints Engine.Show's text and returns before any frame runs.
                case "show":
                    Console.Write(Engine.Show());
                    return;
                case "click":
                    // Exact name matches sort first (false orders before true), so a name beats a
                    // label; click Craft finds CraftItemButton by its label.
                    Button button = UnityEngine.Object.FindObjectsOfType<Button>().OrderBy(b => b.name != rest)
                        .FirstOrDefault(b => b.name == rest || b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == rest));
                    // A button that is not interactable is passed over silently.
                    if (button == null)
                        Console.Error.WriteLine("No button on screen: " + rest);
                    else if (button.interactable)
                        button.onClick.Invoke();
                    break;
                case "slide":
                    UnityEngine.Object.FindObjectsOfType<Slider>().First(s => s.name == words[1]).value = float.Parse(words[2]);
                    break;
                case "hover":
                    OnScreen(words[1])?.OnPointerEnter(pointer);
                    break;
                case "rclick":
                    pointer.button = PointerEventData.InputButton.Right;
                    OnScreen(words[1])?.OnPointerClick(pointer);
                    break;
                case "drag":
                    // drag takes a source slot and a target slot, or out to drop outside every
                    // slot.
                    InventorySlot slot = OnScreen(words[1]), target = words[2] == "out" ? null : OnScreen(words[2]);
                    pointer.pointerCurrentRaycast.gameObject = target?.gameObject;
                    // For out the mouse goes to (-1, -1), off the screen's lower left.
                    Input.mousePosition = target != null ? target.transform.position : new Vector3(-1, -1, 0);
                    ((IBeginDragHandler)slot).OnBeginDrag(pointer);
                    ((IDragHandler)slot).OnDrag(pointer);
                    // Begin, drag and end are sent in the order an event system uses.
                    slot.OnEndDrag(pointer);
                    break;
                default:
                    // Key names match KeyCode ignoring case and mouse takes X and Y, e.g. w
                    // leftshift mouse 5 0; an empty line runs a frame with nothing held.
                    for (int i = 0; i < words.Count; i++)
                    {
                        if (words[i] == "mouse")
                        {
                            mouseX = float.Parse(words[++i]);
                            mouseY = float.Parse(words[++i]);
                        }
                        else if (Enum.TryParse(words[i], true, out KeyCode key))
                            keys.Add(key);
                        else
                            Console.Error.WriteLine("Unknown input: " + words[i]);
                    }
                    break;
            }
            // Every command but show ends by setting this frame's input and running one frame.
            Engine.SetInput(keys, mouseX, mouseY);
            Engine.Frame();
        }

        InventorySlot OnScreen(string id)
        {
            // A non-number id throws FormatException; a hidden slot gives null, with a message.
            InventorySlot slot = Slots[int.Parse(id)];
            if (slot.gameObject.activeInHierarchy)
                return slot;
            Console.Error.WriteLine("Slot " + id + " is not on screen");
            return null;
        }
        #endregion
    }
}
