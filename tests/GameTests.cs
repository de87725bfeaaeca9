/*
 * Plays the game scripts through Program.Load or Program.Select and the frame loop, then checks at
 * set times which objects are on, the slider values, Globals and the saved LevelReached.
 * Engine.Play runs round(seconds × 60) frames of 1/60 s, so the length given to each call decides
 * how many frames the scripts get. Globals, the engine's object list, the active scene,
 * Time.timeScale and PlayerPrefs are static or on disk and so are shared by every test, which is
 * why parallel runs are off and the constructor resets Globals and timeScale.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads its scene through the start, as the program does, and plays it frame by frame.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one; timeScale needs
    /// resetting because the losing test sees it set to 0.3.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1;
        Globals.BossKilled = Globals.BossKilledNext = Globals.BringBoss = Globals.Hit = Globals.Arches = 0;
        Globals.Shields = Globals.Health = 100;
    }

    static GameManager Manager => Program.Manager;

    [Fact]
    public void EnemyWaveIsOnFrom12Point2To23Point2Seconds()
    {
        Program.Load("Level1");
        // 726 frames bring scene time to 12.1 s; the next 12 reach 12.3 s, then 648 reach 23.1 s
        // and 12 more 23.3 s, so each switch is pinned to within 0.1 s.
        Engine.Play(12.1f);
        Assert.False(Manager.ActiveEnemy1.activeSelf);
        Engine.Play(0.2f);
        Assert.True(Manager.ActiveEnemy1.activeSelf);
        Engine.Play(10.8f);
        Assert.True(Manager.ActiveEnemy1.activeSelf);
        Engine.Play(0.2f);
        Assert.False(Manager.ActiveEnemy1.activeSelf);
    }

    [Fact]
    public void BarsFollowShieldsAndHealthAndTheShieldBarHidesAtNoShields()
    {
        // Load writes the Name=value pairs after the scene is filled but before its first frame,
        // so Start already sees them.
        Program.Load("Level1", "Shields=40", "Health=70");
        Engine.Play(0.1f);
        Assert.Equal(40, Manager.ShieldSlider.value);
        Assert.Equal(70, Manager.HealthSlider.value);
        Globals.Shields = 0;
        Engine.Play(0.1f);
        Assert.Equal(0, Manager.ShieldSlider.value);
        Assert.False(Manager.ShieldBar.activeSelf);
        Globals.Shields = 10;
        Engine.Play(0.1f);
        Assert.True(Manager.ShieldBar.activeSelf);
    }

    [Fact]
    public void BringBossSwitchesTheBossesOnOnce()
    {
        Program.Load("Level1", "BringBoss=1");
        Engine.Play(0.1f);
        Assert.True(Manager.Boss.activeSelf && Manager.Boss2.activeSelf && Manager.BossMusic.activeSelf);
        Assert.False(Manager.NormalMusic.activeSelf);
        Assert.Equal(2, Globals.BringBoss);
        // Switching the boss off by hand checks that BringBoss, now 2, does not switch it on
        // again.
        Manager.Boss.SetActive(false);
        Engine.Play(0.1f);
        Assert.False(Manager.Boss.activeSelf);
    }

    [Fact]
    public void HitPlaysTheSoundOnceAndIsCleared0Point05SecondsLater()
    {
        Program.Load("Level1", "Hit=1");
        // Output is captured only after loading, so just the frames' lines are searched; 0.03 s is
        // two frames (1.8 rounded), and the second call takes scene time to 4/60, about 0.067 s.
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        Engine.Play(0.03f);
        Assert.Single(Regex.Matches(shown.ToString(), "GameManager plays its sound"));
        Assert.Equal(1, Globals.Hit);
        Engine.Play(0.03f);
        Assert.Equal(0, Globals.Hit);
    }

    [Fact]
    public void FourthArchGivesAShield()
    {
        Program.Load("Level1", "Arches=4");
        Engine.Play(0.02f);
        Assert.True(Manager.Shield1.activeSelf);
        Assert.Equal(0, Globals.Arches);
    }

    [Fact]
    public void KillingTheBossWinsLevel1()
    {
        // Set first because PlayerPrefs lives in a file that outlasts tests and runs.
        PlayerPrefs.SetInt("LevelReached", 0);
        Program.Load("Level1", "BossKilled=2");
        Engine.Play(0.1f);
        Assert.True(Manager.WinMusic.activeSelf);
        Assert.False(Manager.SheildText.activeSelf || Manager.Joysticks.activeSelf || Manager.Abutton.activeSelf
            || Manager.Bomb1.activeSelf || Manager.ShieldBar.activeSelf || Manager.HealthSliders.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelReached"));
        // 162 more frames make 168, or 2.8 s; the next 18 reach 3.1 s, by which the panel must be
        // fully shown.
        Engine.Play(2.7f);
        Assert.InRange(Manager.WinPanel.GetComponent<CanvasGroup>().alpha, 0.8f, 0.99f);
        Assert.False(Manager.ResultsPanel.activeSelf);
        Engine.Play(0.3f);
        Assert.True(Manager.WinPanel.GetComponent<CanvasGroup>().alpha >= 1);
        Assert.True(Manager.ResultsPanel.activeSelf && Manager.MissionPassed.activeSelf && Manager.NextButton.activeSelf);
        // Winning again with a higher saved value checks that LevelReached is not lowered.
        PlayerPrefs.SetInt("LevelReached", 3);
        Program.Load("Level1", "BossKilled=2");
        Engine.Play(0.1f);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelReached"));
    }

    [Fact]
    public void Level3IsWonOnlyWithBothBossesKilled()
    {
        Program.Load("Level3", "BossKilled=2");
        Engine.Play(0.1f);
        Assert.False(Manager.WinMusic.activeSelf);
        Globals.BossKilledNext = 2;
        Engine.Play(0.1f);
        Assert.True(Manager.WinMusic.activeSelf);
    }

    [Fact]
    public void NoHealthLosesTheLevel()
    {
        Program.Load("Level1", "Health=0");
        Engine.Play(0.1f);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(Manager.SadMusic.activeSelf && Manager.Explode1.activeSelf);
        Assert.False(Manager.Explode2.activeSelf || Manager.SheildText.activeSelf || Manager.HealthBar.activeSelf);
        // While timeScale stays 0.3, each of these 360 frames moves scene time and WaitForSeconds
        // by 0.005 s, about 1.8 s in all; the 270 frames after add about 1.35 s.
        Engine.Play(6);
        Assert.True(Manager.Explode6.activeSelf && Manager.ExplodeFinish.activeSelf);
        Assert.DoesNotContain(Manager.Ship, Engine.Objects);
        Assert.False(Manager.ResultsPanel.activeSelf);
        Engine.Play(4.5f);
        Assert.True(Manager.LosePanel.GetComponent<CanvasGroup>().alpha >= 1);
        Assert.True(Manager.ResultsPanel.activeSelf && Manager.MissionFailed.activeSelf && Manager.RetryButton.activeSelf);
    }

    [Fact]
    public void ClickingAReachedLevelLoadsAndPlaysIt()
    {
        PlayerPrefs.SetInt("LevelReached", 2);
        // Select loads LevelSelect, clicks Level2 after one frame and plays one more, by whose end
        // the active scene must be Level2.
        Program.Select(2);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Globals.Health = 40;
        Engine.Play(0.1f);
        Assert.Equal(40, Manager.HealthSlider.value);
    }

    [Fact]
    public void ClickingALevelNotReachedLoadsNothing()
    {
        PlayerPrefs.SetInt("LevelReached", 2);
        // With only level 2 reached, the click on level 3 must leave the select screen in place
        // even after six more frames.
        Program.Select(3);
        Engine.Play(0.1f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
    }
}
