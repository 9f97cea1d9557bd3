// Achievements, Steam, the save files, audio and the rules of medals, stats and achievements.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Key = _ACH.AchievementKey;

public class SaveTests : GameTest
{
    /// <summary>
    /// The local save lives directly in dataPath. The cloud helper below builds paths in a
    /// steam/remote folder under the same root, where the cloud copy and the achievement files are
    /// written.
    /// </summary>
    string localSave { get { return Path.Combine(dataPath, "playerStats.dat"); } }
    string cloud(string name) { return Path.Combine(dataPath, "steam", "remote", name); }
    /// <summary>
    /// Each achievement is a file named ACH_ plus the key's name, holding "1" when set and "0"
    /// after a reset.
    /// </summary>
    string steamAchievement(Key key) { return File.ReadAllText(cloud("ACH_" + key + ".achievement")); }
    static string decrypt(string path) { return SteamIntegration.Decrypt(File.ReadAllText(path)); }
    /// <summary>
    /// Save files are encrypted JSON; they are decrypted before JsonUtility parses them into
    /// PlayerStats.
    /// </summary>
    static PlayerStats readStats(string path) { return JsonUtility.FromJson<PlayerStats>(decrypt(path)); }
    PlayerStatsManager manager { get { return gc.playerStatsManager; } }
    /// <summary>
    /// Reads the in-game achievement list, not the Steam file, so both sides can be checked
    /// separately.
    /// </summary>
    bool unlocked(Key key) { return _ACH.instance.AchievementList[key].Unlocked; }

    /// <summary>Runs, jumps over level 0's red block and on into the goal (well under the platinum time).</summary>
    void winLevelZeroFast()
    {
        run(17, KeyCode.RightArrow);
        run(1, KeyCode.RightArrow, KeyCode.Space);
        // The loop ends as soon as level 0 has a recorded time, holding right for up to 200
        // frames.
        runUntil(() => manager.getLevelTime(0) > 0, 200, KeyCode.RightArrow);
    }

    [Fact]
    public void achievementGoesToSteamIsMarkedAtBootAndResets()
    {
        startLevel(0);
        winLevelZeroFast();
        Assert.Equal("1", steamAchievement(Key.WHATS_THIS));   // a platinum medal
        // A achievement that was not earned gets no file at all.
        Assert.False(File.Exists(cloud("ACH_CRUSHED.achievement")));

        // After a restart, level 1 is started so the list is rebuilt at boot from the stored
        // files.
        restart();
        startLevel(1);
        Assert.True(unlocked(Key.WHATS_THIS));                // read back from Steam's list
        Assert.False(unlocked(Key.CRUSHED));

        Debug.isDebugBuild = true;
        run(1, KeyCode.RightShift, KeyCode.O);                 // the debug reset, in a level
        // The debug reset writes "0" into every key's file, not only into the files that were set.
        Assert.All(Enum.GetValues<Key>(), key => Assert.Equal("0", steamAchievement(key)));
    }

    [Fact]
    public void steamCloudCopyIsCreatedWrittenEncryptedAndWinsOverLocalData()
    {
        boot();
        stats.DeathTotal = 5;
        manager.UpdateStats();
        Assert.Equal(5, readStats(cloud("playerStats.dat")).DeathTotal);
        // The field name is absent from both files' raw text, so both copies are stored encrypted.
        Assert.DoesNotContain("DeathTotal", File.ReadAllText(cloud("playerStats.dat")));
        Assert.DoesNotContain("DeathTotal", File.ReadAllText(localSave));
        string json = JsonUtility.ToJson(stats);
        // Encrypt and Decrypt round-trip a full stats JSON unchanged.
        Assert.Equal(json, SteamIntegration.Decrypt(SteamIntegration.Encrypt(json)));

        File.Delete(cloud("playerStats.dat"));                 // missing: made from the local save
        restart();
        boot();
        Assert.Contains("Steam file not found, creating!", log);
        // The recreated cloud copy carries the local save's DeathTotal of 5.
        Assert.Equal(5, readStats(cloud("playerStats.dat")).DeathTotal);

        PlayerStats older = readStats(localSave);              // the local save falls behind the cloud
        older.DeathTotal = 3;
        // The local file is rewritten with a lower count of 3, while the cloud copy still holds 5.
        File.WriteAllText(localSave, SteamIntegration.Encrypt(JsonUtility.ToJson(older)));
        restart();
        boot();
        // Booting loads 5, so the cloud copy is preferred over the differing local one.
        Assert.Equal(5, stats.DeathTotal);
    }

