/*
 * Plays levels of the GamePlay scene and checks the timer, fuel, health, the revive and result
 * dialogs, parking, level unlocking and the gadgets of single levels. xUnit builds a new
 * LevelTests for each Fact, so the constructor's Launch gives every test a fresh game before it
 * sets prefs or starts a level. Health, fuel and the revive and result methods are reached through
 * GameManager's static fields and GameManager.obj, and progress is read from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    const string Objective = "Canvas/objectiveDialoge/panel/";

    public LevelTests() => Launch();

    /// <summary>
    /// Each wall hit costs 5 health (100 goes to 95 below), so Crash(20), or one hit followed by
    /// Crash(19), takes health to 0 and opens the revive dialog. The short wait lets the hits take
    /// effect.
    /// </summary>
    static void Crash(int times)
    {
        for (int i = 0; i < times; i++) Do("hit Car Wall");
        Do("wait 0.1");
    }

    [Fact]
    public void LevelStartsFrozenAndTypesItsObjective()
    {
        // Four unlocked levels are stored before Play so that Level5 can be chosen from the menu.
        PlayerPrefs.SetInt("UnlockedLevels", 4);
        Do("click Play", "wait 2.6", "click Level5", "wait 2.4");
        // The arguments are in StartsWith's expected-first order, so this checks that the text
        // typed so far is a prefix of the full objective.
        Assert.StartsWith(Text(Objective + "objective"), "Park the car in reverse position");
        Assert.NotEqual("", Text(Objective + "objective"));
        // Close stays disabled until the typing finishes.
        Assert.False(Get<Button>(Objective + "Close").interactable);
        Do("wait 2");
        Assert.Equal("Park the car in reverse position", Text(Objective + "objective"));
        Assert.True(Get<Button>(Objective + "Close").interactable);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Active("levels/Level5"));
        Assert.False(Active("levels/Level1"));
        Assert.True(Active("Canvas/levelno/bar/fill/5"));
        // Level 5 of 20 gives a fill of 5 / 20 = 0.25, and level 20 gives 1.
        Assert.Equal(0.25f, Fill("Canvas/levelno/bar/fill"));
        Assert.Same(Find("levels/Level5/Car"), Get<RCC_Camera>("RCCCamera").playerCar);
        Assert.Same(Find("levels/Level5/Car"), Get<bl_MiniMap>("Canvas/MiniMap").target);
        Assert.Equal("Reverse", Text("Canvas/mode/label"));
        // The needle angle equals GameManager.fuel, which starts at 270.
        Assert.Equal(270, Find("Canvas/fuelneedle").transform.eulerAngles.z);
        Assert.Equal("Time: 02 : 59", Get<timeReverse>("Canvas/timer").getTime());
    }

    [Fact]
    public void CloseStartsTheCountdownAndTime()
    {
        StartLevel(1);
        Do("click Close");
        Assert.True(Active("Canvas/fade"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("Canvas/objectiveDialoge"));
        Do("wait 0.6");
        Assert.False(Active("Canvas/fade"));
        // After Close, 0.6 s off the level 1 limit reads 01 : 29.
        Assert.Equal("Time: 01 : 29", Text("Canvas/timer"));
    }

    [Fact]
    public void CountdownBlinksUnderThirtySecondsAndItsEndOffersATimeRevive()
    {
        Drive(1);
        // From 01 : 29, another 59.6 s brings the display down to 00 : 29, below thirty seconds,
        // where the text starts blinking between alpha 0 and alpha 1.
        Do("wait 59.6");
        Assert.Equal("Time: 00 : 29", Text("Canvas/timer"));
        Assert.Equal(0, Get<Text>("Canvas/timer").color.a);
        Do("wait 0.3");
        Assert.Equal(1, Get<Text>("Canvas/timer").color.a);
        Do("wait 29");
        Assert.Equal("Time: 00 : 00", Text("Canvas/timer"));
        Assert.Equal("Revive Your Time", Text("Canvas/Dialoges/WatchVideo/msg"));
        Do("click nowTime");
        Assert.False(Active("Canvas/Dialoges"));
        // A time revive sets the minutes back to 1, so 0.6 s later the timer reads 01 : 29 again.
        Assert.Equal(1, Get<timeReverse>("Canvas/timer").minutes);
        Do("wait 0.6");
        Assert.Equal("Time: 01 : 29", Text("Canvas/timer"));
    }

    [Fact]
    public void SpeedMovesTheMeterAndBurnsFuelUpToAFuelRevive()
    {
        Drive(1);
        Do("drive 50", "wait 1");
        // At 50 kph the meter reads 0.5.
        Assert.Equal(0.5f, Get<Slider>("Canvas/kphMeter").value);
        // Fuel rises from 270 as it burns. After about a second at 50 kph it lies just above 273.
        Assert.InRange(GameManager.fuel, 272.9f, 273.2f);
        Assert.Equal(GameManager.fuel, Find("Canvas/fuelneedle").transform.eulerAngles.z);
        Do("drive 200", "wait 15");
        // Fuel reaching 450 opens the fuel revive, and the revive puts it back near 270.
        Assert.True(GameManager.fuel >= 450);
        Assert.Equal("Revive Your Fuel", Text("Canvas/Dialoges/WatchVideo/msg"));
        Do("click nowFuel");
        Assert.InRange(GameManager.fuel, 270, 270.5f);
        Assert.False(Active("Canvas/Dialoges"));
    }

    [Fact]
    public void CrashesCostHealthButTheRoadDoesNot()
    {
        Drive(1);
        Do("hit Car Road");
        // Hitting the road costs nothing. Only the wall hit below lowers health.
        Assert.Equal(100, GameManager.health);
        Do("hit Car Wall");
        Assert.Equal(95, GameManager.health);
        Assert.Contains("vibrate", Output);
        Assert.True(Active("Canvas/fadeRed"));
        Do("wait 0.3");
        Assert.False(Active("Canvas/fadeRed"));
        // 95 out of 100 health gives a fill of 0.95.
        Assert.Equal(0.95f, Fill("Canvas/healthBar/health"));
        Crash(19);
        Assert.True(Active("Canvas/Dialoges/WatchVideo/nowHealth"));
        Assert.Equal("Revive Your Health", Text("Canvas/Dialoges/WatchVideo/msg"));
    }

    [Fact]
    public void AWatchedVideoRevivesAndPlayGoesOn()
    {
        Drive(1);
        Crash(20);
        Do("wait 1");
        // The revive bar drains while the dialog waits. It is below 0.7 after 1 s, and at 2.4 s
        // the level has failed.
        Assert.True(Fill("Canvas/Dialoges/WatchVideo/filler") < 0.7f);
        Do("click nowHealth");
        Assert.Contains("ad REWARD_AD shown", Output);
        Assert.Equal(100, GameManager.health);
        Assert.False(Active("Canvas/Dialoges"));
        Assert.Equal(1, Fill("Canvas/Dialoges/WatchVideo/filler"));
        Do("hit Car Wall", "wait 0.1");
        // Health was reset to 100, so one more hit gives 0.95 again.
        Assert.Equal(0.95f, Fill("Canvas/healthBar/health"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LaterFailsTheLevel()
    {
        Drive(1);
        Crash(20);
        Do("click Later");
        Assert.True(Active("Canvas/Dialoges/LevelFailed"));
        Assert.Equal("Level 1: Bad Luck", Text("Canvas/Dialoges/LevelFailed/t/level"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("ad INTERSTITIAL shown", Output);
    }

    [Fact]
    public void ReviveEndsInFailureWhenItsCountdownRunsOutOrNoVideoIsReady()
    {
        Drive(1);
        Crash(20);
        Do("wait 2.4");
        Assert.True(Active("Canvas/Dialoges/LevelFailed"));
        Do("click Restart", "wait 6", "click Close");
        // With auto reload off, the single rewarded video is used by the first nowHealth. The
        // second nowHealth finds none, so NoVideo appears, and LevelFailed follows only after OK.
        Tapdaq.TDSettings.getInstance().autoReloadAds = false;
        Crash(20);
        Do("click nowHealth");
        Crash(20);
        Do("click nowHealth", "wait 3");
        Assert.True(Active("Canvas/NoVideo"));
        Assert.False(Active("Canvas/Dialoges/LevelFailed"));
        Do("click OK");
        Assert.False(Active("Canvas/NoVideo"));
        Assert.True(Active("Canvas/Dialoges/LevelFailed"));
    }

    [Fact]
    public void ReviveOfAnUnknownNameOnlyClosesTheDialogAndAPendingReviveBlocksCompletion()
    {
        Drive(1);
        Crash(20);
        // "Health" is not one of the names the method acts on, so it only closes the dialog and
        // health stays 0.
        GameManager.obj.afterWatchVideo("Health");
        Assert.False(Active("Canvas/Dialoges"));
        Assert.Equal(0, GameManager.health);
        // While a revive is pending, completing the level neither opens a dialog nor unlocks a
        // level.
        GameManager.obj.levelCompleteMethod(true);
        Assert.False(Active("Canvas/Dialoges"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnlockedLevels"));
    }

    [Fact]
    public void StayingInTheZoneParksAndUnlocksTheNextLevel()
    {
        Drive(1);
        Do("enter Parking Car", "wait 1");
        Assert.True(Active("Canvas/parkingSign"));
        // Staying in the zone fills the sign. It is under half full after 1 s and complete after
        // 2.3 s. Leaving resets the fill to 0.
        Assert.InRange(Fill("Canvas/parkingSign"), 0.4f, 0.5f);
        Assert.True(Find("levels/Level1/Parking").transform.localScale.x < 1);
        Do("exit Parking Car");
        Assert.False(Active("Canvas/parkingSign"));
        Assert.Equal(0, Fill("Canvas/parkingSign"));
        // Entering the zone front first shows the wrong-way sign.
        Do("enter Parking Front", "wait 0.1");
        Assert.True(Active("Canvas/wrongWay"));
        Do("exit Parking Front");
        Assert.False(Active("Canvas/wrongWay"));
        Do("enter Parking Car", "wait 2.3");
        Assert.True(Active("Canvas/Dialoges/LevelComplete"));
        Assert.Equal("Level 1: Well Played", Text("Canvas/Dialoges/LevelComplete/t/level"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevels"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void OnlyTheHighestUnlockedLevelUnlocksAndOnlyTheFirstResultShows()
    {
        PlayerPrefs.SetInt("UnlockedLevels", 3);
        Drive(1);
        Do("enter Parking Car", "wait 2.3");
        // Completing level 1 with 3 already unlocked leaves the stored value at 3, so the value
        // never goes down.
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevels"));
        // A fail after the level is complete shows no second result dialog.
        GameManager.obj.levelFailMethod(true);
        Assert.False(Active("Canvas/Dialoges/LevelFailed"));
    }

    [Fact]
    public void TheLastLevelGetsTheFinalDialogAndAFullBar()
    {
        Drive(20);
        Assert.Equal(1f, Fill("Canvas/levelno/bar/fill"));
        Do("enter Parking Car", "wait 2.3");
        Assert.True(Active("Canvas/Dialoges/LevelCompleteFinal"));
        Assert.False(Active("Canvas/Dialoges/LevelComplete"));
        Assert.Equal("Level 20: Well Played", Text("Canvas/Dialoges/LevelCompleteFinal/t/level"));
        Assert.Equal(19, PlayerPrefs.GetInt("UnlockedLevels"));
        Do("click RateUs", "click MoreGames");
        // RateUs and MoreGames each open the same store page, so the page is logged twice.
        Assert.Equal(2, Output.Split('\n').Count(l => l == "open https://play.google.com/store/apps/details?id=com.example.drivinggame"));
    }

    [Fact]
    public void PauseShowsTheLevelAndObjectiveAndStopsTime()
    {
        Drive(1);
        Do("click Pause");
        Assert.Equal("Level 1: Playing", Text("Canvas/Dialoges/PauseD/t/level"));
        Assert.Equal("Park the car at river side road.", Text("Canvas/Dialoges/PauseD/msg"));
        Assert.Equal(0, Time.timeScale);
        Do("click Resume");
        Assert.False(Active("Canvas/Dialoges/PauseD"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextRestartAndHomeLoadTheirScenes()
    {
        Drive(1);
        Do("enter Parking Car", "wait 2.3", "click Next", "wait 1");
        // LevelNo 1 goes with levels/Level2 after Next from level 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(Active("levels/Level2"));
        Do("click Pause", "click Restart", "wait 0.1");
        // Restart reloads GamePlay and keeps level 2 active.
        Assert.Equal(3, Output.Split('\n').Count(l => l == "scene GamePlay"));
        Assert.True(Active("levels/Level2"));
        Do("click Pause", "click Home");
        Assert.Equal("MainMenu", Engine.scene);
    }

    [Fact]
    public void GearBarShowsTheGearIcon()
    {
        Drive(1);
        // Each slider value maps to an icon: 0.5 gives N, 1 and 0.7 give R, and 0 gives D.
        foreach (var (value, icon) in new[] { ("0.5", "N"), ("1", "R"), ("0.7", "R"), ("0", "D") })
        {
            Do("slide GearBox " + value);
            Assert.Equal(icon, Get<Image>("Canvas/GearBox/handle/icon").sprite.name);
        }
    }

    [Fact]
    public void ChangeControlCyclesTheControllerAndItsButtons()
    {
        Drive(5);
        var rcc = Get<RCC_MobileButtons>("Canvas/RCCCanvas");
        // controllerMode cycles 1, 2, 0 and back to 1, showing the matching button set at each
        // step.
        Do("click ChangeControl");
        Assert.Equal(1, rcc.controllerMode);
        Assert.True(Active("Canvas/RCCCanvas/SteeringButton"));
        Do("click ChangeControl");
        Assert.Equal(2, rcc.controllerMode);
        Assert.True(Active("Canvas/RCCCanvas/LeftRightButton"));
        Do("click ChangeControl");
        Assert.Equal(0, rcc.controllerMode);
        Assert.True(Active("Canvas/RCCCanvas/MobileTiltButton"));
        Assert.False(Active("Canvas/RCCCanvas/LeftRightButton"));
        Do("click ChangeControl");
        Assert.Equal(1, rcc.controllerMode);
    }

    [Fact]
    public void EngineTakesControlAwayOneSecondLater()
    {
        Drive(1);
        Do("click Engine", "drive 40", "wait 0.5");
        // The car keeps its speed for the first half second and loses control after 1.1 s in
        // total.
        Assert.Equal(40, VehicleControl.kph);
        Do("wait 0.6");
        Assert.False(Get<RCC_CarControllerV3>("levels/Level1/Car").canControl);
        Assert.Equal(0, VehicleControl.kph);
    }

    [Fact]
    public void TheKeyOpensTheGateAndItsMessageFreezesTime()
    {
        Drive(11);
        Do("enter Key Car");
        Assert.False(Get<SpriteRenderer>("levels/Level11/Key").enabled);
        Assert.False(Get<BoxCollider>("levels/Level11/Key").enabled);
        Assert.True(Active("levels/Level11/KeyCamera"));
        Do("wait 1.05");
        Assert.True(Active("levels/Level11/OpenGate"));
        Assert.False(Active("levels/Level11/Gate"));
        Do("wait 1");
        Assert.True(Active("levels/Level11/KeyMessage"));
        Assert.Equal(0, Time.timeScale);
        Do("click OK");
        Assert.False(Active("levels/Level11/KeyMessage"));
        Assert.False(Active("levels/Level11/KeyCamera"));
        Assert.Equal(1, Time.timeScale);
        // No active object named Key is left anywhere in the scene.
        Assert.Null(Engine.All().FirstOrDefault(g => g.name == "Key" && g.activeInHierarchy));
    }

    [Fact]
    public void ThePassengerGetsInAndControlReturns()
    {
        Drive(3);
        // The controls stay hidden while the passenger walks to the car and return about a second
        // after the passenger gets in.
        Assert.False(Active("Canvas/RCCCanvas"));
        Assert.Equal("walk", Get<Animator>("levels/Level3/Passenger").state);
        Do("hit Passenger Car");
        Assert.True(Active("levels/Level3/Car/InCarPassenger"));
        Assert.False(Active("levels/Level3/Passenger"));
        Do("wait 1.1");
        Assert.True(Active("Canvas/RCCCanvas"));
        Assert.False(Active("levels/Level3/PassengerCamera"));
        Assert.True(Get<CustomControls>("GameManager").enabled);
    }

    [Fact]
    public void TheHintFadesInOnEnteringAndHidesOnLeaving()
    {
        Drive(16);
        Do("enter Hint Car", "wait 0.2");
        Assert.True(Active("levels/Level16/HintText"));
        // Halfway through the fade the alpha is between 0.2 and 0.6. It is fully opaque 0.4 s
        // later.
        Assert.InRange(Get<Text>("levels/Level16/HintText").color.a, 0.2f, 0.6f);
        Do("wait 0.4");
        Assert.Equal(1, Get<Text>("levels/Level16/HintText").color.a);
        Do("exit Hint Car");
        Assert.False(Active("levels/Level16/HintText"));
    }

    [Fact]
    public void DriverHandsAndHeadFollowTheirTargetsOnlyWhenActive()
    {
        Drive(1);
        var animator = Get<Animator>("levels/Level1/Car/Driver");
        Assert.Equal(1, animator.lookAtWeight);
        Assert.Equal(1, animator.positionWeight[(int)AvatarIKGoal.LeftHand]);
        Assert.Equal(-0.2f, animator.goalPosition[(int)AvatarIKGoal.LeftHand].x);
        Assert.Equal(0.2f, animator.goalPosition[(int)AvatarIKGoal.RightHand].x);
        // With ikActive off, the weights drop to 0 on the next update.
        Get<IKControl>("levels/Level1/Car/Driver").ikActive = false;
        Do("wait 0.1");
        Assert.Equal(0, animator.lookAtWeight);
        Assert.Equal(0, animator.rotationWeight[(int)AvatarIKGoal.RightHand]);
    }

    [Fact]
    public void SoundOffClearsEveryClip()
    {
        // A sound pref of 1 set before the level starts leaves every AudioSource without a clip.
        PlayerPrefs.SetInt("sound", 1);
        StartLevel(1);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.Null(s.clip));
    }
}
