/*
 * Keeps the player's progress in one PlayerStats object, saves it through DataManager, mirrors it
 * to Steam Cloud as encrypted JSON, and derives achievements and level unlocks from it. Per-level
 * data is packed into strings: times, rotations and speedrun times are comma-separated numbers,
 * medals are one digit character per level, and collectibles are one character per slot.
 * PlayerStatsManager needs Awake before Start, because Awake creates the DataManager, a
 * placeholder stats object and the lock table, and Start then loads local data and resets it if
 * the load fails. SteamIntegration starts the Steam client and runs a coroutine that may replace
 * the local stats with cloud stats, resets them if none exist, copies unlocked Steam achievements
 * into _ACH and finally sets _GC.playerStatsLoaded. The stat setters change only memory;
 * UpdateStats is what writes the stats locally and to the cloud.
 */
using Facepunch.Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlayerStatsManager
{
    /// <summary>
    /// Created in Awake with the name "playerStats"; every local Load and Save goes through it.
    /// </summary>
    private DataManager _dataManager;
    /// <summary>
    /// Shared state: SteamIntegration reads it, replaces it with cloud data and resets it, so it
    /// can be a different object after the cloud check.
    /// </summary>
    public PlayerStats _currentStats;
    /// <summary>
    /// Maps a level limit (key) to the number of medals needed to get past it; filled once by
    /// initializeLevelLockList and read by calculateLevelLimit.
    /// </summary>
    public Dictionary<int, int> levelLockList;

    private _GC _GC;
    private _ACH _ACH;

    public PlayerStatsManager()
    {

    }

    /// <summary>
    /// Must run before Start and before any other method here, since they all dereference
    /// _dataManager or _currentStats.
    /// </summary>
    public void Awake()
    {
        _dataManager = new DataManager("playerStats");
        _currentStats = new PlayerStats();

        initializeLevelLockList();
    }

    public void Start()
    {
        this._GC = _GC.instance;
        this._ACH = _ACH.instance;
        // Replaces the empty placeholder from Awake; Load can return null, which the check below
        // handles.
        _currentStats = loadPlayerStatsFromFile();

        //Checks for empty data
        if (_currentStats == null || _currentStats.VersionNumber == string.Empty)
        {
            Debug.Log("An error occured when loading save data. Either the data was corrupted, removed, or tampered with. Removing all data and starting over.");
            // Relies on _GC being assigned above, because the reset reads levelList and
            // versionNumber from it.
            ResetAllStats();
        }
    }

    /// <summary>
    /// Writes locally first, then uploads; the upload is skipped silently when no Steam client
    /// exists.
    /// </summary>
    public void UpdateStats()
    {
        Debug.Log("Saving player stats");
        _dataManager.Save(_currentStats);
        SteamIntegration.UploadStats(_currentStats);
    }

    public PlayerStats loadPlayerStatsFromFile()
    {
        return _dataManager.Load<PlayerStats>();
    }

    /// <summary>
    /// Builds default strings sized to levelList. For 3 levels the loop runs twice, giving "0,0,0"
    /// for numeric stats and "000" for medals; with an empty levelList both strings are just "0".
    /// </summary>
    public void ResetAllStats()
    {
        string tempZeroString = string.Empty;
        string tempFalseString = string.Empty;
        // Runs Count - 1 times so the last entry can be appended without a trailing comma.
        for (int i = 0; i < this._GC.levelList.Count - 1; i++)
        {
            tempZeroString += "0,";
            tempFalseString += "0";
        }
        tempZeroString += "0";
        tempFalseString += "0";

        _currentStats = new PlayerStats();
        _currentStats.MaxLevel = 0;
        _currentStats.CurrentLevel = 0;
        _currentStats.DeathTotal = 0;
        _currentStats.RotationTotal = 0;
        // Start and gatherPlayerData treat an empty VersionNumber as bad data, so this stamp is
        // what lets the reset save be accepted on the next load.
        _currentStats.VersionNumber = this._GC.versionNumber;
        // Thirteen characters, one per slot in getCollectibleStat, which is also the total that
        // collectibleCount checks for SCAVENGER.
        _currentStats.Collectibles = "0000000000000";
        _currentStats.LevelTimes = tempZeroString;
        _currentStats.LevelRotations = tempZeroString;
        _currentStats.LevelTimesMedal = tempFalseString;
        _currentStats.LevelRotationsMedal = tempFalseString;
        _currentStats.SpeedrunTimes = tempZeroString;
        _currentStats.SpeedrunTotal = 0;
        this.UpdateStats();
    }

    #region Achievements
    /// <summary>
    /// Steam ids are the key with an "ACH_" prefix, e.g. "FOO" becomes "ACH_FOO".
    /// </summary>
    public void unlockAchievement(string key)
    {
        SteamIntegration.triggerAchievement("ACH_" + key);
    }

    public void resetAchievement(string key)
    {
        SteamIntegration.resetAchievement("ACH_" + key);
    }

    /// <summary>
    /// Counts the '1' characters in Collectibles and unlocks achievements as a side effect: any
    /// collectible unlocks OH_A_PIECE_OF_CANDY and exactly 13 unlock SCAVENGER, so every call
    /// re-sends these unlocks.
    /// </summary>
    public int collectibleCount()
    {
        int count = 0;
        string tempString = _currentStats.Collectibles;
        for (int i = 0; i < tempString.Length; i++)
        {
            if (tempString.Substring(i, 1) == "1")
            {
                count++;
            }
        }
        if (count > 0)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.OH_A_PIECE_OF_CANDY);
        }
        if (count == 13)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.SCAVENGER);
        }
        return count;
    }
    #endregion

    #region Stat Methods
    /// <summary>
    /// Replaces the single character at index with the decimal text of status, e.g. ("0000", 2, 1)
    /// gives "00" + "1" + "0" = "0010". A status outside 0–9 makes the string longer, and an index
    /// past the end throws.
    /// </summary>
    public string updateStatInt(string statData, int index, int status)
    {
        return statData.Substring(0, index) + status + statData.Substring(index + 1);
    }

    /// <summary>
    /// Parses one character, so a non-digit throws FormatException.
    /// </summary>
    public int getStatInt(string statData, int index)
    {
        return int.Parse(statData.Substring(index, 1));
    }

    /// <summary>
    /// Translates a level number into its collectible slot, e.g. level 28 reads slot 3. Levels not
    /// listed return 0, the same value as an uncollected slot.
    /// </summary>
    public int getCollectibleStat(int index)
    {
        int returnStat = 0;
        switch (index)
        {
            case 9:
                returnStat = getStatInt(_currentStats.Collectibles, 0);
                break;
            case 20:
                returnStat = getStatInt(_currentStats.Collectibles, 1);
                break;
            case 22:
                returnStat = getStatInt(_currentStats.Collectibles, 2);
                break;
            case 28:
                returnStat = getStatInt(_currentStats.Collectibles, 3);
                break;
            case 29:
                returnStat = getStatInt(_currentStats.Collectibles, 4);
                break;
            case 36:
                returnStat = getStatInt(_currentStats.Collectibles, 5);
                break;
            case 44:
                returnStat = getStatInt(_currentStats.Collectibles, 6);
                break;
            case 48:
                returnStat = getStatInt(_currentStats.Collectibles, 7);
                break;
            case 51:
                returnStat = getStatInt(_currentStats.Collectibles, 8);
                break;
            case 64:
                returnStat = getStatInt(_currentStats.Collectibles, 9);
                break;
            case 77:
                returnStat = getStatInt(_currentStats.Collectibles, 10);
                break;
            case 81:
                returnStat = getStatInt(_currentStats.Collectibles, 11);
                break;
            case 93:
                returnStat = getStatInt(_currentStats.Collectibles, 12);
                break;
        }
        return returnStat;
    }

    /// <summary>
    /// Splits on ',' and replaces one entry in place, so index must be below the entry count. The
    /// invariant culture writes "1.5" with a dot in every locale, matching the parse in
    /// getLevelTime.
    /// </summary>
    public void setLevelTime(int index, float time)
    {
        string tempString = _currentStats.LevelTimes;
        string[] tempArray = tempString.Split(","[0]);
        tempArray[index] = time.ToString(CultureInfo.InvariantCulture);
        tempString = string.Join(",", tempArray);
        _currentStats.LevelTimes = tempString;
    }

    /// <summary>
    /// A value of 0 means the level has no recorded time; bonusLevelsComplete and
    /// calculateLevelLimit rely on this.
    /// </summary>
    public float getLevelTime(int index)
    {
        string tempString = _currentStats.LevelTimes;
        string[] tempArray = tempString.Split(","[0]);
        return float.Parse(tempArray[index], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads SpeedrunTimes with the same comma format and invariant-culture parsing as LevelTimes.
    /// </summary>
    public float getSpeedrunPaceTime(int index)
    {
        string tempString = _currentStats.SpeedrunTimes;
        string[] tempArray = tempString.Split(","[0]);
        return float.Parse(tempArray[index], CultureInfo.InvariantCulture);
    }

    public void setLevelRotations(int index, int rotations)
    {
        string tempString = _currentStats.LevelRotations;
        string[] tempArray = tempString.Split(","[0]);
        tempArray[index] = rotations.ToString();
        tempString = string.Join(",", tempArray);
        _currentStats.LevelRotations = tempString;
    }

    public int getLevelRotations(int index)
    {
        string tempString = _currentStats.LevelRotations;
        string[] tempArray = tempString.Split(","[0]);
        return int.Parse(tempArray[index]);
    }

    /// <summary>
    /// In LevelTimesMedal, '1' counts as a medal and '2' counts both as a medal and as a platinum;
    /// in LevelRotationsMedal only '1' is counted. The totals then drive the threshold achievements
    /// below.
    /// </summary>
    public void checkMedalCount()
    {
        int totalMedals = 0;
        int platoCount = 0;
        int smartMovesSum = 0;
        for (int i = 0; i < _currentStats.LevelTimesMedal.Length; i++)
        {
            if (_currentStats.LevelTimesMedal.Substring(i, 1) == "1")
            {
                totalMedals++;
            }
            if (_currentStats.LevelTimesMedal.Substring(i, 1) == "2")
            {
                totalMedals++;
                platoCount++;
            }
        }

        if (totalMedals >= 10)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.FAST_MOVES);
        }
        if (platoCount > 0)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.WHATS_THIS);
        }
        if (platoCount == 15)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.GAME_BREAKER);
        }

        for (int i = 0; i < _currentStats.LevelRotationsMedal.Length; i++)
        {
            if (_currentStats.LevelRotationsMedal.Substring(i, 1) == "1")
            {
                smartMovesSum += 1;
            }
        }
        if (smartMovesSum >= 10)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.SMART_MOVES);
        }

        // Time and rotation medals are pooled here, e.g. 60 time medals plus 40 rotation medals
        // reaches 100 and unlocks GATHERER.
        if (totalMedals + smartMovesSum >= 100)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.GATHERER);
        }

        //226 is the max medal count
        if (totalMedals + smartMovesSum == 226)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.HOARDER);

            //Unlocks achievement that requires hoarder & gamebreaker
            if (this._ACH.AchievementList[_ACH.AchievementKey.GAME_BREAKER].Unlocked)
            {
                this._ACH.UnlockAchievement(_ACH.AchievementKey.SHINE_KING);
            }
        }
    }

    /// <summary>
    /// Counts every non-'0' character in both medal strings for each level in levelList, so each
    /// level adds at most 2. Both strings must be at least levelList.Count long, or Substring
    /// throws.
    /// </summary>
    public int allMedalCount()
    {
        int medalCount = 0;
        for (int i = 0; i < this._GC.levelList.Count; i++)
        {
            if (_currentStats.LevelTimesMedal.Substring(i, 1) != "0")
            {
                medalCount++;
            }
            if (_currentStats.LevelRotationsMedal.Substring(i, 1) != "0")
            {
                medalCount++;
            }
        }
        Debug.Log("Currently collected medals: " + medalCount);
        return medalCount;
    }

    /// <summary>
    /// Platinum is the '2' value in the time-medal string only.
    /// </summary>
    public int platinumMedalCount()
    {
        int platoCount = 0;
        for (int i = 0; i < this._GC.levelList.Count; i++)
        {
            if (_currentStats.LevelTimesMedal.Substring(i, 1) == "2")
            {
                platoCount++;
            }
        }
        return platoCount;
    }

    /// <summary>
    /// Checks levels 100 through 112, thirteen levels, so LevelTimes needs at least 113 entries;
    /// any level with a zero time makes the result false.
    /// </summary>
    public bool bonusLevelsComplete()
    {
        bool areTheyComplete = true;
        for (int i = 100; i <= 112; i++)
        {
            if (getLevelTime(i) == 0)
            {
                areTheyComplete = false;
            }
        }

        return areTheyComplete;
    }

    /// <summary>
    /// Takes the first lock entry whose medal requirement exceeds the player's medals. For example,
    /// 40 medals passes 6, 12, 18, 24 and 35 but not 41, giving a limit of 30. It then applies the
    /// level-completion gates from the highest to the lowest, so the lowest unfinished gate wins:
    /// with level 24 untimed the limit becomes 25.
    /// </summary>
    public int calculateLevelLimit()
    {
        int medalCount = allMedalCount();

        // If the medals meet every requirement (140 or more), the limit stays at the full level
        // count.
        int levelLimit = this._GC.levelList.Count;
        foreach (KeyValuePair<int, int> entry in levelLockList)
        {
            if (medalCount < entry.Value)
            {
                levelLimit = entry.Key;
                break;
            }
        }
        if (getLevelTime(99) == 0 && levelLimit > 100)
        {
            levelLimit = 100;
        }
        if (getLevelTime(74) == 0 && levelLimit > 75)
        {
            levelLimit = 75;
        }
        if (getLevelTime(49) == 0 && levelLimit > 50)
        {
            levelLimit = 50;
        }
        if (getLevelTime(24) == 0 && levelLimit > 25)
        {
            levelLimit = 25;
        }

        Debug.Log("Medal Count: " + medalCount + " and Locked Level: " + levelLimit);
        return levelLimit;
    }

    /// <summary>
    /// Each key is a level limit and each value is the number of medals needed to pass it; Add
    /// throws if a key is repeated.
    /// </summary>
    private void initializeLevelLockList()
    {
        // Contains level locks;  starting after levels are completed
        levelLockList = new Dictionary<int, int>();
        levelLockList.Add(5,    6);
        levelLockList.Add(10,   12);
        levelLockList.Add(15,   18);
        levelLockList.Add(20,   24);
        levelLockList.Add(24,   35);
        levelLockList.Add(30,   41);
        levelLockList.Add(35,   47);
        levelLockList.Add(40,   53);
        levelLockList.Add(45,   59);
        levelLockList.Add(49,   70);
        levelLockList.Add(55,   76);
        levelLockList.Add(60,   82);
        levelLockList.Add(65,   88);
        levelLockList.Add(70,   94);
        levelLockList.Add(74,   105);
        levelLockList.Add(80,   111);
        levelLockList.Add(85,   117);
        levelLockList.Add(90,   123);
        levelLockList.Add(95,   129);
        levelLockList.Add(99,   140);
    }

    /// <summary>
    /// Once the running total passes 5000, every later call triggers NAUSEA again.
    /// </summary>
    public void addRotationsToTotal(int rotationCount)
    {
        _currentStats.RotationTotal += rotationCount;
        if (_currentStats.RotationTotal > 5000)
        {
            this._ACH.UnlockAchievement(_ACH.AchievementKey.NAUSEA);
        }
    }
    #endregion
}

