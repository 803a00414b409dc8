/*
 * Follows the level's opening on a first run and on a later one. On a first run, the intro pages
 * type out while the ghost and its navigation agent stay disabled until StartGame is clicked. A
 * restart over the same saved settings goes straight into play.
 */
using UnityEngine;
using Xunit;

public class LevelStartTests
{
    [Fact]
    public void FirstRunTypesTheIntroWithTheGhostFrozenUntilStartGame()
    {
        using var play = new Play();
        play.Do("click NewGame", "click StartGame", "wait 0.5");
        var ghost = Play.Get<EnemyAI>("Ghost");
        Assert.False(ghost.enabled);
        Assert.False(ghost.agent.enabled);
        Assert.Contains("DialogText: My sister went into the old house.", play.Do("click Next", "wait 3"));
        Assert.Equal(GameStatus.Dialog, GameManager.instance.gameStatus);
        // FirstLoad is still 0 while the intro runs and becomes 1 only after StartGame, which is
        // what lets the later run skip the intro.
        Assert.Equal(0, PlayerPrefs.GetInt("FirstLoad"));

        var screen = play.Do("click StartGame");
        Assert.DoesNotContain("[StartGame]", screen);
        Assert.Contains("[Tools]", screen);
        Assert.True(ghost.enabled && ghost.agent.enabled);
        Assert.Equal(GameStatus.Play, GameManager.instance.gameStatus);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstLoad"));
        Assert.Contains("DialogText: Salt hurts ghosts.", play.Do("goto Storeroom", "look SaltPickup", "tap", "wait 3"));
    }

    [Fact]
    public void LaterRunsSkipTheIntro()
    {
        using var play = new Play();
        play.ToLevel();
        // Restart keeps the same prefs file, so ToLevel finds Continue active and takes that path.
        var again = play.Restart().ToLevel();
        var screen = again.Do("wait 0.1");
        Assert.DoesNotContain("[StartGame]", screen);
        Assert.Contains("[Tools]", screen);
        Assert.Equal(GameStatus.Play, GameManager.instance.gameStatus);
        Assert.True(Play.Get<EnemyAI>("Ghost").enabled);
    }
}
