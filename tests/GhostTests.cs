/*
 * xUnit tests of the ghost's behaviour in a running level, each driven by its own Play. Moves are
 * set up through SetGhostPosition and direct transform writes, then play advances in 0.03 s waits.
 * The tests check the ghost's state, its agent's destination among waypoints W0 to W2, and what
 * the screen text and log show. They cover patrol order, chasing, strikes, flicker, the player's
 * death, and hiding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GhostTests
{
    /// <summary>
    /// Index of the waypoint nearest to p; OrderBy is stable, so a tie goes to the lower index.
    /// </summary>
    static int Nearest(Vector3 p) =>
        Enumerable.Range(0, 3).OrderBy(i => Vector3.Distance(p, Play.Find("W" + i).transform.position)).First();

    [Theory]
    [InlineData(false, "1,2,0,1")]
    [InlineData(true, "1,2,1,0")]
    public void TheGhostPatrolsItsWaypointsInOrderWaitingAtEachWithTheMusicSpacedOut(bool pingPong, string order)
    {
        using var play = new Play().ToLevel();
        var ghost = GameManager.instance.enemyAi;
        ghost.waypointPingPong = pingPong;
        // The first entry is the waypoint the ghost heads for at the start; later entries are
        // added only when the destination moves to a different waypoint.
        var visited = new List<int> { Nearest(ghost.agent.destination) };
        var music = new List<float>();
        bool waited = false;
        // Runs up to 2400 frames of 0.03 s, about 72 s of play, and stops early once four
        // waypoints and two music cues are seen.
        for (int i = 0; i < 2400 && (visited.Count < 4 || music.Count < 2); i++)
        {
            if (play.Do("wait 0.03").Contains("patrolMusic")) music.Add(Time.time);
            // Records whether the agent ever stood still, which shows a wait at some waypoint.
            waited |= ghost.agent.velocity == Vector3.zero;
            int next = Nearest(ghost.agent.destination);
            if (next != visited[^1]) visited.Add(next);
        }
        // Without ping-pong the order wraps from 2 back to 0; with it the ghost turns back at 2
        // and goes 1 then 0.
        Assert.Equal(order, string.Join(",", visited.Take(4)));
        Assert.True(waited);
        Assert.True(music.Count >= 2);
        // Each music cue falls at least 20 s after the one before.
        Assert.All(music.Zip(music.Skip(1)), p => Assert.True(p.Second - p.First >= 20));
    }

    [Fact]
    public void TheGhostStartsFromTheWaypointAfterTheNearest()
    {
        using var play = new Play().ToLevel();
        var ghost = GameManager.instance.enemyAi;
        ghost.transform.position = Play.Find("W1").transform.position;
        // Standing on W1 makes it head for W2, and standing near W0 makes it head for W1: the
        // waypoint after the nearest.
        ghost.GetCloserWaypoint();
        Assert.Equal(2, Nearest(ghost.agent.destination));
        ghost.transform.position = Play.Find("W0").transform.position + new Vector3(1, 0, 0);
        ghost.GetCloserWaypoint();
        Assert.Equal(1, Nearest(ghost.agent.destination));
    }

    [Fact]
    public void TheGhostChasesAPlayerItSeesWithinItsAwareness()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var ghost = gm.enemyAi;
        // At 20 units away the ghost keeps patrolling.
        gm.SetGhostPosition(new Vector3(0, 0, 20));
        play.Do("wait 0.03");
        Assert.Equal(AIState.Patrol, ghost.actualState);

        gm.player.transform.position = new Vector3(-1.5f, 0, 0);
        // At 6.5 units along x from the player it neither sees the player nor chases.
        gm.SetGhostPosition(new Vector3(-8, 0, 0));
        play.Do("wait 0.03");
        Assert.Equal(AIState.Patrol, ghost.actualState);
        Assert.False(ghost.playerIsVisible);

        // At 8 units along z from the player it switches to chasing and then gains more than one
        // unit in a second.
        gm.SetGhostPosition(new Vector3(-1.5f, 0, 8));
        play.Do("wait 0.03");
        Assert.Equal(AIState.ChasingPlayer, ghost.actualState);
        Assert.True(ghost.followPlayer);
        var before = Vector3.Distance(ghost.transform.position, gm.player.transform.position);
        play.Do("wait 1");
        Assert.True(Vector3.Distance(ghost.transform.position, gm.player.transform.position) < before - 1);
    }

    [Fact]
    public void TheGhostStrikesOnlyWhenFacingThePlayerAndAtMostEveryFireRate()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        play.Do("wait 1");
        // The ghost is put 2 units along z with identity rotation, and attacking begins at once
        // while health is still 100.
        gm.SetGhostPosition(new Vector3(0, 0, 2));
        gm.enemyAi.transform.rotation = Quaternion.identity;
        play.Do("wait 0.03");
        Assert.Equal(AIState.Attacking, gm.enemyAi.actualState);
        Assert.Equal(100, gm.playerControl.m_Health);
        // Each strike takes 30 health. The second lands after 1 s but by 1.5 s, which sets a gap
        // between strikes.
        play.Do("wait 0.5");
        Assert.Equal(70, gm.playerControl.m_Health);
        play.Do("wait 0.5");
        Assert.Equal(70, gm.playerControl.m_Health);
        play.Do("wait 0.5");
        Assert.Equal(40, gm.playerControl.m_Health);
    }

    [Fact]
    public void TheGhostFlickersOnlyWhileFarFromThePlayer()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var model = Play.Find("GhostModel");
        bool hidden = false;
        // Over about 9 s at a distance, the model is hidden at least once; at 3 units it stays
        // shown for all 60 frames checked.
        for (int i = 0; i < 300; i++) { play.Do("wait 0.03"); hidden |= !model.activeSelf; }
        Assert.True(hidden);

        gm.SetGhostPosition(new Vector3(0, 0, 3));
        for (int i = 0; i < 60; i++)
        {
            play.Do("wait 0.03");
            Assert.True(model.activeSelf);
        }
    }

    [Fact]
    public void AtNoHealthThePlayerFallsTowardTheGhostAndTheMenuLoadsSixSecondsLater()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        var player = gm.playerControl;
        play.Do("goto GhostYard");
        // Waits up to 900 frames (about 27 s) for health to reach zero in the ghost's yard.
        for (int i = 0; i < 900 && player.m_Health > 0; i++) play.Do("wait 0.03");
        // At zero health the control panel is already hidden but the player is not yet dead;
        // death, the dead status, its text and sound, and the ad start follow within 0.5 s.
        Assert.False(gm.controlPanel.activeSelf);
        Assert.False(player.isDead);

        var screen = play.Do("wait 0.5");
        Assert.True(player.isDead);
        Assert.Equal(GameStatus.Dead, gm.gameStatus);
        Assert.Contains("DeathText: You are dead.", screen);
        Assert.Contains("death", screen);
        Assert.Contains("Ad DEFAULT_PLACEMENT_ID is starting", play.Log.ToString());
        play.Do("wait 0.3");
        // By 0.3 s later, the camera's rotation is within one degree of deadTrs.
        Assert.InRange(Quaternion.Angle(player.deadTrs.rotation, gm.cameraMain.transform.rotation), 0, 1);
        // The scene is still MainLevel 5.4 s after that check point and is Start by 6.2 s.
        play.Do("wait 5.1");
        Assert.Equal("MainLevel", Engine.sceneName);
        play.Do("wait 0.8");
        Assert.Equal("Start", Engine.sceneName);
    }

    [Fact]
    public void HidingStopsTheGhostEndsTheScareAndLeavingPutsThePlayerAtTheExit()
    {
        using var play = new Play().ToLevel();
        var gm = GameManager.instance;
        // Picking up the flashlight and standing in the TV trigger for 5.1 s sets the TV scare,
        // which hiding is then tested against.
        play.Do("look FlashlightPickup", "tap", "wait 1.1", "goto TVTrigger", "wait 5.1");
        Assert.Equal(HorrorStatus.TV, gm.horrorStatus);

        Assert.Contains("hint: HideBox", play.Do("goto HideExit", "look HideBox"));
        // Hiding moves the player to HideSpot, swaps the tools for the exit button, turns the
        // light off and stops the ghost from attacking or following; the dialog line appears 2 s
        // in.
        var screen = play.Do("tap");
        Assert.Equal(Play.Find("HideSpot").transform.position, gm.player.transform.position);
        Assert.Contains("[ExitBox]", screen);
        Assert.DoesNotContain("[Tools]", screen);
        Assert.False(gm.toolsManager.m_FlashLight.flashLight.activeSelf);
        Assert.True(gm.enemyAi.doNotAttackPlayer);
        Assert.False(gm.enemyAi.followPlayer);
        Assert.Contains("DialogText: It's gone quiet again.", play.Do("wait 2"));

        // Leaving puts the player at HideExit and brings back the tools and the light.
        screen = play.Do("wait 3", "click ExitBox");
        Assert.Equal(Play.Find("HideExit").transform.position, gm.player.transform.position);
        Assert.Contains("[Tools]", screen);
        Assert.True(gm.toolsManager.m_FlashLight.flashLight.activeSelf);

        // Once out, a ghost 8 units away along z chases again.
        gm.SetGhostPosition(gm.player.transform.position + new Vector3(0, 0, 8));
        play.Do("wait 0.03");
        Assert.Equal(AIState.ChasingPlayer, gm.enemyAi.actualState);
    }
}
