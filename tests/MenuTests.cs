/*
 * Tests for the main menu and the level selection menu, driven through the player's click, key,
 * slide and wait commands and read back from saved prefs, the scene name, object activity and the
 * printed output. Each test launches or loads a scene, acts, then checks the result; the waits are
 * timed so the scene changes have finished. The selection tests share one helper that opens that
 * menu with a chosen saved progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void MenuOpensFromTheSavedPrefs()
    {
        // A saved music value of 1 means muted: the MusicOff button shows and the camera's audio
        // source is disabled.
        PlayerPrefs.SetInt("music", 1);
        PlayerPrefs.SetInt("UnlockedLevels", 4);
        Launch();
        Assert.True(Active("Canvas/MusicOff"));
        Assert.False(Active("Canvas/MusicOn"));
        Assert.True(Active("Canvas/SoundOn"));
        Assert.False(Active("Canvas/SoundOff"));
        // Saved progress counts the levels past the first, so 4 opens levels 1 to 5: 5/20 on the
        // label and 5/20 = 0.25 of the bar filled.
        Assert.Equal("5/20", Text("Canvas/topBar/progress/count"));
        Assert.Equal(0.25f, Fill("Canvas/topBar/progress"));
        Assert.False(Get<AudioSource>("Main Camera").enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayShowsLoadingThenLoadsTheSelectionMenu()
    {
        Launch();
        Do("click Play");
        Assert.Contains("sound click", Output);
        // After 0.5 s the loading screen is up, but at 2.4 s the scene is still MainMenu; it only
        // becomes SelectionMenu by 2.6 s.
        Do("wait 0.5");
        Assert.True(Active("Canvas/Loading"));
        Do("wait 1.9");
        Assert.Equal("MainMenu", Engine.scene);
        Do("wait 0.2");
        Assert.Equal("SelectionMenu", Engine.scene);
    }

    [Fact]
    public void ExitDialogOpensOnEscapeClosesOnNoAndQuitsOnYes()
    {
        Launch();
        // Two presses of Escape still play the dialog sound only once.
        Do("key Escape", "key Escape");
        Assert.True(Active("Canvas/Dialoges/Exit"));
        Assert.Single(Output.Split('\n'), l => l == "sound dialog");
        // After the dialog has been open a while, time is paused at scale 0; No resumes it at 1.
        Do("wait 1.1");
        Assert.Equal(0, Time.timeScale);
        Do("click No", "wait 0.4");
        Assert.False(Active("Canvas/Dialoges"));
        Assert.Equal(1, Time.timeScale);
        // Quit, then No after only 0.2 s, must still leave time running once things settle.
        Do("click Quit", "wait 0.2", "click No", "wait 2");
        Assert.Equal(1, Time.timeScale);
        Do("click Quit", "click Yes");
        Assert.True(Engine.quit);
        Assert.EndsWith("quit\n", Output);
    }

    [Fact]
    public void SettingsSetTheQualityAndBothMenusReadItBack()
    {
        Launch();
        // The slider value is snapped before it is stored: 0.8 gives quality level 4, and 0.6
        // gives 0.5 and level 2.
        Do("click Settings", "slide Quality 0.8");
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Do("slide Quality 0.6", "click Close");
        Assert.Equal(0.5f, Get<Slider>("Canvas/Dialoges/Setting/Quality").value);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("quality"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // The selection menu's settings slider reads the same saved value, and its changes carry
        // back to the main menu.
        Do("click Play", "wait 2.6");
        Assert.Equal(0.5f, Get<Slider>("Canvas/Setting/Quality").value);
        Do("click Settings", "slide Quality 0.75", "click Close");
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("quality"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.False(Active("Canvas/Setting"));
        Do("click Back", "wait 2.5", "click Settings");
        Assert.Equal(0.9f, Get<Slider>("Canvas/Dialoges/Setting/Quality").value);
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("quality"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void QualitySnapsAtTheRangeEdges()
    {
        Launch();
        // Each row is the slid value, the stored value and the quality level: up to 0.3 stores 0
        // and level 0, 0.31 to 0.69 store 0.5 and level 2, and 0.7 or more stores 0.9 and level 4.
        foreach (var (value, snapped, level) in new[] { (0.3f, 0f, 0), (0.31f, 0.5f, 2), (0.69f, 0.5f, 2), (0.7f, 0.9f, 4) })
        {
            Do("click Settings", "slide Quality " + value, "click Close");
            Assert.Equal(snapped, PlayerPrefs.GetFloat("quality"));
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
    }

    [Fact]
    public void MusicAndSoundTogglesFlipThePrefsInBothMenus()
    {
        Launch();
        // The On buttons write 1 to the prefs, and the Off buttons in the selection menu write 0
        // and turn the camera audio back on.
        Do("click MusicOn", "click SoundOn");
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.True(Active("Canvas/MusicOff"));
        Assert.True(Active("Canvas/SoundOff"));
        Assert.False(Active("Canvas/SoundOn"));
        Assert.False(Get<AudioSource>("Main Camera").enabled);
        Do("click Play", "wait 2.6", "click MusicOff", "click SoundOff");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.True(Active("Canvas/MusicOn"));
        Assert.True(Active("Canvas/SoundOn"));
        Assert.True(Get<AudioSource>("Main Camera").enabled);
    }

    [Fact]
    public void StoreLinksOpenTheirUrls()
    {
        Launch();
        Do("click RateUs", "click MoreApps", "wait 0.4");
        Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.app\n", Output);
        Assert.Contains("open https://play.google.com/store/apps/developer?id=Example+Developer\n", Output);
        Do("click Play", "wait 2.6", "click RateUs", "click MoreGames");
        // RateUs in the selection menu and MoreGames there both open the same store page, so the
        // line is printed twice.
        Assert.Equal(2, Output.Split('\n').Count(l => l == "open https://play.google.com/store/apps/details?id=com.example.racinggame"));
    }
}

public class SelectionMenuTests : GameTest
{
    /// <summary>
    /// Sets the saved progress, starts the game and clicks Play; 2.6 s is long enough for the
    /// selection menu to load.
    /// </summary>
    static void Open(int unlocked)
    {
        PlayerPrefs.SetInt("UnlockedLevels", unlocked);
        Launch();
        Do("click Play", "wait 2.6");
    }

    [Fact]
    public void SavedLevelsAreUnlockedAndTheNextOffersAVideo()
    {
        Open(3);
        for (int i = 1; i <= 4; i++) Assert.False(Active("Canvas/Screen1/Level" + i + "/Lock"));
        Assert.True(Active("Canvas/Screen1/Level5/Lock"));
        // Only the first locked level, here level 5, offers the video unlock.
        Assert.True(Active("Canvas/Screen1/Level5/wv"));
        Assert.False(Active("Canvas/Screen1/Level6/wv"));
        Assert.Equal("4/20", Text("Canvas/topBar/progress/count"));
        Assert.Equal(0.2f, Fill("Canvas/topBar/progress"));
    }

    [Fact]
    public void ProgressIsKeptAtNineteenAndNothingUnlocksPastIt()
    {
        // A saved value past 19 is cut back to 19, the last level's index, which shows as 20/20
        // with a full bar.
        Open(25);
        Assert.Equal(19, PlayerPrefs.GetInt("UnlockedLevels"));
        Assert.False(Active("Canvas/Screen2/Level20/Lock"));
        Assert.Equal("20/20", Text("Canvas/topBar/progress/count"));
        Assert.Equal(1f, Fill("Canvas/topBar/progress"));
        // A video reward at the cap does not raise progress past 19.
        SelectionMenuManager.instance.OnVideoReward();
        Assert.Equal(19, PlayerPrefs.GetInt("UnlockedLevels"));
        Do("click Back", "wait 2.5");
        Assert.Equal(1f, Fill("Canvas/topBar/progress"));
    }

    [Fact]
    public void ALevelStoresItsNumberAndLoadsGamePlay()
    {
        Open(1);
        Do("click Level2", "wait 0.3");
        // Level numbers are stored zero-based, so Level2 saves 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(Active("Canvas/Loading"));
        Do("wait 1.1");
        Assert.Equal("GamePlay", Engine.scene);
        Assert.True(Active("levels/Level2"));
    }

    [Fact]
    public void EscapeOrBackReturnsToTheMainMenu()
    {
        Open(0);
        Do("key Escape", "wait 0.1");
        Assert.True(Active("Canvas/Loading"));
        Do("wait 2.3");
        Assert.Equal("MainMenu", Engine.scene);
        Do("click Play", "wait 2.6", "click Back", "wait 2.4");
        // Three main menu loads: the first launch, the return on Escape and the return on Back.
        Assert.Equal(3, Output.Split('\n').Count(l => l == "scene MainMenu"));
    }

    [Fact]
    public void ArrowsSlideTheLevelScreens()
    {
        Open(0);
        Do("click Right", "wait 0.6");
        Assert.True(Active("Canvas/Screen2"));
        // -110 is the on-screen x of a level screen; -2000 and 1766 are the off-screen positions
        // on the left and the right.
        Assert.Equal(-110, Get<RectTransform>("Canvas/Screen2").anchoredPosition.x);
        Assert.Equal(-2000, Get<RectTransform>("Canvas/Screen1").anchoredPosition.x);
        Do("click Right", "click Left", "wait 0.6");
        Assert.Equal(-110, Get<RectTransform>("Canvas/Screen1").anchoredPosition.x);
        Assert.Equal(1766, Get<RectTransform>("Canvas/Screen2").anchoredPosition.x);
        // After leaving with Screen2 shown and coming back, Right still slides to Screen2.
        Do("click Right", "click Back", "wait 2.5", "click Play", "wait 2.6", "click Right", "wait 0.6");
        Assert.True(Active("Canvas/Screen2"));
    }

    [Fact]
    public void AWatchedVideoUnlocksTheNextLevel()
    {
        Open(0);
        // Watching the reward ad raises progress by one, moving the video offer on to the next
        // level.
        Do("click wv");
        Assert.Contains("ad REWARD_AD shown", Output);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevels"));
        Assert.False(Active("Canvas/Screen1/Level2/Lock"));
        Assert.False(Active("Canvas/Screen1/Level2/wv"));
        Assert.True(Active("Canvas/Screen1/Level3/wv"));
    }

    [Fact]
    public void WithNoVideoReadyTheNoticeOpensAndOkClosesIt()
    {
        // The selection scene is loaded directly, without launching the main menu first; here the
        // click opens the notice instead of showing an ad, and the saved progress stays at 0.
        Scenes.Register();
        Engine.Load("SelectionMenu");
        Do("wait 0.1", "click wv");
        Assert.True(Active("Canvas/NoVideo"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedLevels"));
        Do("click OK");
        Assert.False(Active("Canvas/NoVideo"));
    }
}
