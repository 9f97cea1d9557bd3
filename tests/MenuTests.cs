// Boot, the main menu (levels, skip tokens, options, reset, quit), the input mapping and _GC.formatTime.
using System.IO;
using System.Linq;
using Facepunch.Steamworks;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

/// <summary>What the menu and mode tests share: reopening the menu, the highlighted tile.</summary>
public abstract class MenuTest : GameTest
{
    /// <summary>Sets the save as the player left it, then reopens the menu as the game does.</summary>
    protected void reopenMenu(System.Action<PlayerStats> change)
    {
        run(60);   // the boot's fade into the menu ends
        // The change is applied to the live stats, then UpdateStats runs, before the MainMenu
        // scene reloads, so the rebuilt menu reads the changed save.
        change(stats);
        gc.playerStatsManager.UpdateStats();
        // The old MenuController is kept because the wait must end only when a different instance
        // exists. Waiting for just any MenuController would pass at once, since the old one is
        // still found.
        MenuController old = Object.FindObjectOfType<MenuController>();
        gc.StartCoroutine("loadSceneByString", "MainMenu");
        runUntil(() => Object.FindObjectOfType<MenuController>() != old);
        run(10);
    }

    /// <summary>The highlighted level tile: -1 is the speedrun tile.</summary>
    protected static int selected()
    {
        // The speedrun tile is checked first, so -1 is returned without looking at the level
        // tiles.
        if (GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().GetBool("levelHighlighted")) return -1;
        // Single fails the test if no level tile, or more than one, is highlighted among indices 0
        // to LevelCount-1.
        return Enumerable.Range(0, Scenes.LevelCount).Single(i => GameObject.Find("levelBtn" + i).GetComponent<Animator>().GetBool("levelHighlighted"));
    }

    protected void presses(KeyCode key, int times)
    {
        // Each press is one frame down and ten frames up, so repeated presses count as separate
        // presses and not as a hold. For example, presses(RightArrow, 2) takes 22 frames.
        for (int i = 0; i < times; i++) press(key);
    }

    /// <summary>
    /// The name of the last one-shot clip played on SFXSource, which tells a skip that worked from
    /// one that failed.
    /// </summary>
    protected static string lastSound { get { return GameObject.Find("SFXSource").GetComponent<AudioSource>().lastOneShot.name; } }
}

public class MenuTests : MenuTest
{
    [Fact]
    public void bootStartsTheManagersAndShowsTheMenuWithANewSave()
    {
        boot();
        Assert.True(_AC.instance && _ACH.instance && Client.Instance != null && _IN.InputPress != null);
        Assert.Equal("v1.06", text("versionNumber"));
        // A fresh data folder holds no save, so boot logs that it starts over and then writes
        // playerStats.dat.
        Assert.Contains("Removing all data and starting over", log);
        Assert.True(File.Exists(Path.Combine(dataPath, "playerStats.dat")));
        Assert.Equal("v1.06", stats.VersionNumber);
    }

