/*
 * Runs the level's scripted scares: the TV, the bath, the rocking chair, the whisper, the painting
 * and the coffin. It checks each one's horror status, sound, dialog line and ghost moves, and that
 * walk-in triggers do not fire twice. Calm resets the shared GameManager and ghost between scares
 * so the next one can start. The other tests show a walk-in scare held back while the ghost
 * follows the player, and salt on the ghost ending a running scare with its closing line.
 */
using UnityEngine;
using Xunit;

public class ScareTests
{
    /// <summary>Ends the scare as hiding would, without its closing line, and sends the ghost back to patrol.</summary>
    static void Calm(GameManager gm)
    {
        gm.horrorStatus = HorrorStatus.None;
        gm.SetGhostPosition(gm.startTrs.position);
        gm.enemyAi.followPlayer = false;
        gm.enemyAi.actualState = AIState.Patrol;
    }

    [Fact]
    public void EachScarePlaysOnceWithItsShotDialogSoundAndGhost()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var ghost = gm.enemyAi;

        var screen = play.Do("goto TVTrigger");
        Assert.Equal(HorrorStatus.TV, gm.horrorStatus);
        Assert.True(ghost.isHorror);
        // During the TV scare the touch pad is off and the camera animation runs.
        Assert.False(gm.touchPad.activated);
        Assert.True(gm.cameraAnimation.enabled);
        Assert.Contains("tvNoise", screen);
        Assert.True(Play.Find("TVLight").activeSelf);
        Assert.Contains("DialogText: The TV turned itself on...", play.Do("wait 2.5"));
        play.Do("wait 2.6");
        // About five seconds in, the TV light is off, touch control is back and the ghost stands
        // frozen at the player's ghostHorrorTrs point; two seconds later it is at TVGhostPoint,
        // and three more end its scare state.
        Assert.False(Play.Find("TVLight").activeSelf);
        Assert.True(gm.touchPad.activated);
        Assert.True(ghost.stopMove);
        Assert.Equal(gm.playerControl.ghostHorrorTrs.position, ghost.transform.position);
        play.Do("wait 2");
        Assert.Equal(Play.Find("TVGhostPoint").transform.position, ghost.transform.position);
        play.Do("wait 3");
        Assert.False(ghost.stopMove || ghost.isHorror);

        Calm(gm);
        Assert.Contains("splash", play.Do("goto YuShiTrigger"));
        Assert.Equal(HorrorStatus.YuShi, gm.horrorStatus);
        play.Do("wait 5.1");
        // After 5.1 seconds the bath corpse is hidden and the ghost stands at YuShiGhostPoint.
        Assert.False(Play.Find("YuShiCorpse").activeSelf);
        Assert.Equal(Play.Find("YuShiGhostPoint").transform.position, ghost.transform.position);
        play.Do("wait 3");
        Assert.False(ghost.isHorror);

        Calm(gm);
        Assert.Contains("creak", play.Do("goto RockerTrigger"));
        // The rocking chair plays its creak and line, and isHorror is already false after 2.1
        // seconds.
        Assert.Contains("DialogText: The chair is rocking by itself.", play.Do("wait 2.1"));
        Assert.False(ghost.isHorror);

        Calm(gm);
        Assert.Contains("whisper", play.Do("wait 3", "goto WhisperTrigger"));
        play.Do("wait 4.1");
        Assert.False(ghost.isHorror);

        Calm(gm);
        play.Do("goto Gallery", "wait 2");
        // The painting scare starts from tapping the frame rather than walking in, and is over by
        // about 13 seconds.
        Assert.Contains("hint: PaintingFrame", play.Do("look PaintingFrame"));
        play.Do("tap");
        Assert.Equal(HorrorStatus.Paiting, gm.horrorStatus);
        Assert.Contains("DialogText: The woman in the painting moved.", play.Do("wait 3"));
        play.Do("wait 10.1");
        Assert.False(ghost.isHorror);

        Calm(gm);
        play.Do("goto Gallery", "look CoffinLid", "tap");
        // The coffin shows its corpse on the tap and hides it again after 10.1 seconds.
        Assert.True(Play.Find("Corpse").activeSelf);
        play.Do("wait 10.1");
        Assert.False(Play.Find("Corpse").activeSelf);

        Calm(gm);
        // Walking into every walk-in trigger again plays no sound, so each of them fires once.
        foreach (var trigger in new[] { "TVTrigger", "YuShiTrigger", "RockerTrigger", "WhisperTrigger" })
            Assert.DoesNotContain("sounds", play.Do("goto Gallery", "goto " + trigger));
        Assert.False(ghost.isHorror);
    }

    [Fact]
    public void AWalkInScareWaitsForTheGhostToPatrol()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        // While followPlayer is set, walking into the TV trigger leaves the status at None; after
        // Calm returns the ghost to Patrol, the same trigger starts the TV scare, so the blocked
        // entry did not use it up.
        gm.enemyAi.followPlayer = true;
        play.Do("wait 0.03", "goto TVTrigger");
        Assert.Equal(HorrorStatus.None, gm.horrorStatus);
        Calm(gm);
        play.Do("goto Gallery", "wait 0.03", "goto TVTrigger");
        Assert.Equal(HorrorStatus.TV, gm.horrorStatus);
    }

    [Fact]
    public void HidingTheGhostShowsTheRunningScaresClosingLine()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        play.Do("goto YuShiTrigger", "wait 6");
        // With one salt, and the player two units behind the ghost on z facing +z, the ghost is
        // straight ahead; key T then hurts it, clears the status and shows the bath scare's
        // closing line.
        gm.toolsManager.m_Salt.saltNumber = 1;
        gm.player.transform.position = gm.ghost.transform.position + new Vector3(0, 0, -2);
        gm.player.transform.rotation = Quaternion.identity;
        play.Do("wait 0.03");
        Assert.Contains("ghostHurt", play.Do("key T"));
        Assert.Equal(HorrorStatus.None, gm.horrorStatus);
        Assert.Contains("DialogText: The bath is empty now.", play.Do("wait 2"));
    }
}