/// <summary>
/// A MonoBehaviour that survives scene loads, owns the Steam client's lifetime and provides the
/// static cloud-save and achievement helpers used by PlayerStatsManager.
/// </summary>
public class SteamIntegration : MonoBehaviour
{
    /// <summary>
    /// The name of the single Steam Cloud file that is read, created and written by the methods
    /// below.
    /// </summary>
    static string steamFilename = "playerStats.dat";

    //Steam app id placeholder
    const uint steamAppId = 0u;

    /// <summary>
    /// Static so the static helpers can reach _GC, but it is assigned only in Start, so
    /// DownloadStats' file-creation branch needs Start to have run first.
    /// </summary>
    private static _GC _GC;
    private static _ACH _ACH;

    /// <summary>
    /// The client is only created when _GC.noSteam is false; a null Client.Instance afterwards
    /// means "no Steam", and the data coroutine starts in every case.
    /// </summary>
    public void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        _GC = _GC.instance;
        _ACH = _ACH.instance;

        if (!_GC.noSteam)
        {
            Facepunch.Steamworks.Config.ForUnity(Application.platform.ToString());

            new Facepunch.Steamworks.Client(steamAppId);
        }

        if (Facepunch.Steamworks.Client.Instance == null)
        {
            Debug.LogError("Error accessing Steam!");
        }
        StartCoroutine("gatherPlayerData");
    }
    /// <summary>
    /// Tries cloud data first and falls back to the local stats. DownloadStats can also return the
    /// local stats themselves when it seeds a new cloud file.
    /// </summary>
    private IEnumerator gatherPlayerData()
    {
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Debug.Log("Steam is running, connect and get Steam Cloud stats.");
            PlayerStats steamStats = DownloadStats();
            int loader = 0;

            // Waits while steamStats is null, up to 300 fixed steps; reaching the cap counts as a
            // timeout and keeps the local data.
            while (steamStats == null && loader < 300)
            {
                loader++;
                yield return new WaitForFixedUpdate();
            }

            if (loader < 300)
            {
                Debug.Log("Steam data found");
                // An object that serializes to "{}" or has an empty VersionNumber is treated as
                // corrupt, and the local stats are kept.
                if (JsonUtility.ToJson(steamStats) != "{}" && steamStats.VersionNumber != string.Empty)
                {
                    _GC.playerStatsManager._currentStats = steamStats;
                }
                else
                {
                    Debug.Log("Steam data corrupted, using local data.");
                }
            }
            else
            {
                Debug.Log("Steam query timed out, using local data.");
            }
        }
        yield return new WaitForSeconds(0.25f);

        // Reached only when neither the local load nor the cloud produced any stats.
        if (_GC.playerStatsManager._currentStats == null)
        {
            Debug.Log("No local data found, resetting to defaults.");
            _GC.playerStatsManager.ResetAllStats();
        }
        Debug.Log("Current game data: " + JsonUtility.ToJson(_GC.playerStatsManager._currentStats));
        StartCoroutine("populateLocalAchievements");
        _GC.versionControl();
        // Set last, after achievements start syncing and versionControl runs, so it marks the
        // point where the stats are ready.
        _GC.playerStatsLoaded = true;
    }

    /// <summary>
    /// Pumps the Steam client every frame while one exists.
    /// </summary>
    private void Update()
    {
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Client.Instance.Update();
        }
    }

    //Whenever this game object is destroyed, dispose of Steam
    private void OnDestroy()
    {
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Client.Instance.Dispose();
        }
    }

    //Save the player stats to Steam Cloud
    public static void UploadStats(PlayerStats stats)
    {
        // Serializes to JSON, encrypts it and overwrites the cloud file; does nothing without a
        // client.
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            string json = JsonUtility.ToJson(stats);
            Debug.Log("Writing to file: " + json);

            Client.Instance.RemoteStorage.WriteString(steamFilename, Encrypt(json));
        }
    }

    //Get the player stats from Steam Cloud
    public static PlayerStats DownloadStats()
    {
        // Has three outcomes. With no client it returns null. If the file exists it returns the
        // decrypted stats, or null when the Base64, the padding or the JSON fails. If there is no
        // file it creates one, seeds it with the current local stats and returns that same object.
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            var storage = Client.Instance.RemoteStorage;
            if (storage.FileExists(steamFilename))
            {
                Debug.Log("Steam file found, downloading!");
                string json = storage.ReadString(steamFilename);

                Debug.Log("Current steam data: " + json);
                try
                {
                    return JsonUtility.FromJson<PlayerStats>(Decrypt(json));
                } catch
                {
                    return null;
                }
            }
            else
            {
                Debug.Log("Steam file not found, creating!");
                storage.CreateFile(steamFilename);

                //This will push the current level-based data to Steam, populating the new save file
                Debug.Log("Writing these stats to Steam file: " + JsonUtility.ToJson(_GC.playerStatsManager._currentStats));
                string json = JsonUtility.ToJson(_GC.playerStatsManager._currentStats);
                storage.WriteString(steamFilename, Encrypt(json));

                return _GC.playerStatsManager._currentStats;
            }
        }
        else
        {
            Debug.Log("Steam not running, do nothing.");
            return null;
        }
    }

    //Trigger an achievement on Steam
    public static void triggerAchievement(string key)
    {
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Debug.Log("Steam is running, send command to unlock achievement. Key: " + key);
            Facepunch.Steamworks.Client.Instance.Achievements.Trigger(key);
        }
        else
        {
            Debug.Log("Steam isn't running, achievement key " + key + " cannot be sent.");
        }
    }

    //Reset an achievement on Steam
    public static void resetAchievement(string key)
    {
        // The reset is followed by storeStats so the change is committed.
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Debug.Log("Steam is running, send command to reset achievement by key: " + key);
            Facepunch.Steamworks.Client.Instance.Achievements.Reset(key);
            SteamIntegration.storeStats();
        }
        else
        {
            Debug.Log("Steam isn't running, achievement key " + key + " cannot be reset.");
        }
    }

    //Stores stats on Steam
    public static void storeStats()
    {
        // Assumes a client exists; it throws NullReferenceException otherwise, so callers check
        // Client.Instance first, as resetAchievement does.
        Facepunch.Steamworks.Client.Instance.Stats.StoreStats();
    }

    //Marks the achievements already unlocked on Steam as unlocked in-game
    private IEnumerator populateLocalAchievements()
    {
        if (Facepunch.Steamworks.Client.Instance != null)
        {
            Facepunch.Steamworks.Achievement[] steamAchievementList = Facepunch.Steamworks.Client.Instance.Achievements.All;
            int loader = 0;

            while (steamAchievementList == null && loader < 600)
            {
                loader++;
                steamAchievementList = Facepunch.Steamworks.Client.Instance.Achievements.All;
                yield return new WaitForFixedUpdate();
            }

            if (loader < 600)
            {
                foreach (Facepunch.Steamworks.Achievement item in steamAchievementList)
                {
                    if (item.State)
                    {
                        _ACH.toggleAchiement(item.Id);
                    }
                }
            }
            else
            {
                Debug.Log("Achievement list population timed out.");
            }
        }
        else
        {
            Debug.Log("Not connected to Steam, can't retrieve achievement list.");
        }
    }

    /// <summary>
    /// Encrypts with Rijndael using a 32-byte (256-bit) key and the default 128-bit block, in ECB
    /// mode so no IV is needed. PKCS7 pads the input to a multiple of 16 bytes, and the result is
    /// returned as Base64.
    /// </summary>
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
        byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// Reverses Encrypt. Invalid Base64 or bad padding throws, and DownloadStats catches this and
    /// returns null.
    /// </summary>
    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray = UTF8Encoding.UTF8.GetBytes("12345678901234567890123456789012");
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return UTF8Encoding.UTF8.GetString(resultArray);
    }
}
