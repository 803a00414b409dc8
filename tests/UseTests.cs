/*
 * Covers how the player uses things in the level. Looking at an object shows its hint and a tap
 * uses it, and doors, drawers and cabinets open and close. The key unlocks whichever cabinet is
 * locked and is spent. Picked items go to a toolbox that pauses time, animated pickups apply when
 * their animation ends, and salt needs a second touch. Items are spent by count, the preview turns
 * with the pointer, and the diary stops time while open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UseTests
{
    [Fact]
    public void TheObjectInViewShowsItsHintAndAClickOutsideTheControlAreaUsesIt()
    {
        using var play = new Play().ToLevel();
        Assert.Contains("hint: Door finger", play.Do("look Door"));
        Assert.Contains($"hint: {Play.LockedCabinet} lock", play.Do($"look {Play.LockedCabinet}"));

        play.Do("look Door");
        // The mouse press at (100, 100) brings no sound in the next frame; the tap then opens the
        // door.
        Engine.MouseDown(new Vector3(100, 100, 0));
        Assert.DoesNotContain("sounds", play.Do("wait 0.03"));
        Assert.Contains("sounds: doorOpen", play.Do("tap"));
    }

    [Fact]
    public void AFreeDoorAndADrawerOpenAndCloseAgain()
    {
        using var play = new Play().ToLevel();
        var door = Play.Get<OpenObject>("Door");
        // The door is open after 1.2 seconds, and a second tap closes it with its own sound.
        play.Do("look Door", "tap", "wait 1.2");
        Assert.True(door.isOpen);
        Assert.Contains("sounds: doorClose", play.Do("tap"));
        play.Do("wait 1.2");
        Assert.False(door.isOpen);

        var drawer = Play.Find("Drawer").transform;
        float x = drawer.position.x;
        Assert.Contains("sounds: drawerOpen", play.Do("look Drawer", "tap"));
        play.Do("wait 3");
        // The open drawer sits 0.8 units further toward -x and returns to its starting x when
        // closed.
        Assert.Equal(x - 0.8f, drawer.position.x, 0.02f);
        Assert.Contains("sounds: drawerClose", play.Do("tap"));
        play.Do("wait 3");
        Assert.Equal(x, drawer.position.x, 0.02f);
    }

    [Fact]
    public void ALockedCabinetNeedsTheKeyThatIsSpentToOpenIt()
    {
        using var play = new Play().ToLevel();
        // Only one of the two cabinets needs an item, and the lighter's parent is the locked
        // cabinet's Inside object.
        string locked = Play.LockedCabinet, free = locked == "CabinetA" ? "CabinetB" : "CabinetA";
        Assert.Null(Play.Get<OpenObject>(free).m_UseItem);
        Assert.Equal(locked + "Inside", Play.Find("Lighter").transform.parent.name);

        Assert.Contains("sounds: doorLocked", play.Do($"look {locked}", "tap"));
        Assert.Contains("DialogText: It's locked. A key must open it.", play.Do("wait 2.5"));
        play.Do("wait 2");

        var tools = GameManager.instance.toolsManager;
        play.Do("look Key", "tap", "click UseItem");
        // Picking the key and pressing Use Item makes the key the current item.
        Assert.Equal("01_Key", tools.currentItem.m_ItemName);
        var cabinet = Play.Find(locked).transform;
        float z = cabinet.position.z;
        Assert.Contains("sounds: keyTurn", play.Do($"look {locked}", "tap"));
        play.Do("wait 4");
        Assert.Empty(tools.itemList);
        // Once the key is spent, the toolbox is empty and the current item has an empty name
        // rather than none; the cabinet needs no item any more and has moved 1.2 units back on z.
        Assert.Equal("", tools.currentItem.m_ItemName);
        Assert.Null(Play.Get<OpenObject>(locked).m_UseItem);
        Assert.Equal(z - 1.2f, cabinet.position.z, 0.02f);

        // Tapping the cabinet's inside picks up the lighter, which becomes the only item.
        play.Do($"look {locked}Inside", "tap");
        Assert.Equal("10_DaHuoJi", tools.itemList.Single().m_ItemName);
    }

    [Fact]
    public void AKeyItemGoesToTheToolboxWhichOpensWithTheGamePaused()
    {
        using var play = new Play().ToLevel();
        var screen = play.Do("look Key", "tap");
        // Picking up the key opens the toolbox with the key in the first slot, sets timeScale to 0
        // and hides the key's model in the world.
        Assert.Contains("[Slot0]", screen);
        Assert.Contains("sounds: pick", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Find("KeyModel").activeSelf);
        Assert.Equal("01_Key", GameManager.instance.toolsManager.itemList.Single().m_ItemName);
        Assert.Equal("KeyIcon", Play.Get<Image>("Slot0").sprite.name);
    }

    [Fact]
    public void AnimatedPickupsTakeEffectWhenTheirAnimationEnds()
    {
        using var play = new Play().ToLevel();
        var tools = GameManager.instance.toolsManager;
        play.Do("look FlashlightPickup", "tap");
        // The flashlight is not switched on at the tap itself.
        Assert.False(tools.m_FlashLight.flashLight.activeSelf);
        // The battery's animation starts while the flashlight's still runs.
        play.Do("goto Storeroom", "look BatteryPickup", "tap", "wait 1.1");
        // After 1.1 seconds the flashlight is lit with its switch on and power between 98 and 100,
        // and the battery count reads 1.
        Assert.True(tools.m_FlashLight.flashLight.activeSelf);
        Assert.True(tools.m_FlashLight.switchToggle.isOn);
        Assert.InRange(tools.m_FlashLight.power, 98, 100);
        Assert.Equal("BatteryCount: 1", play.Do("wait 0.1").Split('\n').Single(l => l.StartsWith("BatteryCount")));

        play.Do("look DetectorPickup", "tap", "wait 1.1");
        // The detector pickup switches the detector on once its animation ends.
        Assert.True(tools.m_DianChiBo.isOpen);
        Assert.Contains("[DetectorSwitch: on]", play.Do("wait 0.1"));
    }

    [Fact]
    public void TheFirstTouchOfSaltOnlyShowsItsTip()
    {
        using var play = new Play().ToLevel();
        var salt = GameManager.instance.toolsManager.m_Salt;
        play.Do("goto Storeroom", "look SaltPickup", "tap");
        Assert.Contains("DialogText: Salt hurts ghosts.", play.Do("wait 3"));
        // The first tap shows only the tip: the salt count stays 0 and the pickup stays in the
        // world until a second tap.
        Assert.Equal(0, salt.saltNumber);
        Assert.True(Play.Find("SaltPickupModel").activeSelf);

        play.Do("wait 3", "tap", "wait 1.1");
        Assert.Equal(1, salt.saltNumber);
        Assert.Contains("SaltCount: 1", play.Do("wait 0.1"));
    }

    [Fact]
    public void TheToolboxTakesAnItemInHandAndSpendsItByCount()
    {
        using var play = new Play().ToLevel();
        var tools = GameManager.instance.toolsManager;
        play.Do("goto Storeroom", "look Candles", "tap", "click CloseTools", "look Wood", "tap");
        // The last item picked is the current one; clicking a slot makes its item current and
        // shows only that item's preview.
        Assert.Equal("09_Wood", tools.currentItem.m_ItemName);
        play.Do("click Slot0");
        Assert.Equal("08_Candle", tools.currentItem.m_ItemName);
        Assert.True(Play.Find("CandlesPreview").activeSelf);
        Assert.False(Play.Find("WoodPreview").activeSelf);
        var screen = play.Do("click UseItem");
        // Use Item closes the toolbox, puts the item's icon in the hand and sets timeScale back to
        // 1.
        Assert.DoesNotContain("[Slot0]", screen);
        Assert.Equal("CandlesIcon", Play.Get<Image>("ItemInHand").sprite.name);
        Assert.Equal(1, Time.timeScale);

        play.Do("click Tools", "click Slot5");
        // An empty slot clears the current item, and with nothing chosen the toolbox shows no Use
        // Item button.
        Assert.Equal("", tools.currentItem.m_ItemName);
        Assert.DoesNotContain("[UseItem]", play.Do("click CloseTools"));

        var candles = Play.Get<ItemSpecifics>("Candles");
        // Each UseItem takes one from the count, so four uses on five candles leave 1 and keep the
        // item listed; the fifth drops it, leaving only the wood.
        for (int i = 0; i < 4; i++) tools.UseItem(candles);
        Assert.Equal(1, candles.m_Count);
        Assert.Contains(candles, tools.itemList);
        tools.UseItem(candles);
        Assert.Equal("09_Wood", tools.itemList.Single().m_ItemName);
    }

    [Fact]
    public void DraggingOrTouchingTurnsThePreviewedItemByThePointerMove()
    {
        using var play = new Play().ToLevel();
        play.Do("look Key", "tap");
        var preview = Play.Find("KeyPreview").transform;
        var before = preview.rotation;
        play.Do("drag 30 0");
        // A drag of 30 along x turns the preview by about 30 degrees.
        Assert.Equal(30, Quaternion.Angle(before, preview.rotation), 1);

        GameManager.instance.isMobileControl = true;
        before = preview.rotation;
        Engine.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(640, 360) });
        play.Do("wait 0.03");
        Engine.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(640, 350) });
        play.Do("wait 0.03");
        // With mobile control on, a touch moved 10 down the screen turns the preview about 10
        // degrees, the same ratio as the mouse drag.
        Assert.Equal(10, Quaternion.Angle(before, preview.rotation), 1);
    }

    [Fact]
    public void ReadingTheDiaryStopsTimeUntilItCloses()
    {
        using var play = new Play().ToLevel();
        // The diary opens with its text and sound and sets timeScale to 0; closing it hides the
        // text, sets timeScale back to 1 and lets the player move.
        var screen = play.Do("look Diary", "tap");
        Assert.Contains("DiaryText: Day 3. The thing in the hall only comes when the lights fail.", screen);
        Assert.Contains("sounds: diaryOpen", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("DiaryText", play.Do("click CloseDiary"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameManager.instance.playerControl.m_CanMove);
    }
}
