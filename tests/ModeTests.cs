// Speedrun and convention modes, the win screen and credits, the camera and the looks.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.KeyCode;

public class ModeTests : MenuTest
{
    void waitForPlay() { runUntil(() => level && level.gameActive, 900); }

    /// <summary>
    /// Drives the player right into level 0's red block to cause one death, then waits for the
    /// restarted level to become active again.
    /// </summary>
    void dieOnTheBlock()
    {
        run(40, RightArrow);   // the blue right edge meets level 0's red block
        run(5);
        waitForPlay();
    }

    [Fact]
    public void speedrunTimesTheRunPacesItCountsDeathsAndKeepsTheRecord()
    {
        boot();
        // Each stored level record is 0.01 s, so any real run falls behind pace. The 99999 s total
        // reads as 27:46:39.00 in the win text (27·3600 + 46·60 + 39 = 99999), so any finished run
        // beats it.
        reopenMenu(s => { s.SpeedrunTimes = string.Join(",", Enumerable.Repeat("0.01", Scenes.LevelCount)); s.SpeedrunTotal = 99999; });
        press(LeftArrow);
        press(Return);
        waitForPlay();
        run(10);
        // "00/99" is the speedrun progress counter at its start, and the death counter starts at
        // "00".
        Assert.Equal("00/99", text("textPB"));
        Assert.Equal("00", text("textDeathCount"));
        Assert.Matches(@"^00\.[0-9]{3}$", text("textTimer"));
        // The death must be counted before the debug win; the win screen later reports "Deaths:
        // 1".
        dieOnTheBlock();
        Assert.Equal("01", text("textDeathCount"));
        run(30, Escape);   // a short hold does not leave
        Assert.True(level.gameActive);

        Debug.isDebugBuild = true;
        press(P, 1);   // the debug key wins level 0
        waitForPlay();
        // Level 0 took far longer than its 0.01 s record, so the pace difference is positive and
        // drawn with a full red channel.
        Assert.True(float.Parse(text("textRotation")) > 0);   // level 1: behind the record's pace, in red
        Assert.Equal(1f, GameObject.Find("textRotation").GetComponent<MeshRenderer>().material.color.r);
        stats.CurrentLevel = 98;   // the 97 levels between play the same: on to the last
        press(P, 1);
        waitForPlay();
        press(P, 1);
        runUntil(() => GameObject.Find("winStats"));
        run(10);
        string win = text("winStats");
        Assert.StartsWith("Speedrun complete!\n\nTime: 0", win);
        Assert.Contains("Current record: 27:46:39.00\nNew speedrun record!\nDeaths: 1\n", win);
        // The record is read straight from the saved file, not from memory. This proves the new
        // total replaced 99999 on disk and lies within a plausible run length.
        float record = new DataManager("playerStats").Load<PlayerStats>().SpeedrunTotal;
        Assert.InRange(record, 1, 1000);

        press(Space);
        runUntil(() => GameObject.Find("levelBtnSpeedrun"));
        run(10);
        // The speedrun button on the menu shows the same value, formatted by the game controller's
        // formatTime.
        Assert.Equal("Best time\n" + gc.formatTime(record), GameObject.Find("levelBtnSpeedrun/LevelTimeText").GetComponent<TextMesh>().text);
        press(LeftArrow);
        press(Return);
        waitForPlay();
        // 65 frames of Escape, against the 30 that left the run going at the first Escape hold,
        // are long enough to quit to the menu.
        run(65, Escape);   // held: back to the menu
        runUntil(() => GameObject.Find("GameMenu") && !level);
    }

    [Fact]
    public void demoModeRunsTwentyFiveLevels()
    {
        Scenes.register("demo");
        boot();
        press(LeftArrow);
        press(Return);
        waitForPlay();
        run(10);
        // With the demo start word the counter's upper bound is 24, that is 25 levels numbered 0
        // to 24.
        Assert.Equal("00/24", text("textPB"));
    }

