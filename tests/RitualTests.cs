/*
 * Covers the altar ritual and the room effects around it. The first test gathers the ritual items,
 * places them through the toolbox UI, and checks that the ghost dies and the ending plays. The
 * second fills slots directly through SetObject to show that one candle is not enough. The third
 * samples light intensities over time to check fading and flicker, then checks the portrait, the
 * iron door and the note.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RitualTests
{
    [Fact]
    public void TheRitualItemsInTheirSlotsKillTheGhostAndShowTheEnding()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var tools = gm.toolsManager;
        play.TakeLighter().Do("goto Storeroom");
        foreach (var pickup in new[] { "Candles", "Wood", "PaperMoney" }) play.Do("look " + pickup, "tap", "click CloseTools");
        play.Do("goto Altar");
        // Place opens the toolbox and clicks the slot whose index is the item's current position
        // in itemList, so indices shift as items are spent. It then uses the item on the named
        // altar slot and returns the screen after the tap.
        string Place(string item, string slot) =>
            play.Do("click Tools", "click Slot" + tools.itemList.FindIndex(i => i.m_ItemName == item), "click UseItem", "look " + slot, "tap");

        // Wood put into a candle slot is refused: that slot's object stays hidden and the wood's
        // count stays at 1.
        Place("09_Wood", "CandleSlot0");
        Assert.False(Play.Find("CandleSlot0Object").activeSelf);
        Assert.Equal(1, Play.Get<ItemSpecifics>("Wood").m_Count);
        // Five placements spend the whole candle stack, so no candle is left in the list.
        for (int i = 0; i < 5; i++) Place("08_Candle", "CandleSlot" + i);
        Assert.DoesNotContain(tools.itemList, i => i.m_ItemName == "08_Candle");
        Assert.Contains("lighter", Place("10_DaHuoJi", "LighterSlot"));
        Place("09_Wood", "WoodSlot");
        // The paper money completes the set: its tap plays the ghost scream, empties the toolbox
        // and marks the ghost dead.
        Assert.Contains("ghostScream", Place("11_ZhiHuan", "PaperSlot"));
        Assert.Empty(tools.itemList);
        Assert.True(gm.enemyAi.dead);

        play.Do("wait 0.6");
        // By 0.6 seconds the ghost has been moved onto the RitualGhostDeath point.
        Assert.Equal(Play.Find("RitualGhostDeath").transform.position, gm.ghost.transform.position);
        Assert.Contains("EndText: THE END", play.Do("wait 5"));
        Assert.False(gm.playerControl.m_CanMove);
        play.Do("wait 5");
        Assert.Equal(-0.05f, Play.Get<MeshRenderer>("GhostModel").material.GetFloat("_DissolvePower"));
    }

    [Fact]
    public void TheLighterCountsOnlyFiveLitCandlesAndPaperMoneyFirstCallsTheGhost()
    {
        using var play = new Play().ToLevel();
        var ritual = Play.Get<BurnGhost>("Ritual");
        var ghost = GameManager.instance.enemyAi;
        // Paper money placed first shows its slot object and moves the ghost to the ritual's
        // ghostTrs point before the other slots are filled.
        Play.Get<Burn_SetObject>("PaperSlot").SetObject(Play.Get<ItemSpecifics>("PaperMoney"));
        Assert.True(Play.Find("PaperSlotObject").activeSelf);
        Assert.Equal(ritual.ghostTrs.position, ghost.transform.position);

        Play.Get<Burn_SetObject>("CandleSlot0").SetObject(Play.Get<ItemSpecifics>("Candles"));
        Play.Get<Burn_SetObject>("LighterSlot").SetObject(Play.Get<ItemSpecifics>("Lighter"));
        Play.Get<Burn_SetObject>("WoodSlot").SetObject(Play.Get<ItemSpecifics>("Wood"));
        // A single candle leaves candleActive false, while one wood is enough for woodActive;
        // after six seconds the ghost is still alive and endMoive has not been shown.
        Assert.False(ritual.candleActive);
        Assert.True(ritual.woodActive);
        play.Do("wait 6");
        Assert.False(ghost.dead);
        Assert.False(ritual.endMoive.activeSelf);
    }

    /// <summary>
    /// Samples a light's intensity after each 0.03-second step, 30 readings per second of the span;
    /// 4 seconds gives 120 readings.
    /// </summary>
    static List<float> Watch(Play play, Light light, float seconds)
    {
        var seen = new List<float>();
        for (int i = 0; i < seconds * 30; i++)
        {
            play.Do("wait 0.03");
            seen.Add(light.intensity);
        }
        return seen;
    }

    [Fact]
    public void LightsFadeAndFlickerPropsTurnAndTipsShow()
    {
        using var play = new Play().ToLevel();
        var candle = Watch(play, Play.Get<Light>("Candle"), 4);
        // Each of the first 15 steps rises, so the candle fades up at level start.
        Assert.True(candle.Take(15).Zip(candle.Skip(1)).All(p => p.Second > p.First));
        // From reading 90, about three seconds in, more than 20 steps change value, so the candle
        // flickers once the fade is over.
        Assert.True(candle.Skip(90).Zip(candle.Skip(91)).Count(p => p.First != p.Second) > 20);
        Assert.True(Watch(play, Play.Get<Light>("LampNormal"), 1).Distinct().Count() > 3);

        var lamp = Play.Get<Light>("LampPlayer");
        var buzz = lamp.GetComponent<AudioSource>();
        // LampPlayer holds one value with its buzz silent at the start, flickers with the buzz
        // playing in the Storeroom, and settles again back in the Hall.
        Assert.Single(Watch(play, lamp, 1).Distinct());
        Assert.False(buzz.isPlaying);
        play.Do("goto Storeroom");
        Assert.True(Watch(play, lamp, 1).Distinct().Count() > 3);
        Assert.True(buzz.isPlaying);
        play.Do("goto Hall", "wait 0.1");
        Assert.Single(Watch(play, lamp, 1).Distinct());
        Assert.False(buzz.isPlaying);
        // Moving the ghost onto LampGhost makes that lamp flicker.
        GameManager.instance.SetGhostPosition(Play.Find("LampGhost").transform.position);
        Assert.True(Watch(play, Play.Get<Light>("LampGhost"), 1).Distinct().Count() > 3);

        var portrait = Play.Find("Portrait").transform;
        // The portrait faces the camera to within one degree.
        Assert.InRange(Vector3.Angle(portrait.forward, Camera.main.transform.position - portrait.position), 0, 1);

        var door = Play.Find("IronDoor").transform;
        play.Do("click OpenIronDoor");
        Assert.False(Play.Find("IronDoorTips").activeSelf);
        play.Do("wait 5");
        // The first click hides the door's tip and turns the door to 90 degrees on y within five
        // seconds; a second click brings it back to the identity rotation.
        Assert.Equal(90, door.localEulerAngles.y, 0.2f);
        play.Do("click OpenIronDoor", "wait 5");
        Assert.InRange(Quaternion.Angle(door.localRotation, Quaternion.identity), 0, 0.2f);

        var screen = play.Do("click ReadNote");
        Assert.Contains("paper", screen);
        // The note shows the paper at once and its line is typed out within three seconds.
        Assert.Contains("DialogText: The iron door has no lock. Push it.", play.Do("wait 3"));
    }
}
