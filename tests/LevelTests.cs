// Level play and the edge colour rules, on the example's plain levels
// (gray floor, a 1x1 block at x=6 coloured by level % 4, level 0 red; the goal at x=12).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;
using Ach = _ACH.AchievementKey;

public class LevelTests : GameTest
{
    static bool unlocked(Ach key) { return _ACH.instance.AchievementList[key].Unlocked; }
    /// <summary>
    /// Top, right, bottom, left: the arrays below read the edges clockwise from the top.
    /// </summary>
    string[] edges { get { var e = player.edgeColors; return new[] { e.top, e.right, e.bottom, e.left }; } }

    /// <summary>Runs from the start, jumps over the block (the turn brings red to the right edge) and walks into the goal.</summary>
    void runToGoal()
    {
        // Seventeen frames of running bring the player up to the block at x=6 before the jump.
        run(17, RightArrow);
        // Space in the same frame as RightArrow jumps without losing speed.
        Engine.Frame(RightArrow, Space);
        // Gives up after 150 frames, so a missed jump fails here instead of hanging.
        runUntil(() => !level.gameActive, 150, RightArrow);
    }

    /// <summary>Runs until the level of that index is in play again after a load.</summary>
    void waitForLevel(int index)
    {
        // level is checked first because it is null while the old level is going and the new one
        // loads; the name picks out the level wanted, not the one being left.
        runUntil(() => level && level.gameActive && level.levelName == "Plain level " + index);
    }

    [Fact]
    public void levelShowsHudMovesJumpsAndResetsOrCancels()
    {
        startLevel(0);
        Assert.Equal("00: Plain level 0", text("textLevelName"));
        Assert.Equal("0° / 180°", text("textRotation"));
        run(10, RightArrow);
        Assert.True(player.transform.position.x > 1);
        // Seconds with three decimals, against the level's 08.00 goal.
        Assert.Matches(@"^00\.[1-3]\d\d / 08\.00$", text("textTimer"));

        // One turn and 40 frames to land: each edge moves one place clockwise, so green comes to
        // the top.
        press(Space, 40);
        Assert.Equal(new[] { "green", "red", "blue", "yellow" }, edges);
        Assert.Equal("90° / 180°", text("textRotation"));

        LevelController first = level;
        press(R);
        waitForLevel(0);
        // R builds a new level without counting a death and puts the player back at x=0.
        Assert.NotSame(first, level);
        Assert.Equal(0, stats.DeathTotal);
        Assert.Equal(0f, player.transform.position.x);
        run(20);
        Assert.Equal("0° / 180°", text("textRotation"));

        press(Escape);
        runUntil(() => GameObject.Find("GameMenu"));
        Assert.Null(level);
        // The reload left the lifetime total at the one turn made before it.
        Assert.Equal(1, stats.RotationTotal);
    }

    [Fact]
    public void winSavesBestTimeRotationsMedalsAndLoadsTheNextLevel()
    {
        startLevel(0);
        runToGoal();
        Assert.InRange(gc.playerStatsManager.getLevelTime(0), 1f, 3f);
        // Rotations are stored per level as a comma list; level 0 holds its single turn.
        Assert.StartsWith("1,0,", stats.LevelRotations);
        // '2' is a platinum time medal, '1' a rotation medal.
        Assert.Equal('2', stats.LevelTimesMedal[0]);
        Assert.Equal('1', stats.LevelRotationsMedal[0]);
        Assert.Equal(1, stats.MaxLevel);
        PlayerStats saved = new DataManager("playerStats").Load<PlayerStats>();
        Assert.Equal(stats.LevelTimes, saved.LevelTimes);
        Assert.Equal(1, saved.CurrentLevel);
        waitForLevel(1);
        Assert.Equal("01: Plain level 1", text("textLevelName"));

        gc.loadLevel(100);      // the last bonus level open (one per collectible): back to the menu
        waitForLevel(100);
        level.winLevel();
        runUntil(() => GameObject.Find("GameMenu") && !level);
        Assert.Equal(100, stats.CurrentLevel);
    }

    [Fact]
    public void deathCountsUnlocksDeathAchievementsAndReloadsTheLevel()
    {
        startLevel(1);          // a blue block: the blue right edge leans on it safely
        // One short of 500, so this death makes 500 and both achievements below unlock.
        stats.DeathTotal = 499;
        run(40, RightArrow);
        Assert.True(level.gameActive);
        LevelController first = level;
        // One frame after the turn, the red right edge already touches the blue block.
        press(Space, 1);        // the turn brings red to the right edge
        Assert.False(level.gameActive);
        Assert.Equal(500, stats.DeathTotal);
        Assert.True(unlocked(Ach.WHAT_DOESNT_KILL_YOU));
        Assert.True(unlocked(Ach.AT_LEAST_YOU_TRIED));
        waitForLevel(1);
        Assert.NotSame(first, level);
        Assert.Equal(0f, player.transform.position.x);
    }

