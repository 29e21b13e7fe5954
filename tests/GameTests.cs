/*
 * Drives a fresh scene through Game.Play, one line of input per frame, and checks the player,
 * inventory, HUD, menus and crafting against the objects the scene exposes. xUnit builds a new
 * GameTests, and with it a new Game, for each fact, so scenes never carry over. Statics such as
 * Cursor, Application.targetFrameRate and PhotonNetwork.inRoom are shared, so parallel runs are
 * turned off. The helpers reach objects by name through the Game indexer, and PickUp, Items and
 * Shown wrap the common reads.
 */
using System.Linq;
using Survival.Example;
using Survival.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game from the start as a player would: what the player does, then the rules it rests on.</summary>
public class GameTests
{
    protected readonly Game Game = new Game();

    protected void Play(params string[] lines)
    {
        foreach (string line in lines)
            Game.Play(line);
    }

    /// <summary>Picks up the first n items of the pile: Wood, Wood 2, Rifle Ammo, Rifle, Beans, Helmet.</summary>
    protected void PickUp(int n)
    {
        // Each pickup is an E frame followed by an empty frame, taking the pile's items in the
        // order the summary lists.
        for (int i = 0; i < n; i++)
            Play("E", "");
    }

    protected T Get<T>(string name) => Game[name].GetComponent<T>();
    protected Vector3 PlayerPosition => Game["Player"].transform.position;
    protected Item[] Items => Get<PlayerInventory>("Player").InventoryItems;
    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden parent counts as not shown.
    /// </summary>
    protected bool Shown(string name) => Game[name].activeInHierarchy;

    #region Play
    [Fact]
    public void WalkMovesAlongFacingAndSprints()
    {
        // Turned 90 degrees, W moves along +x and thirty frames cover one unit; strafing right
        // then heads toward -z, and with LeftShift the same thirty frames cover 1.5.
        Play("mouse 90 0", "W x30");
        Assert.Equal(1, PlayerPosition.x, 2);
        Play("D LeftShift x30");
        Assert.Equal(-1.5f, PlayerPosition.z, 2);
        Vector3 held = PlayerPosition;
        // The open inventory holds the player, so walking leaves the position unchanged.
        Play("I", "W x30");
        Assert.Equal(held, PlayerPosition);
    }

    [Fact]
    public void LookTurnsPlayerAndTiltsCamera()
    {
        // A mouse move of 30, -20 yaws the player by 30 and pitches the camera by 20; after Escape
        // the pause menu holds the player, so the same move turns nothing.
        Play("mouse 30 -20");
        Assert.Equal(30, Game["Player"].transform.eulerAngles.y);
        Assert.Equal(new Vector3(20, 30, 0), Game["Camera"].transform.eulerAngles);
        Play("Escape", "mouse 30 -20");
        Assert.Equal(30, Game["Player"].transform.eulerAngles.y);
    }

    [Fact]
    public void JumpThrowsUpAndLands()
    {
        Play("x2", "Space x10");
        Assert.True(PlayerPosition.y > 0.2f);
        Assert.Equal("Camera_Jump", Get<Animation>("Head").clip);
        // The clip reads null once CameraAnimations.IsJump has seen m_HasFinishedJump and called
        // Stop.
        Play("x60");
        Assert.Equal(0, PlayerPosition.y, 3);
        Assert.True(Get<CameraAnimations>("Head").m_HasFinishedJump);
        Assert.Null(Get<Animation>("Head").clip);
    }

    [Fact]
    public void PickUpTakesTheItemInView()
    {
        // The copy stays local while the original gets a new owner, so isMine is false for the
        // original and the Wood goes to the copy's inventory.
        GameObject local = Object.Instantiate(Game["Player"]);
        Game["Player"].GetComponent<PhotonView>().owner = new PhotonPlayer();
        PickUp(1);
        Assert.Equal("Wood", local.GetComponent<PlayerInventory>().InventoryItems[0].name);
        Assert.Null(Items[0]);
        Assert.False(Shown("Wood"));
        Assert.True(Shown("Wood 2"));
    }

