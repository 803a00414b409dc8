/*
 * Covers the start menu: the sound toggle and its saved value, when Continue appears and where it
 * leads, and the intro pages typed one letter at a time. It also covers the question New Game asks
 * before wiping a save, the More Games ad, and the loading screen's progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void SoundIsOnByDefaultAndTheChoiceIsKeptForTheNextStart()
    {
        using var play = new Play();
        Assert.Contains("[Sound: on]", play.Do("wait 0.1"));
        Assert.Equal(1, AudioListener.volume);
        play.Do("click Sound");
        Assert.Equal(0, AudioListener.volume);
        // Sound is stored as 1 once muted, and a restart reads it back as off with volume 0.
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));

        var again = play.Restart();
        Assert.Contains("[Sound: off]", again.Do("wait 0.1"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void ContinueShowsOnlyOnceTheLevelIntroIsFinishedAndLeadsToTheLevel()
    {
        using var play = new Play();
        // Merely starting the intro does not bring Continue; it appears only on a restart after
        // StartGame has closed the intro.
        Assert.DoesNotContain("[Continue]", play.Do("wait 0.1"));
        play.Do("click NewGame", "click StartGame", "wait 0.5");
        Assert.DoesNotContain("[Continue]", play.Restart().Do("wait 0.1"));

        play.Do("click NewGame", "click StartGame", "wait 0.5", "click StartGame");
        var again = play.Restart();
        Assert.Contains("[Continue]", again.Do("wait 0.1"));
        // levelName is cleared first so that the assertion shows Continue itself sets it.
        StartManager.levelName = null;
        Assert.Contains("== Loading ==", again.Do("click Continue"));
        Assert.Equal("MainLevel", StartManager.levelName);
    }

    [Fact]
    public void NewGameTypesTheIntroPagesOneLetterAtATime()
    {
        using var play = new Play();
        play.Do("click NewGame");
        Assert.True(Play.Find("Intro").activeInHierarchy);
        // Next shows the first letter at once, and the whole line is there after three seconds.
        Assert.Contains("DialogText: M\n", play.Do("click Next"));
        Assert.Contains("DialogText: My sister went into the old house.\n", play.Do("wait 3"));
        Assert.Contains("DialogText: S\n", play.Do("click Next"));
        Assert.Contains("DialogText: She never came back.\n", play.Do("wait 3"));
    }

    [Fact]
    public void NewGameWithASaveAsksBeforeWipingIt()
    {
        using var play = new Play();
        play.ToLevel();
        var again = play.Restart();
        again.Do("click NewGame");
        Assert.True(Play.Find("WipeQuestion").activeInHierarchy);
        again.Do("click No");
        Assert.False(Play.Find("WipeQuestion").activeInHierarchy);
        // No keeps FirstLoad at 1; Yes resets it to 0 and hides Continue, and New Game then opens
        // the intro directly.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstLoad"));

        again.Do("click NewGame");
        var screen = again.Do("click Yes");
        Assert.DoesNotContain("[Continue]", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstLoad"));
        Assert.Contains("DialogText: M\n", again.Do("click NewGame", "click Next"));
    }

    [Fact]
    public void MoreGamesPlaysTheDefaultPlacement()
    {
        using var play = new Play();
        play.Do("wait 0.1", "click MoreGames");
        Assert.Contains("Ad DEFAULT_PLACEMENT_ID is starting", play.Log.ToString());
    }

    [Fact]
    public void LoadingShowsItsProgressThenLoadsTheLevel()
    {
        using var play = new Play();
        play.Do("click NewGame", "click StartGame");
        var shown = new System.Collections.Generic.List<int>();
        // Polls while the Loading scene is current, reading its percentage text after each
        // 0.03-second step.
        while (Engine.sceneName == "Loading")
        {
            var text = Play.Get<Text>("Progress").text;
            Assert.EndsWith("%", text);
            shown.Add(int.Parse(text.TrimEnd('%')));
            play.Do("wait 0.03");
        }
        Assert.Equal("MainLevel", Engine.sceneName);
        Assert.True(shown.Count > 3);
        // The percentages never go down, and the last one shown lies between 80 and 100 before
        // MainLevel takes over.
        Assert.Equal(shown.OrderBy(p => p), shown);
        Assert.InRange(shown[^1], 80, 100);
    }
}