    [Fact]
    public void menuStartsTheChosenLevelWithReturn()
    {
        boot();
        reopenMenu(s => s.MaxLevel = 3);
        // With MaxLevel 3, levels 0 to 3 are open, and two presses of RightArrow move the
        // highlight from tile 0 to tile 2.
        presses(RightArrow, 2);
        Assert.Equal(2, selected());
        press(Return);
        runUntil(() => level && level.gameActive);
        Assert.Equal("02: Plain level 2", text("textLevelName"));
        Assert.Null(GameObject.Find("GameMenu"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void menuMovesOnlyOverUnlockedLevelsAndQuitSavesTheChoice()
    {
        boot();
        reopenMenu(s => s.MaxLevel = 30);
        // Tile 31 lies past MaxLevel 30, so its number is drawn gray.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), GameObject.Find("levelBtn31/textLevelNum").GetComponent<TextMesh>().color);
        press(End);
        Assert.Equal(30, selected());
        press(RightArrow);
        Assert.Equal(30, selected());
        // PageDown steps back in fives: from 30 to 25, then from 25 to 0. PageUp from 0 goes to
        // 25.
        press(PageDown);
        Assert.Equal(25, selected());
        press(PageDown);
        Assert.Equal(0, selected());
        press(PageUp);
        Assert.Equal(25, selected());
        press(Home);
        Assert.Equal(0, selected());
        presses(LeftArrow, 2);
        Assert.Equal(-1, selected());

        // past level 99 the bonus levels open one per collectible
        reopenMenu(s => { s.MaxLevel = 100; s.Collectibles = "1000000000000"; });
        // One '1' in Collectibles opens one bonus level, level 100, so no lock tile is left.
        Assert.Null(GameObject.Find("lockTile"));
        presses(End, 2);
        Assert.Equal(100, selected());
        // Three LeftArrow presses from 100 leave 97 highlighted, and quitting saves 97 as
        // CurrentLevel.
        presses(LeftArrow, 3);

        presses(DownArrow, 5);
        press(Return);
        // Quitting sets Engine.quitRequested rather than ending the test run.
        Assert.True(Engine.quitRequested);
        Assert.Equal(97, new DataManager("playerStats").Load<PlayerStats>().CurrentLevel);
    }

    [Fact]
    public void skipTokensOpenTheNextLevelFiveTimesButNotASectionEnd()
    {
        boot();
        // R spends a skip token on the highlighted tile. Level 0 is the last open level, so
        // MaxLevel goes from 0 to 1.
        press(R, 35);
        Assert.Equal(1, stats.MaxLevel);
        Assert.Equal("skipUse", lastSound);
        press(R, 35);   // level 0 is no longer the last one open
        Assert.Equal(1, stats.MaxLevel);
        Assert.Equal("skipFail", lastSound);
        press(RightArrow);
        press(R, 35);
        Assert.Equal(2, stats.MaxLevel);

        // the menu counts the levels without a time below the last one open as skipped
        reopenMenu(s => { });
        // Tokens already spent: 0→1 and 1→2. The loop spends three more (2→3, 3→4, 4→5), and its
        // fourth R fails with skipFail.
        for (int i = 0; i < 4; i++) { press(End); press(R, 35); }
        Assert.Equal(5, stats.MaxLevel);
        Assert.Equal("skipFail", lastSound);

        // Every level below 24 has a time, so none counts as skipped. The failure at tile 24 is
        // the section end that the test's name refers to.
        reopenMenu(s => { s.MaxLevel = 24; for (int i = 0; i < 24; i++) gc.playerStatsManager.setLevelTime(i, 5); });
        press(End);
        press(R, 35);
        Assert.Equal(24, stats.MaxLevel);
        Assert.Equal("skipFail", lastSound);
    }

    [Fact]
    public void optionsChangeVolumesAndSettingsAndArePersisted()
    {
        boot();
        press(DownArrow);
        press(LeftArrow);
        Assert.Equal(0.49f, _AC.instance.masterVolume, 3);
        // Return mutes the row, which sets the volume to 0 and the Animator's volumeMuted flag.
        press(Return, 20);
        Assert.Equal(0f, _AC.instance.masterVolume);
        Assert.True(GameObject.Find("MenuVolumeControl").GetComponent<Animator>().GetBool("volumeMuted"));
        press(RightArrow);
        Assert.Equal(0.64f, _AC.instance.masterVolume, 3);
        press(DownArrow);
        press(Return, 20);
        Assert.Equal(0f, _AC.instance.SFXVolume);
        press(LeftArrow);
        Assert.Equal(0.49f, _AC.instance.SFXVolume, 3);

        press(DownArrow);
        press(Return);   // options
        // Six rows, each reached with DownArrow and switched with Return.
        for (int row = 11; row <= 16; row++)
        {
            press(DownArrow);
            press(Return);
        }
        Assert.True(gc.colorBlindMode);
        // Colour-blind mode swaps the shared red material for the colour-blind texture.
        Assert.Same(gc.CB_redTexture, _GC.redMaterial);
        Assert.False(Screen.fullScreen);
        // Four UpArrow presses go back to the fullscreen row, and Return turns fullscreen on.
        press(UpArrow); press(UpArrow); press(UpArrow); press(UpArrow);
        press(Return);
        Assert.True(Screen.fullScreen);
        // The invite link is only logged by the engine, so the log shows that it was opened.
        Assert.Contains("Opening http://community.example/invite", log);

        // restart keeps the data folder, so the checks below show which settings and volumes
        // survived a new boot.
        restart();
        boot();
        Assert.True(gc.colorBlindMode && gc.ghostModeEnabled && !gc.rotationCounterDegrees);
        Assert.Equal(1, PlayerPrefs.GetInt("Language_Select"));
        Assert.Equal(1, GameObject.Find("MenuLanguage").GetComponent<Animator>().GetInteger("LanguageChoice"));
        Assert.Equal(0.64f, _AC.instance.masterVolume, 3);
        Assert.Equal(0.49f, _AC.instance.SFXVolume, 3);
    }

    [Fact]
    public void resetAllStatsAsksForConfirmation()
    {
        boot();
        // A ghost recording is planted for level 2 so the reset can be seen clearing it.
        reopenMenu(s => { s.MaxLevel = 3; s.DeathTotal = 9; gc.ghostRecordingManager._ghostRecordings["2"] = "1|0|0,"; });
        presses(DownArrow, 3);
        press(Return);
        presses(DownArrow, 8);
        press(Return);
        press(Return);   // not confirmed
        Assert.Equal(9, stats.DeathTotal);
        // Return opens the question again, RightArrow moves to the other answer, and the next
        // Return resets.
        press(Return);
        press(RightArrow);
        press(Return);
        Assert.Equal(0, stats.DeathTotal);
        Assert.Equal(0, stats.MaxLevel);
        Assert.Empty(gc.ghostRecordingManager._ghostRecordings);
        run(40);
        Assert.NotNull(GameObject.Find("GameMenu"));
        // The reset is written to disk as well as kept in memory.
        Assert.Equal(0, new DataManager("playerStats").Load<PlayerStats>().DeathTotal);
    }

    [Fact]
    public void inputTurnsEveryMappedKeyIntoAPressThenAHold()
    {
        // Init is loaded without boot(), so input is checked in the first frames, before the menu
        // is up.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Init", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        run(2);
        KeyCode[] keys = { LeftArrow, RightArrow, UpArrow, DownArrow, Space, Return, R, Escape, A, D, W, S };
        for (int i = 0; i < keys.Length; i++)
        {
            // Twelve keys map onto eight inputs with i % 8, so A, D, W and S share the inputs of
            // the four arrow keys.
            string input = Scenes.Inputs[i % 8];
            // The first frame down gives both press and down, a second held frame gives down only,
            // and an empty frame releases the key.
            Engine.Frame(keys[i]);
            Assert.True(_IN.InputPress[input] && _IN.InputDown[input], input);
            Engine.Frame(keys[i]);
            Assert.True(!_IN.InputPress[input] && _IN.InputDown[input], input);
            Engine.Frame();
            Assert.False(_IN.InputDown[input], input);
        }
        runUntil(() => gc.mainMenuActive);
        // A works like LeftArrow in the menu and reaches the speedrun tile.
        press(A);
        Assert.Equal(-1, selected());
    }

    [Fact]
    public void formatTimePadsSecondsMinutesAndHours()
    {
        boot();
        Assert.Equal("Best time\nN/A", GameObject.Find("levelBtn0/LevelTimeText").GetComponent<TextMesh>().text);
        // 0 reads as no time. Under a minute, seconds are padded to two digits with three
        // decimals. 65.25 s is 1 minute and 05.250 seconds. From one hour up, 3725.5 s is 1 hour,
        // 02 minutes and 05.50 seconds: the hours are not padded and only two decimals are shown.
        Assert.Equal("N/A", gc.formatTime(0));
        Assert.Equal("05.500", gc.formatTime(5.5f));
        Assert.Equal("01:05.250", gc.formatTime(65.25f));
        Assert.Equal("10:00.000", gc.formatTime(600));
        Assert.Equal("1:02:05.50", gc.formatTime(3725.5f));
        Assert.Equal("01:00.000", gc.formatTime(60));
        Assert.Equal("1:00:00.00", gc.formatTime(3600));
    }
}