    [Fact]
    public void StackFillsUpAndOverflows()
    {
        // Wood and Wood 2 hold twelve logs between them: slot 0 fills to ten and the other two
        // open slot 1.
        PickUp(2);
        Assert.Equal(10u, Items[0].StackSize);
        Assert.Equal(2u, Items[1].StackSize);
    }

    [Fact]
    public void InventoryOpensShowsSlotsAndHoldsPlayer()
    {
        // With a remote copy in the scene, the slots still show the local player's pickups.
        Object.Instantiate(Game["Player"]).GetComponent<PhotonView>().owner = new PhotonPlayer();
        PickUp(2);
        Play("I", "");
        Assert.True(Shown("InventoryMenu") && Cursor.visible && Get<PlayerState>("Player").IsLocked);
        Assert.Equal("Wood", Get<Image>("Icon 1").sprite.name);
        Assert.Equal("Wood", Game.Slots[1].item.name);
        // Slot 1 holds the two overflow logs; slot 2 is empty, so its icon is disabled.
        Assert.Equal("2", Get<TMP_Text>("Count 1").text);
        Assert.False(Get<Image>("Icon 2").enabled);
        Play("I", "");
        Assert.False(Shown("InventoryMenu") || Cursor.visible || Get<PlayerState>("Player").IsLocked);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void HoverShowsOrClearsTheItem()
    {
        PickUp(1);
        // Hovering a filled slot shows its sprite and description; hovering the empty slot 5
        // clears them to null and empty text.
        Play("I", "hover 0");
        Assert.Equal("Wood", Get<Image>("SelectedSprite").sprite.name);
        Assert.Equal("A log, for crafting.", Get<TMP_Text>("SelectedDescription").text);
        Play("hover 5");
        Assert.Null(Get<Image>("SelectedSprite").sprite);
        Assert.Equal("", Get<TMP_Text>("SelectedDescription").text);
    }

    [Fact]
    public void MoveFollowsSlotTypesAndDropsOutside()
    {
        PickUp(6);
        // Helmet moves from 4 to 24, Beans is refused at 25, slots 2 and 3 swap, and Helmet and
        // Wood do not swap, giving Wood, Wood, Beans, Rifle Ammo.
        Play("I", "drag 4 24", "drag 3 25", "drag 2 3", "drag 24 0");
        Assert.Equal(new[] { "Wood", "Wood", "Beans", "Rifle Ammo" }, Items.Take(4).Select(i => i.name));
        Assert.Equal("Helmet", Items[24].name);
        Assert.Null(Items[4]);
        Assert.Null(Items[25]);
        // Dragging outside the menu empties the slot and shows the Beans pickup in the world
        // again.
        Play("drag 2 out");
        Assert.Null(Items[2]);
        Assert.True(Shown("Beans"));
    }

    [Fact]
    public void DropShowsTheItemAtTheDropPointPushedUp()
    {
        PickUp(3);
        // Removing slot 2 drops the Rifle Ammo into the world above 0.5 with an upward velocity.
        Play("I", "click Remove 2");
        Assert.Null(Items[2]);
        Assert.True(Shown("Rifle Ammo"));
        Assert.True(Game["Rifle Ammo"].transform.position.y > 0.5f);
        Assert.True(Get<Rigidbody>("Rifle Ammo").velocity.y > 0);
    }

    [Fact]
    public void UseDrawsWeaponAndEatsFood()
    {
        PickUp(5);
        // Slot 36 holds the Rifle, so using it draws the weapon; the Beans in slot 3 raise hunger
        // from 50 to 75 and leave one of two.
        Play("I", "click Slot 36", "click Slot 3");
        Assert.Equal("Rifle", Get<PlayerShoot>("Player").CurrentWeapon.name);
        Assert.Equal(75, Get<PlayerVitals>("Player").currentHunger);
        Assert.Equal(1u, Items[3].StackSize);
        // 75 + 25 reaches MaxHunger of 100, and at zero Consumable.Use clears slot 3.
        Play("click Slot 3");
        Assert.Equal(100, Get<PlayerVitals>("Player").currentHunger);
        Assert.Null(Items[3]);
    }

    [Fact]
    public void WeaponHudShowsDrawnWeaponUntilHolstered()
    {
        PickUp(4);
        Play("I", "click Slot 36", "");
        Assert.Equal("5", Get<TMP_Text>("AmmunitionText").text);
        Assert.Equal("Single", Get<TMP_Text>("WeaponStateText").text);
        Assert.Equal(20u, Get<PlayerShoot>("Player").CurrentWeapon.TotalAmmunition);
        // Dragging the Rifle out of slot 36 holsters it, so CurrentWeapon is null and the
        // ammunition text empties.
        Play("drag 36 5", "");
        Assert.Null(Get<PlayerShoot>("Player").CurrentWeapon);
        Assert.Equal("", Get<TMP_Text>("AmmunitionText").text);
    }

    [Fact]
    public void VitalsHudFollowsThePlayer()
    {
        PlayerVitals vitals = Get<PlayerVitals>("Player");
        vitals.currentHealth = 40;
        vitals.healthTracer = 10;
        vitals.currentHunger = 30;
        Get<PlayerBase>("Player").Level = 3;
        Get<PlayerBase>("Player").Experience = 25;
        Play("", "I");
        // Each bar is a share of 100: health 40 gives 0.4, the tracer adds its 10 for 0.5, hunger
        // 30 gives 0.3, and 25 experience fills a quarter of the level slider.
        Assert.Equal(0.4f, Get<Image>("HealthBar").fillAmount, 3);
        Assert.Equal(0.5f, Get<Image>("HealthBarTracer").fillAmount, 3);
        Assert.Equal(0.3f, Get<Image>("HungerBar").fillAmount, 3);
        Assert.Equal("Level 3", Get<Text>("PlayerLevelText").text);
        Assert.Equal(0.25f, Get<Image>("PlayerLevelSlider").fillAmount, 3);
    }

    [Fact]
    public void MenusOpenInPlaceOfPauseMenu()
    {
        Play("Escape");
        Assert.True(Shown("PauseMenu") && Cursor.visible);
        foreach ((string button, string menu) in new[] { ("Video", "VideoSettingMenu"), ("Audio", "AudioSettingMenu"), ("Controls", "ControlsMenu") })
        {
            Play("click " + button);
            Assert.True(Shown(menu) && !Shown("PauseMenu") && Cursor.visible);
            // The first Escape closes the submenu without pausing; the second reopens the pause
            // menu for the next button.
            Play("Escape", "", "Escape", "");
        }
        Play("Escape");
        Assert.False(Shown("PauseMenu") || Cursor.visible);
    }

    [Fact]
    public void ScreenFadesInFromBlack()
    {
        Play("x2");
        float start = Get<Image>("ScreenOverlay").color.a;
        Play("x30");
        // The overlay starts nearly opaque, fades over the next frames and is hidden once done.
        Assert.True(Get<Image>("ScreenOverlay").color.a < start && start > 0.9f);
        Play("x100");
        Assert.False(Shown("ScreenOverlay"));
    }

    [Fact]
    public void CraftingTurnsComponentsIntoTheProduct()
    {
        PickUp(2);
        Play("I", "click Crafting");
        Assert.True(Shown("CraftingMenu") && !Shown("ItemDescriptionSection"));
        Assert.Equal(new[] { "Plank" }, Get<Transform>("CraftingListParent").GetComponentsInChildren<CraftButton>().Select(b => b.ItemName.text));
        Play("click Plank", "");
        Assert.Equal(new[] { "Wood", "4" }, new[] { "CraftingResourceContent", "CraftingAmountContent" }.Select(n => Get<Transform>(n).GetComponentInChildren<TMP_Text>().text));
        Play("click Craft", "x30");
        // Four logs leave slot 0 when crafting starts, while the bar is only near half after
        // thirty frames.
        Assert.Equal((6u, 2u), (Items[0].StackSize, Items[1].StackSize));
        Assert.InRange(Get<Image>("CraftingTimeBar").fillAmount, 0.4f, 0.6f);
        Play("x30");
        Assert.Equal(1, Get<Image>("CraftingTimeBar").fillAmount);
        // When the bar fills, two Planks land in slot 2, the first free one.
        Assert.Equal(("Plank", 2u), (Items[2].name, Items[2].StackSize));
    }

    [Fact]
    public void FpsShowsAndSetsTheCap()
    {
        Play("");
        Assert.Contains("FPS Locked: 60", Engine.Show());
        Play("Escape", "click Video", "slide MaximumFPSSlider 30");
        // A cap of 30 also sets the frame time to 1/30, and the readout follows.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1f / 30, Time.deltaTime);
        Assert.Contains("FPS Locked: 30", Engine.Show());
    }

    [Fact]
    public void ToolTipsFollowEachOther()
    {
        Play("x3");
        Assert.Equal(("Press E to pick up what you look at", "ToolTip_FadeIn"), (Get<TMP_Text>("ToolTipsContent").text, Get<Animation>("ToolTipsParent").clip));
        // Tab does not dismiss the first tooltip; E fades it out, and 240 frames later the next
        // one asks for Tab.
        Play("Tab", "x20");
        Assert.Equal("ToolTip_FadeIn", Get<Animation>("ToolTipsParent").clip);
        Play("E", "x20");
        Assert.Equal("ToolTip_FadeOut", Get<Animation>("ToolTipsParent").clip);
        Play("x240");
        Assert.Equal(("Press Tab to carry on", "ToolTip_FadeIn"), (Get<TMP_Text>("ToolTipsContent").text, Get<Animation>("ToolTipsParent").clip));
        Play("Tab", "x20");
        Assert.Equal("ToolTip_FadeOut", Get<Animation>("ToolTipsParent").clip);
    }

    [Fact]
    public void ItemDescriptionBoxUsesDropsAndCloses()
    {
        PickUp(5);
        Play("I", "rclick 3");
        TMP_Text[] texts = Object.FindObjectOfType<Survival.Management.UIManager>().transform.Find("ItemDescriptionBox").GetComponentsInChildren<TMP_Text>();
        Assert.Equal(new[] { "Beans", "A can of beans against hunger." }, texts.Take(2).Select(t => t.text));
        Play("click Use");
        Assert.Equal(75, Get<PlayerVitals>("Player").currentHunger);
        // Using from the box eats the Beans and destroys the box, so its destroyed text converts
        // to false.
        Assert.False(texts[0]);
        // Drop empties slot 0 into the world; Exit then closes the box and leaves slot 1's item in
        // place.
        Play("rclick 0", "click Drop");
        Assert.Null(Items[0]);
        Assert.True(Shown("Wood"));
        Play("rclick 1", "click Exit");
        Assert.Null(Object.FindObjectOfType<Survival.Management.UIManager>().transform.Find("ItemDescriptionBox"));
        Assert.NotNull(Items[1]);
    }

    [Fact]
    public void LeaveDestroysPlayerAndLeavesRoom()
    {
        // Leave destroys the objects the local player owns and leaves the room.
        Play("Escape", "click Leave");
        Assert.True(Game["Player"] == null);
        Assert.False(PhotonNetwork.inRoom);
    }
    #endregion

    #region Rules
    [Fact]
    public void AddItemChoosesStackWeaponSlotOrLowestFreeSlot()
    {
        Play("");
        PlayerInventory inventory = Get<PlayerInventory>("Player");
        Item Copy(string pickup) => Object.Instantiate(Get<ItemPickup>(pickup).item);
        Items[0] = Copy("Wood");
        Items[0].StackSize = 10;
        // A Wood copy carries six, as the sums show: it fills empty slot 1, then six more take
        // slot 1 to ten and leave two in slot 2.
        inventory.AddItem(Copy("Wood"));
        inventory.AddItem(Copy("Wood"));
        Assert.Equal(new uint[] { 10, 10, 2 }, Items.Take(3).Select(i => i.StackSize));
        // With slot 0 at 6, the stack search finds it first: it fills to ten and the last two join
        // slot 2, making four.
        Items[0].StackSize = 6;
        inventory.AddItem(Copy("Wood"));
        Assert.Equal(new uint[] { 10, 10, 4 }, Items.Take(3).Select(i => i.StackSize));
        // Rifles take the free weapon slots 36 to 38, then the lowest free slot that accepts them,
        // 3.
        foreach (int slot in new[] { 36, 37, 38, 3 })
        {
            inventory.AddItem(Copy("Rifle"));
            Assert.Equal("Rifle", Items[slot].name);
        }
        // Only 32 of the 40 Helmets fit, since AddItem returns false once no free slot takes one,
        // and slot 39 stays empty.
        Assert.Equal(32, Enumerable.Range(0, 40).Count(i => inventory.AddItem(Copy("Helmet"))));
        Assert.Null(Items[39]);
    }

    [Fact]
    public void EmptyStackIsRemovedWhileAWeaponIsDrawn()
    {
        PickUp(4);
        Play("I", "click Slot 36");
        // An ammunition stack emptied while the Rifle is drawn leaves the inventory and its slot
        // on the next frame, taking the weapon's ammunition to zero.
        Items[2].StackSize = 0;
        Play("");
        Assert.Null(Items[2]);
        Assert.Null(Game.Slots[2].item);
        Assert.Equal(0u, Get<PlayerShoot>("Player").CurrentWeapon.TotalAmmunition);
    }

    [Fact]
    public void CraftingNeedsEveryComponentAndTheWorkbench()
    {
        PickUp(1);
        // Three logs are one short of the Plank's four, so nothing is crafted over 90 frames.
        Items[0].StackSize = 3;
        Play("I", "click Crafting", "click Plank", "click Craft", "x90");
        Assert.Equal(3u, Items[0].StackSize);
        Assert.Null(Items[1]);
        // Four are enough; all are used, which frees slot 0 for the two Planks.
        Items[0].StackSize = 4;
        Play("click Craft", "x70");
        Assert.Equal(("Plank", 2u), (Items[0].name, Items[0].StackSize));
        // A Basic workbench adds Storage Box to the list on the next frame.
        Get<PlayerCraft>("Player").CurrentWorkbenchLevel = PlayerCraft.WorkBenchLevel.Basic;
        Play("");
        Assert.Equal(new[] { "Plank", "Storage Box" }, Get<Transform>("CraftingListParent").GetComponentsInChildren<CraftButton>().Select(b => b.ItemName.text));
    }

    [Fact]
    public void EscapeClosesAnOpenMenuInsteadOfPausing()
    {
        // Escape on the open audio menu closes it and leaves neither the pause menu nor the cursor
        // shown.
        Play("Escape", "", "click Audio", "Escape");
        Assert.False(Shown("AudioSettingMenu") || Shown("PauseMenu") || Cursor.visible);
    }

    [Fact]
    public void CameraTiltIsHeldAtItsLimit()
    {
        // A mouse Y of -100 would pitch 100 but stops at 65; 300 the other way stops at -65.
        Play("mouse 0 -100");
        Assert.Equal(65, Game["Head"].transform.eulerAngles.x);
        Play("mouse 0 300");
        Assert.Equal(-65, Game["Head"].transform.eulerAngles.x);
    }

    [Fact]
    public void InputIsIgnoredForAPlayerThatIsNotLocal()
    {
        // The copy belongs to another player, so it neither moves nor turns while the local player
        // walks one unit and turns 30.
        GameObject remote = Object.Instantiate(Game["Player"]);
        remote.GetComponent<PhotonView>().owner = new PhotonPlayer();
        Play("W x30", "mouse 30 0");
        Assert.Equal((0f, 0f), (remote.transform.position.z, remote.transform.eulerAngles.y));
        Assert.Equal(1, PlayerPosition.z, 3);
        Assert.Equal(30, Game["Player"].transform.eulerAngles.y);
    }
    #endregion
}
