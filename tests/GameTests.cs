/*
 * Tests drive the game through text commands and check what it prints, which objects are active,
 * stored preferences and the current scene. Each test begins with cleared preferences, a billing
 * answer of unpaid, console output redirected into one shared writer, and a fresh boot. Run sends
 * commands to Game.Do in order and returns only the text printed during that call. Commands such
 * as "wait 1.1" let timed effects like fades, ads and purchases finish before the next assertion.
 * The helpers here are shared with the level tests in the same partial class.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public partial class GameTests
{
    /// <summary>
    /// Holds everything printed during the test's lifetime and is never cleared, so text from the
    /// boot in the constructor stays available to MainMenuOpens.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Preferences and the billing answer are reset before Boot, so the boot reads clean state.
        // The console is redirected before Boot, so boot output is captured.
        PlayerPrefs.DeleteAll();
        Billing.answersPaid = false;
        Console.SetOut(output);
        Game.Boot();
    }

    /// <summary>Runs the commands as the start does and returns what they printed.</summary>
    string Run(params string[] commands)
    {
        // The writer's current length marks where this call's text begins. For example, if 120
        // characters were already written, Substring(120) returns only what these commands
        // printed.
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Game.Do(command);
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// Uses the implicit bool conversion of UnityEngine.Object, so a null result from Find reads as
    /// false.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name);

    /// <summary>
    /// Dereferences the Find result directly, so a missing object throws instead of failing an
    /// assertion.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    string StartLevel(int level)
    {
        // Only Level2Locked is cleared, whatever level is requested; StartLevel(7) in the level
        // tests still reaches the level with just this change.
        if (level > 1) PlayerPrefs.SetInt("Level2Locked", 0);
        // The first wait lets the fade reach the level select (scene 1). The second lets loading
        // finish, after which the scene is 4.
        return Run("Play", "wait 1.1", "Level" + level, "wait 1.2");
    }

    [Fact]
    public void MainMenuOpens()
    {
        // The banner line comes from the constructor's Boot, so it is read from the whole output
        // rather than through Run.
        Assert.Contains("Ad: banner shown", output.ToString());
        Assert.True(Active("CrossPromotionIcon"));
        string opened = Run("wait 2");
        Assert.Contains("Totally 1 billing products information were received.", opened);
        Assert.Equal(1f, GameObject.Find("Canvas").GetComponent<CanvasGroup>().alpha);
        // Expects the settings icon to be turned to about -30 degrees after two seconds, within
        // one degree either way.
        Assert.InRange(GameObject.Find("SettingIcon").transform.eulerAngles.z, -31f, -29f);
    }

    [Fact]
    public void PlayFadesToTheLevelSelect()
    {
        string played = Run("Play");
        Assert.Contains("Sound: click", played);
        Assert.False(Active("CrossPromotionIcon"));
        // The scene is unchanged right after Play and switches only once the fade wait has passed.
        Assert.Equal(0, Engine.scene);
        Run("wait 1.1");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void PageButtonsOpenTheirPages()
    {
        Assert.Contains("Opens page https://example.com/rate-us", Run("RateUs"));
        Assert.Contains("Opens page https://example.com/more-games", Run("MoreGames"));
        Assert.Contains("Opens page https://example.com/privacy-policy", Run("PrivacyPolicy"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Assert.Contains("Popup \"Alert\": Are you sure you want to quit this game?", Run("escape"));
        Run("No");
        Assert.False(Active("Popup"));
        Run("escape", "Yes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RemoveAdsAnsweredUnpaidKeepsTheAds()
    {
        Run("RemoveAds", "wait 1");
        Assert.Contains("label \"Please wait while processing your purchase...\" font 42", GUI.drawn);
        // After one second the processing label is drawn. Once the failed answer arrives, the
        // drawn list is empty again.
        Assert.Contains("Billing answers FAILED", Run("wait 1.1"));
        Assert.Empty(GUI.drawn);
        Assert.Equal(0, PlayerPrefs.GetInt("inAppPurchased"));
        Assert.Contains("Ad: interstitial shown", Run("Play", "wait 1.1", "Back"));
    }

    [Fact]
    public void RemoveAdsAnsweredPaidRemovesTheAds()
    {
        Billing.answersPaid = true;
        string bought = Run("RemoveAds", "wait 2.1");
        Assert.Contains("Popup \"Success\": Removed Ads Successfully!", bought);
        Assert.Contains("Ad: banner hidden", bought);
        Assert.Equal(1, PlayerPrefs.GetInt("inAppPurchased"));
        // No output line starting with "Ad:" may appear once ads are removed, neither on entering
        // nor on leaving the level select.
        Assert.DoesNotContain("Ad:", Run("OK", "Play", "wait 1.1", "Back", "wait 1.1"));
    }

    [Fact]
    public void RestorePurchasesFollowsTheRestoreAnswer()
    {
        // With an unpaid answer, restore reports zero transactions and leaves no popup and no
        // processing label.
        Assert.Contains("restore answers 0 transaction(s)", Run("RestorePurchases", "wait 2.1"));
        Assert.Empty(GUI.drawn);
        Assert.False(Active("Popup"));
        Billing.answersPaid = true;
        Assert.Contains("Popup \"Success\"", Run("RestorePurchases", "wait 2.1"));
        Assert.Equal(1, PlayerPrefs.GetInt("inAppPurchased"));
    }

    [Fact]
    public void LevelSelectColoursFollowTheLocks()
    {
        PlayerPrefs.SetInt("inAppPurchased", 1);
        Run("Play", "wait 1.1");
        for (int level = 1; level <= 10; level++) Assert.Equal(Color.yellow, GameObject.Find("Level" + level).GetComponent<Text>().color);
        PlayerPrefs.SetInt("Level3Locked", 1);
        // A short wait lets the level select pick up the changed lock key without being reopened.
        Run("wait 0.02");
        Assert.Equal(Color.gray, GameObject.Find("Level3").GetComponent<Text>().color);
    }

    [Fact]
    public void NewPlayerFindsLevelsAfterTheFirstLocked()
    {
        Run("Play", "wait 1.1");
        Assert.Equal(Color.yellow, GameObject.Find("Level1").GetComponent<Text>().color);
        Assert.Equal(Color.gray, GameObject.Find("Level10").GetComponent<Text>().color);
        string pressed = Run("Level2", "wait 1.1");
        Assert.Contains("Popup \"Level Locked\": Level, you are trying to select is locked.", pressed);
        Assert.Contains("Ad: interstitial shown", pressed);
        Assert.Equal(0, PlayerPrefs.GetInt("LevelSelected"));
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void UnlockedLevelLoadsThroughTheLoadingScene()
    {
        // Time is frozen beforehand to check that starting a level sets the scale back to 1.
        Time.timeScale = 0;
        string started = StartLevel(1);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelected"));
        Assert.Contains("Ad: interstitial shown", started);
        Assert.Contains("Scene 2 loaded", started);
        Assert.Contains("Sound paused: music", started);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(4, Engine.scene);
    }

    [Fact]
    public void BackReturnsToTheMainMenu()
    {
        Run("Play", "wait 1.1");
        string back = Run("escape");
        Assert.Contains("Ad: interstitial shown", back);
        Assert.True(Active("CrossPromotionIcon"));
        Run("wait 1.1");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void OnePopupCanvasSurvivesSceneLoads()
    {
        var first = GameObject.Find("PopupCanvas");
        Run("Play", "wait 1.1", "Level3");
        Assert.Equal(1, Engine.scene);
        Assert.Same(first, GameObject.Find("PopupCanvas"));
        // Checks that exactly one PopupCanvas exists after the scene change, so the canvas is
        // carried across loads rather than duplicated.
        Assert.Single(Engine.objects, o => o.name == "PopupCanvas");
        Assert.True(Active("Popup"));
        Run("OK");
        Assert.False(Active("Popup"));
    }
}