    [Fact]
    public void conventionModeCountsDownThenShowsTheRunAndReturnsToLevelZero()
    {
        Scenes.register("convention");   // the start's word, set on Init's _GC
        boot();
        Assert.True(GameObject.Find("ConventionModeSign").GetComponent<SpriteRenderer>().enabled);
        press(Return);
        waitForPlay();
        // The timer text reads 09:59 just after play starts, so the countdown began at ten minutes
        // and is already under way.
        Assert.Equal("Timer: 09:59", text("conventionTimerText"));
        Assert.Equal(new Vector3(0, 0, 16), GameObject.Find("conventionTimer").transform.localPosition);
        dieOnTheBlock();

        // 0.11 s runs out within the next ten frames, which ends play and brings the popup forward
        // to z 6.5.
        gc.conventionTimer = 0.11f;   // the ten minutes are over
        run(10);
        Assert.False(level.gameActive);
        Assert.Equal(new Vector3(0, 0, 6.5f), GameObject.Find("conventionPopup").transform.localPosition);
        // The stats count the single death from dieOnTheBlock and no completed level.
        Assert.Equal("Level Started: 0\nLevels Completed: 0\nTotal deaths: 1", text("conPopupStats"));
        press(Space);   // too soon: the popup stays
        Assert.True(level);
        // After 150 frames the same Space press is accepted and closes the popup. Progress is then
        // reset so the next visitor starts from level 0.
        run(150);
        press(Space);
        runUntil(() => GameObject.Find("GameMenu") && !level);
        Assert.Equal(0, stats.CurrentLevel);
        Assert.NotEqual(new Vector3(0, 0, 6.5f), GameObject.Find("conventionPopup").transform.localPosition);
    }

    [Fact]
    public void winningLevel99ShowsTheStatsAndCreditsAndTheMenuShowsTheCredits()
    {
        startLevel(99);
        // 17 frames of running bring the player to the block. One frame of Space turns once,
        // matching "Rotations: 1 (90°)", and 70 more frames reach the goal.
        run(17, RightArrow);
        run(1, RightArrow, Space);   // over the block, turning once
        run(70, RightArrow);
        runUntil(() => GameObject.Find("winStats"));
        run(5);
        Assert.StartsWith("Thank you for playing!\n\nGameplay stats\nDeaths: 0\nRotations: 1 (90°)\nMedals earned: ", text("winStats"));
        Assert.EndsWith("Press any key to return", text("winStats"));
        // Winning level 99 moves the unlocked maximum to 100.
        Assert.Equal(100, stats.MaxLevel);
        Transform crawl = GameObject.Find("textCrawl").transform;
        run(150);
        Assert.True(crawl.position.y > 0);   // the credits scroll up
        run(300);
        // After 450 frames the logo's z angle is exactly 180, checked to whole degrees.
        Assert.Equal(180f, GameObject.Find("CJ_LogoImage").transform.eulerAngles.z, 0);   // the logo turned twice

        press(Space);
        runUntil(() => GameObject.Find("GameMenu"));
        run(60);
        // With MaxLevel at 100 the menu builds no lock tile for any level button.
        Assert.Null(GameObject.Find("lockTile"));   // the game is beaten: no lock on the levels
        presses(DownArrow, 3);
        press(Return);
        presses(DownArrow, 7);
        press(Return);   // credits
        runUntil(() => GameObject.Find("winStats"));
        run(5);
        // Opened from the menu, the credits show a shorter text without the gameplay stats.
        Assert.Equal("Thanks for playing Color Jumper!\n\nPress any key to return", text("winStats"));
    }

    [Fact]
    public void cameraFollowsThePlayerWithLockZoomShakeAndAspectWarning()
    {
        // The level is rebuilt with zoom 2 and a locked vertical axis before it starts.
        Engine.AddScene("L0", () => { LevelController l = Scenes.Level("L0"); l.cameraZoom = 2; l.lockY = true; });
        startLevel(0);
        Camera camera = gc.gameCamera;
        // 35 / (16/9) = 19.6875, checked to three decimals at the 1920×1080 resolution restored in
        // the finally block.
        Assert.Equal(35f / (16f / 9f), camera.orthographicSize, 3);   // half the width over the aspect, times the zoom
        // The text UI is scaled by the zoom of 2 as well.
        Assert.Equal(Vector3.one * 2, gc.textUI.transform.localScale);
        run(10, RightArrow);
        run(1, Space);
        run(6);
        Assert.True(player.transform.position.y > 0.5f);
        // lockY keeps the camera at y 0 while the jump lifts the player above 0.5.
        Assert.Equal(0f, camera.transform.position.y);
        // Shortly after the player starts moving, the camera trails the player: past 0.2 but not
        // beyond the player's x.
        Assert.InRange(camera.transform.position.x, 0.2f, player.transform.position.x);
        run(100);
        Vector3 steady = camera.transform.position;
        // After 100 frames the camera has caught up to within 0.1 and sits at z -20.
        Assert.Equal(player.transform.position.x, steady.x, 1);
        Assert.Equal(-20f, steady.z);

        gc.cameraShake = 0.5f;
        run(1);
        // A shake of 0.5 moves the camera off its steady point on the very next frame.
        Assert.True(Vector3.Distance(steady, camera.transform.position) > 0.01f);
        run(30);
        // Within 30 frames the shake decays to zero and the camera returns to the steady point.
        Assert.True(gc.cameraShake <= 0 && Vector3.Distance(steady, camera.transform.position) < 0.01f);

        try
        {
            Screen.SetResolution(1000, 1000, false);   // a square window
            run(1);
            Assert.True(GameObject.Find("aspectWarningText").GetComponent<MeshRenderer>().enabled);
            // A 1:1 window raises the aspect warning and slows time to 1%.
            Assert.Equal(0.01f, Time.timeScale);
            // Holding BackQuote for one frame dismisses the warning and restores normal time.
            run(1, BackQuote);   // override
            Assert.False(GameObject.Find("aspectWarningText").GetComponent<MeshRenderer>().enabled);
            Assert.Equal(1f, Time.timeScale);
        }
        finally { Screen.SetResolution(1920, 1080, true); }
    }

