/*
 * Saving at a save point runs through a rewarded Vungle ad. A tap starts the ad, and a view marked
 * complete while a connection is available writes to PlayerPrefs. What gets written covers the
 * player position, toolbox items, picked-up objects, spent triggers, salt, flashlight power and
 * detector state. A restart on the same prefs file rebuilds the level from those keys.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void ASavePointAsksForARewardedAdAndSavesNothingWithoutACompletedView()
    {
        using var play = new Play().ToLevel();
        Assert.Contains("hint: SavePoint0", play.Do("look SavePoint0"));
        var screen = play.Do("tap");
        Assert.Contains("Ad REWARDED_PLACEMENT_ID is starting", play.Log.ToString());
        Assert.DoesNotContain("sounds: save", screen);
        // -1 is the fallback passed to GetInt, so getting it back means PlayerPos was never
        // written.
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerPos", -1));
        Assert.Equal(BuyType.None, GameManager.instance.adsManager.buyType);
    }

    [Fact]
    public void OfflineTheNoticeShowsAndNothingIsSaved()
    {
        using var play = new Play().ToLevel();
        Application.internetReachability = NetworkReachability.NotReachable;
        // The coming view is marked complete, so the missing connection is the only thing blocking
        // the save; the notice is gone again after 3.1 seconds.
        Vungle.CompleteNextView();
        Assert.Contains("InterTips: Saving needs a connection.", play.Do("look SavePoint0", "tap"));
        Assert.Equal(-1, PlayerPrefs.GetInt("PlayerPos", -1));
        Assert.DoesNotContain("InterTips", play.Do("wait 3.1"));
    }

    [Fact]
    public void ACompletedViewSavesEveryPartAndTheNextLoadRestoresThem()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var tools = gm.toolsManager;
        string locked = Play.LockedCabinet;
        play.TakeLighter().Do("look FlashlightPickup", "tap", "wait 1.1", "goto Storeroom", "look Candles", "tap", "click CloseTools",
            "look BatteryPickup", "tap", "wait 1.1", "look DetectorPickup", "tap", "wait 1.1", "look SaltPickup", "tap", "wait 5.5", "tap", "wait 1.1");
        // Two candles are spent directly, leaving three of the five, which is the count the
        // restored list shows.
        tools.UseItem(Play.Get<ItemSpecifics>("Candles"));
        tools.UseItem(Play.Get<ItemSpecifics>("Candles"));
        // Entering WhisperTrigger uses it up, so it loads inactive, while TVTrigger is never
        // entered and loads active.
        play.Do("goto WhisperTrigger", "wait 4.1", "goto Gallery", "look SavePoint1");

        Vungle.CompleteNextView();
        var screen = play.Do("tap");
        Assert.Contains("sounds: save", screen);
        float power = PlayerPrefs.GetFloat("FlashLightPower");
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPos"));
        Vungle.CompleteNextView();
        // A second completed view at the same point shows no save sound.
        Assert.DoesNotContain("save", play.Do("tap"));
        // The wood is picked up after the save, so after the restart it is back in the world and
        // not in the toolbox.
        play.Do("goto Storeroom", "look Wood", "tap", "click CloseTools");

        play.Restart().ToLevel();
        gm = GameManager.instance;
        tools = gm.toolsManager;
        Assert.Equal(Play.Find("Spawn1").transform.position, gm.player.transform.position);
        // The restored list holds the lighter with count 1 and then the candles with 3, in that
        // order.
        Assert.Equal("10_DaHuoJi:1,08_Candle:3", string.Join(",", tools.itemList.Select(i => i.m_ItemName + ":" + i.m_Count)));
        foreach (var picked in new[] { "Key", "Lighter", "FlashlightPickup", "BatteryPickup", "DetectorPickup", "SaltPickup", "Candles" })
            Assert.False(Play.Find(picked).activeSelf, picked);
        Assert.True(Play.Find("Wood").activeSelf);
        // The cabinet opened before saving loads with no required item, so the key is not needed
        // again.
        Assert.Null(Play.Get<OpenObject>(locked).m_UseItem);
        Assert.False(Play.Find("WhisperTrigger").activeSelf);
        Assert.True(Play.Find("TVTrigger").activeSelf);
        Assert.Equal(1, tools.m_Salt.saltNumber);
        // The flashlight power read right after saving comes back exactly; the flashlight switch
        // still loads off and turns the beam on when clicked.
        Assert.Equal(power, tools.m_FlashLight.power);
        screen = play.Do("wait 0.03");
        Assert.Contains("BatteryCount: 1", screen);
        Assert.Contains("SaltCount: 1", screen);
        Assert.Contains("[DetectorSwitch: on]", screen);
        Assert.True(tools.m_DianChiBo.isOpen);
        Assert.Contains("[FlashlightSwitch: off]", screen);
        play.Do("click FlashlightSwitch");
        Assert.True(Play.Find("FlashlightBeam").activeSelf);
    }

    [Fact]
    public void ALockSavedOpenStaysOpenAfterALoadWhereverTheLighterLands()
    {
        using var play = new Play().ToLevel();
        string opened = Play.LockedCabinet;
        play.Do("look Key", "tap", "click UseItem", $"look {opened}", "tap", "wait 4", "look SavePoint0");
        Vungle.CompleteNextView();
        play.Do("tap");
        Assert.Equal(1, PlayerPrefs.GetInt(opened));
        // Which cabinet is locked is picked at random at each level start, so eight restarts check
        // that the saved open state holds however the lock falls.
        for (int i = 0; i < 8; i++)
        {
            play.Restart().ToLevel();
            Assert.Null(Play.Get<OpenObject>(opened).m_UseItem);
        }
    }
}
