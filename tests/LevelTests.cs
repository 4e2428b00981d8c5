/*
 * Level tests start a level through StartLevel and then drive its tools, pause menu, instruction
 * panel and countdown. For about five seconds after a level starts, the instruction panel is shown
 * and Pause and ToolBox are hidden, so most tests wait five seconds first. The tests cover level
 * setup, the tool box slide, pausing, the timer leading to failure, completion unlocking the next
 * level, and the rating prompt. The rating prompt's "Never" choice persists across boots through
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class GameTests
{
    [Fact]
    public void LevelStartsWithItsCarAndTaskList()
    {
        string started = StartLevel(7);
        Assert.Contains("Analytics event: Level 7 Started", started);
        // Level 7 shows Car1 with the engine image, while level 2 shows Car2 without it.
        Assert.True(Active("Car1") && !Active("Car2") && Active("EngineImg"));
        Assert.Equal(Color.blue, GameObject.Find("Car1").GetComponent<Image>().material.color);
        Assert.StartsWith("1) Repair Engine.", Text("InstructionText"));
        Assert.False(Active("Pause"));
        // Five seconds closes the instructions and reveals Pause and the tool box.
        Run("wait 5");
        Assert.True(Active("Pause") && Active("ToolBox"));
        Assert.False(Active("InstructionPanel"));
    }

    [Fact]
    public void LevelTwoShowsTheSecondCar()
    {
        StartLevel(2);
        Assert.True(Active("Car2") && !Active("Car1") && !Active("EngineImg"));
        Assert.Equal(Color.green, GameObject.Find("Car2").GetComponent<Image>().material.color);
    }

    [Fact]
    public void ToolBoxSlidesInWhileHeldAndHidesAtOnce()
    {
        StartLevel(1);
        // After 0.1 s the box is between its hidden x of 708 and its shown x of 458. After another
        // 0.2 s it rests at 458, and Pause puts it back at 708 immediately.
        Run("wait 5", "ToolBoxButton", "wait 0.1");
        float x = GameObject.Find("ToolBox").transform.position.x;
        Assert.True(x < 708f && x > 458f);
        Run("wait 0.2");
        Assert.Equal(458f, GameObject.Find("ToolBox").transform.position.x);
        Run("Pause");
        Assert.Equal(708f, GameObject.Find("ToolBox").transform.localPosition.x);
    }

    [Fact]
    public void PauseStopsTheGameAndResumes()
    {
        StartLevel(1);
        Run("wait 5");
        string paused = Run("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("PauseContainer"));
        // Pausing reports the music playing and resuming reports it paused, so the music is heard
        // only while the game is paused.
        Assert.Contains("Sound plays: music", paused);
        Assert.Contains("Ad: interstitial shown", paused);
        Assert.Contains("Sound paused: music", Run("Resume"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("PauseContainer"));
        // From a running level, escape then Replay reloads scene 4, and escape then MainMenu
        // returns to scene 0.
        Run("escape", "Replay", "wait 1.1");
        Assert.Equal(4, Engine.scene);
        Run("wait 5", "escape", "MainMenu", "wait 1.1");
        Assert.Equal(0, Engine.scene);
    }

    [Fact]
    public void InstructionsFreezeTimeUntilThePanelIsClicked()
    {
        StartLevel(1);
        Run("wait 5", "Instructions");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("InstructionPanel"));
        Assert.False(Active("Pause"));
        Run("InstructionPanel");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("Pause"));
    }

    [Fact]
    public void TimerCountsDownThenTheMissionFails()
    {
        StartLevel(1);
        Assert.Equal("60 Sec", Text("Timer"));
        Assert.Equal(Color.yellow, GameObject.Find("Timer").GetComponent<Text>().color);
        // Of the 60 seconds, 50.5 have passed, leaving 9.5, which shows as 9 in red with the
        // stopwatch sound. After 9.5 more it reads 0, and the scene becomes 6 only after another
        // 3.5 seconds.
        Assert.Contains("Sound: stopwatch", Run("wait 50.5"));
        Assert.Equal("9 Sec", Text("Timer"));
        Assert.Equal(Color.red, GameObject.Find("Timer").GetComponent<Text>().color);
        Run("wait 9.5");
        Assert.Equal("0 Sec", Text("Timer"));
        Assert.Equal(4, Engine.scene);
        Run("wait 3.5");
        Assert.Equal(6, Engine.scene);
    }

    [Fact]
    public void RightToolsCompleteTheMissionAndUnlockTheNextLevel()
    {
        StartLevel(1);
        Assert.Equal(1, PlayerPrefs.GetInt("Level2Locked"));
        Run("wait 5", "Recolor");
        Assert.NotNull(GameObject.Find("Recolor").GetComponent<Tool>());
        // Recolor and then Vinyl complete level 1. After 3.4 s Level2Locked is already 0 while the
        // scene is still 4, and 0.1 s later the scene is 5.
        Run("Vinyl", "wait 3.4");
        Assert.Equal(0, PlayerPrefs.GetInt("Level2Locked"));
        Assert.Equal(4, Engine.scene);
        Run("wait 0.1");
        Assert.Equal(5, Engine.scene);
    }

    [Fact]
    public void WrongOrRepeatedToolShowsTheWrongToolPopup()
    {
        StartLevel(1);
        Assert.Contains("Popup \"Wrong Tool\": Please Choose a right tool to fix the problem.", Run("wait 5", "Tire"));
        Run("OK", "Recolor");
        Assert.Contains("Popup \"Wrong Tool\"", Run("Recolor"));
        // Neither the wrong Tire nor the repeated Recolor counts, so only one task is done.
        Assert.Equal(1, GameObject.Find("ScriptManager").GetComponent<LevelManager>().TaskDone);
    }

    [Fact]
    public void CompletedLevelOffersRatingUntilNever()
    {
        StartLevel(1);
        string completed = Run("wait 5", "Recolor", "Vinyl");
        Assert.Contains("Popup \"RATE THIS GAME\"", completed);
        Assert.Contains("Opens page https://example.com/rate-us", Run("Yes"));
        Assert.False(Active("Popup"));
        // Booting again without the constructor's reset keeps PlayerPrefs, so the NeverRate choice
        // below persists into the next boot.
        Game.Boot();
        StartLevel(1);
        Run("wait 5", "Recolor", "Vinyl", "Never");
        Assert.Equal(1, PlayerPrefs.GetInt("NeverRate"));
        Game.Boot();
        StartLevel(1);
        Assert.DoesNotContain("RATE THIS GAME", Run("wait 5", "Recolor", "Vinyl"));
    }
}