    [Fact]
    public void looksFollowColourBlindModeAndThePropsMove()
    {
        // The colourblind flag is saved before Init loads, so the looks are chosen from it at
        // startup.
        PlayerPrefs.SetInt("ColorblindBool", 1);
        PlayerPrefs.Save();
        addToLevel(0, () =>
        {
            // Level 0 gets a beam with a mesh detail of 10 and a spinning pinwheel, to test their
            // mesh and motion.
            Scenes.Make("Beam", typeof(MeshFilter), typeof(MeshRenderer), typeof(WaveController)).GetComponent<WaveController>().meshDetail = 10;
            Scenes.Make("Pinwheel", typeof(pinwheelRotate));
        });
        SceneManager.LoadSceneAsync("Init", LoadSceneMode.Additive);
        // Init is loaded additively, and the test waits only until the menu is flagged active.
        runUntil(() => _GC.instance && _GC.instance.mainMenuActive);   // the loading screen is still up
        Assert.NotEqual("", text("controllerText"));   // a loading tip
        Assert.NotEqual(0f, GameObject.Find("loadingIcon").transform.eulerAngles.z);
        Color flat = GameObject.Find("BackgroundFlat").GetComponent<Renderer>().material.color;
        // The flat background colour is checked only to lie in a mid range on its red channel.
        Assert.InRange(flat.r, 0.2f, 0.5f);
        Assert.Equal(20 * 48 * 3, GameObject.Find("BackgroundTile").GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.NotEmpty(GameObject.Find("Background").GetComponentsInChildren<SpriteRenderer>());   // the gradients
        Transform prop = GameObject.Find("menuProp").transform, icon = GameObject.Find("levelBtn100/menuCollectibleIcon(Clone)/Visual").transform;
        Quaternion propTurn = prop.rotation, iconTurn = icon.rotation;
        Mesh hexes = GameObject.Find("BackgroundTile").GetComponent<MeshFilter>().mesh;
        run(2);
        Assert.NotEqual(propTurn, prop.rotation);
        Assert.NotEqual(iconTurn, icon.rotation);
        // Unity's overloaded == reports a destroyed mesh as null. So the mesh captured two frames
        // earlier has been destroyed, not only replaced.
        Assert.True(hexes == null);                            // each frame's mesh replaces and frees the last

        run(60);
        press(Return);
        waitForPlay();
        Assert.Null(GameObject.Find("LoadingText"));
        // In colourblind mode the red block uses the game controller's CB_redTexture material, the
        // same instance, as its first material.
        Assert.Same(gc.CB_redTexture, GameObject.Find("ColorBlock").GetComponent<SpriteRenderer>().sharedMaterials[0]);
        Mesh beam = GameObject.Find("Beam").GetComponent<MeshFilter>().mesh;
        // The 22 vertices and 60 triangle indices follow from the meshDetail of 10 set above.
        Assert.Equal(22, beam.vertices.Length);
        Assert.Equal(60, beam.triangles.Length);
        Transform pinwheel = GameObject.Find("Pinwheel").transform;
        float turned = pinwheel.eulerAngles.z;
        run(1);
        // A result of 359.6 after wrapping means the pinwheel's z angle fell by 0.4 degrees in one
        // frame.
        Assert.Equal(359.6f, (pinwheel.eulerAngles.z - turned + 360) % 360, 2);
    }
}