    [Fact]
    public void withoutSteamTheSaveStaysLocal()
    {
        Scenes.register("nosteam");
        boot();
        Assert.Null(Facepunch.Steamworks.Client.Instance);
        // With the nosteam start word no Steam client exists, no steam folder is made, and the
        // save is written only locally.
        Assert.False(Directory.Exists(Path.Combine(dataPath, "steam")));
        Assert.True(File.Exists(localSave));
    }

    [Fact]
    public void statsAndGhostAreKeptBetweenRuns()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under German formatting a float would print with a comma, which would break the
        // comma-separated time and ghost strings. The reloaded time must still match exactly.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a decimal comma changes nothing in the files
        try
        {
            startLevel(0);
            winLevelZeroFast();
            float time = manager.getLevelTime(0);
            // LevelTimes holds one comma-separated entry for each of the 113 levels.
            Assert.Equal(113, stats.LevelTimes.Split(',').Length);
            Assert.InRange(time, 1, 2.5f);
            string ghost = gc.ghostRecordingManager._ghostRecordings["0"];
            // Recordings are keyed by level number as a string. Each frame is three '|'-separated
            // fields ended by a comma, and the first frame is all zeros.
            Assert.StartsWith("0|0|0,", ghost);
            // TrimEnd drops the final comma so Split yields no empty frame.
            Assert.All(ghost.TrimEnd(',').Split(','), frame => Assert.Equal(3, frame.Split('|').Length));

            // The cloud copy is deleted, so the reload must come from the local save alone.
            File.Delete(cloud("playerStats.dat"));             // only the local files
            restart();
            boot();
            Assert.Equal(time, manager.getLevelTime(0));
            // Winning level 0 unlocked level 1.
            Assert.Equal(1, stats.MaxLevel);
            Assert.Equal(ghost, gc.ghostRecordingManager._ghostRecordings["0"]);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void oldVersionSaveLosesGhostsFiveAndSixAndIsBroughtUpToDate()
    {
        boot();
        foreach (string level in new[] { "4", "5", "6" })
            gc.ghostRecordingManager._ghostRecordings[level] = "0|0|0,";
        gc.ghostRecordingManager.UpdateRecordings();
        stats.VersionNumber = "v1.05";
        manager.UpdateStats();

        restart();
        boot();
        Assert.Contains("Disparity in version number detected (v1.05 vs " + Scenes.Version + ")", log);
        // After the version mismatch only the level 4 recording is left. Levels 5 and 6 are
        // dropped from memory and, as the last check shows for "5", from the ghost file.
        Assert.Equal(new[] { "4" }, gc.ghostRecordingManager._ghostRecordings.Keys);
        // The stored version is brought up to the current one, so the migration runs once.
        Assert.Equal(Scenes.Version, readStats(localSave).VersionNumber);
        Assert.DoesNotContain("\"5\"", decrypt(Path.Combine(dataPath, "ghostRecordings.dat")));
    }

    [Fact]
    public void unreadableSaveResetsTheStats()
    {
        boot();
        stats.DeathTotal = 9;
        manager.UpdateStats();
        File.WriteAllText(localSave, "not a save");
        // Both the local and the cloud file are overwritten with text that cannot be decrypted or
        // parsed.
        File.WriteAllText(cloud("playerStats.dat"), "not a save");

        restart();
        boot();
        Assert.Contains("Removing all data and starting over", log);
        Assert.Contains("Steam query timed out, using local data.", log);
        Assert.Equal(0, stats.DeathTotal);
        // The reset rebuilds LevelTimes as 113 zero entries, and the rewritten local save parses
        // again.
        Assert.Equal(string.Join(",", Enumerable.Repeat("0", 113)), stats.LevelTimes);
        Assert.Equal(0, readStats(localSave).DeathTotal);      // a readable save again
    }

    [Fact]
    public void musicFollowsSectionAndIntensityWithCrossfadeVolumesSfxAndBeamLoops()
    {
        startLevel(0);
        _AC ac = _AC.instance;
        AudioSource[] music = { GameObject.Find("MusicSource1").GetComponent<AudioSource>(), GameObject.Find("MusicSource2").GetComponent<AudioSource>() };
        // The two sources swap roles when the track changes, so the playing one is found by its
        // clip.
        AudioSource playing() { return music.Single(m => m.clip == ac.currentMusic()); }
        AudioSource other() { return music.Single(m => m.clip != ac.currentMusic()); }
        run(50);
        Assert.Same(ac.section1Music[0], ac.currentMusic());
        Assert.True(playing().isPlaying);
        // Music volume is the setting over 10, squared: (8/10)² = 0.64. The idle source is silent.
        Assert.Equal(0.64f, playing().volume, 3);              // volume 8 of 10, squared
        Assert.Equal(0f, other().volume);

        // Intensity is set to 9 so that a single death raises it to 10 and moves section 1 to its
        // next track.
        ac.modifyIntensity(9);
        LevelController first = level;
        run(40, KeyCode.RightArrow);                           // dies on the red block: intensity 10
        runUntil(() => level != first);
        run(10);
        Assert.Same(ac.section1Music[1], ac.currentMusic());   // the next track, fading in
        Assert.InRange(playing().volume, 0.01f, 0.6f);
        // Ten frames into the crossfade, both sources are partly audible.
        Assert.InRange(other().volume, 0.01f, 0.6f);
        run(50);
        Assert.Equal(0.64f, playing().volume, 3);
        Assert.Equal(0f, other().volume);

        ac.updateAudioVolume(5);
        // (5/10)² = 0.25, applied at once to the playing source and saved in PlayerPrefs.
        Assert.Equal(0.25f, playing().volume, 3);
        Assert.Equal(5, PlayerPrefs.GetInt("AudioVolume"));
        ac.updateSFXVolume(4);
        runUntil(() => level.gameActive);
        press(KeyCode.Space);
        AudioSource sfx = GameObject.Find("SFXSource").GetComponent<AudioSource>();
        Assert.Same(ac.playerRotate, sfx.lastOneShot);
        // (4/10)² = 0.16 for the rotation one-shot at SFX volume 4.
        Assert.Equal(0.16f, sfx.lastOneShotVolume, 3);         // at the SFX volume, 4 of 10 squared

        int index = ac.playSoundLoop(ac.section2RedBeam);
        // playSoundLoop returns a zero-based index, while the source names are numbered from 1.
        AudioSource beam = GameObject.Find("BeamAudioSource" + (index + 1)).GetComponent<AudioSource>();
        Assert.True(beam.isPlaying);
        Assert.Same(ac.section2RedBeam, beam.clip);
        run(20);
        // Half of the SFX volume: 0.16 / 2 = 0.08.
        Assert.Equal(0.08f, beam.volume, 3);                   // settles at half the SFX volume
        ac.stopSoundLoop(index);
        run(60);
        // Sixty frames after stopSoundLoop the beam source is no longer playing.
        Assert.False(beam.isPlaying);
    }

    [Fact]
    public void winLevelGivesMedalsAndKeepsOnlyBetterTimesAndRotations()
    {
        boot();
        void win(float seconds, int rotations)
        {
            stats.CurrentLevel = 3;
            // Moving levelTimer back by the given seconds makes the win measure exactly that
            // elapsed time.
            gc.levelTimer = Time.time - seconds;
            gc.numberOfRotations = rotations;
            gc.winLevel(8, 3, 2);                              // goal 8 s, platinum 3 s, 2 rotations
        }
        int timeMedal() { return manager.getStatInt(stats.LevelTimesMedal, 3); }
        int rotationMedal() { return manager.getStatInt(stats.LevelRotationsMedal, 3); }

        win(5, 4);
        // 5 s beats the 8 s goal but not the 3 s platinum, so the time medal is 1. Four rotations
        // exceed the two allowed, so there is no rotation medal.
        Assert.Equal(1, timeMedal());
        Assert.Equal(0, rotationMedal());
        Assert.Equal(5f, manager.getLevelTime(3), 2);
        Assert.Equal(4, manager.getLevelRotations(3));
        // Winning level 3 raises MaxLevel to 4.
        Assert.Equal(4, stats.MaxLevel);

        win(9, 2);                                             // slower, fewer rotations
        // The slower 9 s is not stored, while the two rotations meet the limit and are stored with
        // a rotation medal.
        Assert.Equal(5f, manager.getLevelTime(3), 2);
        Assert.Equal(1, timeMedal());
        Assert.Equal(2, manager.getLevelRotations(3));
        Assert.Equal(1, rotationMedal());

        win(2, 6);                                             // platinum, more rotations
        Assert.Equal(2, timeMedal());
        // 2 s beats platinum, which lifts the time medal to 2 and unlocks WHATS_THIS. The higher
        // rotation count does not replace the stored 2.
        Assert.Equal(2f, manager.getLevelTime(3), 2);
        Assert.Equal(2, manager.getLevelRotations(3));
        Assert.True(unlocked(Key.WHATS_THIS));

        win(6, 1);                                             // a platinum is never lowered
        // 6 s would earn only a 1, but the stored 2 stays.
        Assert.Equal(2, timeMedal());
    }

    [Fact]
    public void statStringsMedalCountsLevelLimitAndAchievements()
    {
        boot();
        // updateStatInt puts the digit 1 at index 1 of "0002". getStatInt reads the digit at index
        // 3 of "0102", which is 2.
        Assert.Equal("0102", manager.updateStatInt("0002", 1, 1));
        Assert.Equal(2, manager.getStatInt("0102", 3));
        manager.setLevelTime(5, 1.25f);
        Assert.Equal(1.25f, manager.getLevelTime(5));
        // A level with no stored time reads as 0.
        Assert.Equal(0f, manager.getLevelTime(4));

        stats.LevelTimesMedal = new string('2', 10) + new string('0', 103);
        stats.LevelRotationsMedal = new string('1', 10) + new string('0', 103);
        // Ten time medals at 2 and ten rotation medals at 1 give 20 medals, of which the ten 2s
        // are platinum.
        Assert.Equal(20, manager.allMedalCount());
        Assert.Equal(10, manager.platinumMedalCount());
        Assert.Equal(20, manager.calculateLevelLimit());      // level 20 needs 24 medals
        manager.checkMedalCount();
        Assert.True(unlocked(Key.FAST_MOVES) && unlocked(Key.SMART_MOVES) && unlocked(Key.WHATS_THIS));
        Assert.False(unlocked(Key.GATHERER) || unlocked(Key.GAME_BREAKER));

        stats.LevelTimesMedal = new string('2', 15) + new string('1', 98);   // all 226 medals
        stats.LevelRotationsMedal = new string('1', 113);
        // Even with every medal, the limit stays at 25 until level 24 has a time. Times for 24,
        // 49, 74 and 99 then raise it to 50, 100 and 113.
        Assert.Equal(25, manager.calculateLevelLimit());      // until boss 24 has a time
        manager.setLevelTime(24, 30);
        Assert.Equal(50, manager.calculateLevelLimit());
        manager.setLevelTime(49, 30);
        manager.setLevelTime(74, 30);
        Assert.Equal(100, manager.calculateLevelLimit());
        manager.setLevelTime(99, 30);
        Assert.Equal(113, manager.calculateLevelLimit());
        manager.checkMedalCount();
        Assert.True(unlocked(Key.GATHERER) && unlocked(Key.HOARDER) && unlocked(Key.GAME_BREAKER) && unlocked(Key.SHINE_KING));

        foreach (Key key in Enum.GetValues<Key>().Where(k => k != Key.PAINBOW && k != Key.ONE_HUNDRED_TEN_PERCENT))
            _ACH.instance.UnlockAchievement(key);
        Assert.False(unlocked(Key.ONE_HUNDRED_TEN_PERCENT));
        _ACH.instance.UnlockAchievement(Key.PAINBOW);          // the last of the others
        Assert.True(unlocked(Key.ONE_HUNDRED_TEN_PERCENT));
        // Unlocking PAINBOW grants ONE_HUNDRED_TEN_PERCENT, and it is written to its Steam file
        // too.
        Assert.Equal("1", steamAchievement(Key.ONE_HUNDRED_TEN_PERCENT));
    }
}