    [Fact]
    public void edgesTurnClockwiseAndOnlyGrayOrTheSameColourIsSafe()
    {
        // A black block at x=-3, to the left of the start.
        addToLevel(0, () => Scenes.Block("BlackBlock", HazardBlock.HazardColor.black, -3, 0));
        startLevel(0);
        Assert.Equal(new[] { "red", "blue", "yellow", "green" }, edges);
        press(Space, 40);       // lands on the gray floor with its blue edge
        Assert.Equal(new[] { "green", "red", "blue", "yellow" }, edges);
        run(40, RightArrow);    // red edge against the red block
        Assert.True(level.gameActive);
        Assert.Equal(5f, player.transform.position.x, 2);
        press(Space, 1);        // green edge against the red block
        Assert.False(level.gameActive);
        Assert.Equal(1, stats.DeathTotal);

        waitForLevel(0);
        // Three more turns; with the one above, four turns bring the edges back to where they
        // began.
        for (int i = 0; i < 3; i++) press(Space, 40);
        Assert.Equal(new[] { "blue", "yellow", "green", "red" }, edges);
        press(Space, 40);
        Assert.Equal(new[] { "red", "blue", "yellow", "green" }, edges);
        runUntil(() => !level.gameActive, 40, LeftArrow);   // black kills any edge
        Assert.Equal(2, stats.DeathTotal);
    }

    [Fact]
    public void ghostOfTheWinningRunReplaysOnTheNextTry()
    {
        startLevel(0);
        runToGoal();
        Assert.True(File.Exists(Path.Combine(dataPath, "ghostRecordings.dat")));
        // Without ghost mode, a win records the run but shows no ghost.
        Assert.Null(Object.FindObjectOfType<ghostController>());

        gc.ghostModeEnabled = true;
        gc.loadLevel(0);
        waitForLevel(0);
        ghostController ghost = Object.FindObjectOfType<ghostController>();
        Assert.NotNull(ghost);
        run(30);
        Assert.True(ghost.transform.position.x > 3, "ghost at " + ghost.transform.position);
        // The player stands still while the ghost replays the winning run.
        Assert.Equal(0f, player.transform.position.x);
    }

    [Fact]
    public void debugKeysPauseStepClearRecordsWinAndResetAchievements()
    {
        startLevel(0);
        press(P, 0);                                           // a player's build: no debug win
        Assert.True(level.gameActive);
        Debug.isDebugBuild = true;
        // Comma pauses: held RightArrow does not move the player.
        press(Comma, 0);
        run(10, RightArrow);
        Assert.Equal(0f, player.transform.position.x);
        // Period steps one frame; the paused frames after it keep the player at that step's 0.15.
        Engine.Frame(Period, RightArrow);
        run(5, RightArrow);
        Assert.Equal(0.15f, player.transform.position.x, 3);
        press(Comma, 0);
        run(5, RightArrow);
        Assert.True(player.transform.position.x > 0.5f);

        // In a debug build, P wins the level outright, with a platinum time.
        press(P, 0);
        Assert.Equal('2', stats.LevelTimesMedal[0]);
        waitForLevel(1);
        gc.loadLevel(0);
        waitForLevel(0);
        Debug.isDebugBuild = false;
        press(Alpha0, 1);                                      // a player's build keeps the records
        Assert.Equal('2', stats.LevelTimesMedal[0]);
        Debug.isDebugBuild = true;
        // The debug build clears this level's medals and time, in the save file too.
        press(Alpha0, 1);
        Assert.Equal('0', stats.LevelTimesMedal[0]);
        Assert.Equal('0', stats.LevelRotationsMedal[0]);
        Assert.Equal(0f, gc.playerStatsManager.getLevelTime(0));
        Assert.Equal("0", new DataManager("playerStats").Load<PlayerStats>().LevelTimes.Split(',')[0]);

        _ACH.instance.UnlockAchievement(Ach.LOCKDOWN);
        Engine.Frame(RightShift, O);
        // LOCKDOWN, unlocked just above, is among those the reset clears.
        Assert.Equal(30, Facepunch.Steamworks.Client.Instance.Achievements.All.Count(a => !a.State));
    }
}
