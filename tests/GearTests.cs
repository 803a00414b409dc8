/*
 * xUnit tests that play a level through the Play harness. Each test builds its own Play under
 * using, runs scripted commands with Do and checks the screen text it returns, along with state
 * read from GameManager.instance and its tools. Some tests also set tool fields directly to set up
 * a case. The tests cover the flashlight's drain and battery swap, the detector's readout, salt
 * throws and the ghost's return, the ad-paid store, and pausing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GearTests
{
    /// <summary>
    /// Gives the first screen line that starts with the name and ": ", or null if no line does; for
    /// "DetectorNumber: 0500" the value starts at index 16, which is 14 letters plus the colon and
    /// space.
    /// </summary>
    static string Line(string screen, string name) => screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));

    [Fact]
    public void TheFlashlightDrainsSwapsInASpareBatteryAndOpensTheStoreWhenEmpty()
    {
        using var play = new Play().ToLevel();
        var light = GameManager.instance.toolsManager.m_FlashLight;
        // Picks up the flashlight and waits past the pickup before reading power, so the
        // two-second drain below starts from a settled value.
        play.Do("look FlashlightPickup", "tap", "wait 1.1");
        float power = light.power;
        play.Do("wait 2");
        // About one unit of power is lost per second of play, within 0.1.
        Assert.Equal(power - 2, light.power, 0.1f);
        Assert.Equal(light.power / light.maxPower, light.progressSlider.fillAmount, 0.01f);

        // With one spare and 0.5 power, the light runs dry halfway through the second, takes the
        // spare and refills to maxPower, then loses the remaining 0.5, which gives maxPower - 0.5
        // and no spares.
        light.batteryNubmer = 1;
        light.power = 0.5f;
        play.Do("wait 1");
        Assert.Equal(0, light.batteryNubmer);
        Assert.Equal(light.maxPower - 0.5f, light.power, 0.1f);

        // With no spare left, power stops at exactly 0 rather than going negative, the light
        // object is turned off and the switch shows off.
        light.power = 0.5f;
        var screen = play.Do("wait 1");
        Assert.Equal(0, light.power);
        Assert.False(light.flashLight.activeSelf);
        Assert.Contains("[FlashlightSwitch: off]", screen);

        // Switching on an empty light opens the store with its free battery offer and stops time.
        Assert.Contains("[FreeBattery]", play.Do("click FlashlightSwitch"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TheDetectorReadsTheGhostsNearnessAndRaisesThePitchWithinBounds()
    {
        using var play = new Play().ToLevel();
        var detector = GameManager.instance.toolsManager.m_DianChiBo;
        // audioSource is private on DianChiBo, so it is read through reflection.
        var hum = (AudioSource)typeof(DianChiBo).GetField("audioSource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(detector);
        play.Do("goto Storeroom", "look DetectorPickup", "tap", "wait 1.1");
        GameManager.instance.enemyAi.stopMove = true;
        var at = GameManager.instance.player.transform.position;
        // The rows fit nearness = 1 - distance/13, shown as a four-digit thousandths count, and
        // pitch = 3 × nearness with a floor of 1. At 6.5 units nearness is 0.5, which gives 0500
        // and pitch 1.5. At 12 units it is about 0.077, which gives 0076 and a pitch held at 1.
        foreach (var (distance, number, pitch) in new[] { (6.5f, "0500", 1.5f), (1f, "0923", 2.77f), (12f, "0076", 1f), (0.1f, "0992", 2.98f) })
        {
            GameManager.instance.SetGhostPosition(at + new Vector3(distance, 0, 0));
            Assert.Equal(number, Line(play.Do("wait 0.03"), "DetectorNumber").Substring(16));
            Assert.Equal(pitch, hum.pitch, 0.01f);
            Assert.True(hum.isPlaying);
        }
        // At 14 units, past the 13 of the rows above, the readout is zero and the hum stops.
        GameManager.instance.SetGhostPosition(at + new Vector3(14, 0, 0));
        Assert.Equal("DetectorNumber: 0000", Line(play.Do("wait 0.03"), "DetectorNumber"));
        Assert.False(hum.isPlaying);

        GameManager.instance.SetGhostPosition(at + new Vector3(6.5f, 0, 0));
        play.Do("wait 0.03");
        // At half nearness the toggle's graphic is turned to 300 degrees about z; switching the
        // detector off resets it to identity, zeroes the readout and silences the hum.
        Assert.Equal(300, detector.toggle.targetGraphic.transform.rotation.eulerAngles.z, 0.1f);
        Assert.Equal("DetectorNumber: 0000", Line(play.Do("click DetectorSwitch"), "DetectorNumber"));
        Assert.Equal(Quaternion.identity, detector.toggle.targetGraphic.transform.rotation);
        Assert.False(hum.isPlaying);
    }

    [Fact]
    public void SaltHurtsOnlyAGhostInFrontSeenAndNearAndAHitGhostComesBackLater()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var salt = gm.toolsManager.m_Salt;
        var ghost = gm.enemyAi;
        var player = gm.player.transform;
        // Starts with four salts so the four counted throws below end at zero.
        salt.saltNumber = 4;
        play.Do("wait 1");

        gm.SetGhostPosition(new Vector3(0, 0, -2));
        // The first throw sounds and uses one salt; an immediate second throw neither sounds nor
        // uses one, so the count is 3.
        Assert.Contains("sounds: ghostShow, saltThrow", play.Do("key T"));
        Assert.DoesNotContain("saltThrow", play.Do("key T"));
        Assert.Equal(3, salt.saltNumber);
        play.Do("wait 1");
        // The throws with the ghost 3 units ahead, and then to the side after the player turns
        // toward the Door, each cost a salt and leave health at 100.
        gm.SetGhostPosition(new Vector3(0, 0, 3));
        play.Do("key T");
        player.position = new Vector3(-1.5f, 0, 0);
        play.Do("wait 1", "look Door");
        gm.SetGhostPosition(new Vector3(-3.8f, 0, 0));
        play.Do("key T");
        Assert.Equal(1, salt.saltNumber);
        Assert.Equal(100, ghost.Health);
        Assert.False(ghost.isHide);

        play.Do("wait 1");
        // Player at the origin with identity rotation and the ghost 2 units along z is the case
        // that hits.
        player.position = Vector3.zero;
        player.rotation = Quaternion.identity;
        gm.SetGhostPosition(new Vector3(0, 0, 2));
        var screen = play.Do("wait 0.03", "key T");
        Assert.Equal(0, salt.saltNumber);
        Assert.Contains("ghostHurt", screen);
        Assert.True(ghost.isHide);
        Assert.False(ghost.gameObject.activeSelf);

        // The hit ghost stays inactive for at least 14 s and is back by 15.5 s, within one unit of
        // startTrs and patrolling.
        play.Do("wait 14");
        Assert.False(ghost.gameObject.activeSelf);
        play.Do("wait 1.5");
        Assert.True(ghost.gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(gm.startTrs.position, ghost.transform.position), 0, 1);
        Assert.Equal(AIState.Patrol, ghost.actualState);

        // With no salt left, the throw key opens the store's free salt offer.
        Assert.Contains("[FreeSalt]", play.Do("key T"));
    }

    [Fact]
    public void TheStoreGrantsABatteryOrSaltOnlyForACompletedView()
    {
        using var play = new Play().ToLevel();
        var tools = GameManager.instance.toolsManager;
        // Opening the store stops time, and with no completed view the free offers give nothing.
        Assert.Contains("[FreeBattery] [FreeSalt] [CloseStore]", play.Do("click Store"));
        Assert.Equal(0, Time.timeScale);
        play.Do("click FreeBattery", "click FreeSalt");
        Assert.Equal(0, tools.m_FlashLight.power);
        Assert.Equal(0, tools.m_Salt.saltNumber);

        // Vungle.CompleteNextView makes the next view count as watched. The battery offer then
        // refills power to maxPower, and the salt offer adds exactly one.
        Vungle.CompleteNextView();
        play.Do("click FreeBattery");
        Assert.Equal(tools.m_FlashLight.maxPower, tools.m_FlashLight.power, 0.1f);
        Vungle.CompleteNextView();
        Assert.Contains("SaltCount: 1", play.Do("click FreeSalt"));
        // Closing the store removes its buttons and restores timeScale to 1.
        Assert.DoesNotContain("[CloseStore]", play.Do("click CloseStore"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndSoundResumeRestoresThemAndMenuGoesBackToTheStart()
    {
        using var play = new Play().ToLevel();
        // Pause zeroes both timeScale and listener volume, and Resume sets both back to 1.
        Assert.Contains("[Resume] [Menu]", play.Do("click Pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(GameStatus.Pause, GameManager.instance.gameStatus);
        play.Do("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(GameStatus.Play, GameManager.instance.gameStatus);

        // Menu reaches the Start scene within a frame and leaves timeScale at 1 rather than at the
        // paused 0.
        Assert.Contains("== Start ==", play.Do("click Pause", "click Menu", "wait 0.03"));
        Assert.Equal(1, Time.timeScale);
    }
}
