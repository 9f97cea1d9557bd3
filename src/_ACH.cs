/*
 * Keeps one achievement record per enum key in a dictionary built during Awake, and exposes itself
 * through a static instance. UnlockAchievement sets a record's flag, reports the enum name to the
 * stats manager reached through _GC, and grants ONE_HUNDRED_TEN_PERCENT once every other entry is
 * unlocked. resetAchievements clears every flag and reports each Key. toggleAchiement sets a flag
 * from a prefixed string without reporting it or running that completion check.
 */
using System.Collections.Generic;
using UnityEngine;

public class _ACH : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake with no duplicate check, so the last instance to wake replaces any earlier
	/// one.
	/// </summary>
	public static _ACH instance;
	
	/// <summary>
	/// Read once in Awake from the static instance, so it must already be set by then; otherwise
	/// later unlock and reset calls fail on a null reference.
	/// </summary>
	private _GC _GC;
	
	/// <summary>
	/// Each entry's Key string equals its enum name, so the strings sent by UnlockAchievement (enum
	/// ToString) and by resetAchievements (Key) match.
	/// </summary>
	public Dictionary<AchievementKey, Achievement> AchievementList;
	
	public enum AchievementKey
	{
		CRUSHED,
		PUMMELED,
		SNIPED,
		TRIUMPH,
		PERSERVERENCE,
		WHAT_DOESNT_KILL_YOU,
		NAUSEA,
		FAST_MOVES,
		SMART_MOVES,
		GATHERER,
		HOARDER,
		OH_A_PIECE_OF_CANDY,
		SCAVENGER,
		SPEEDSTER,
		ONE_EIGHTY_K_DEGREES,
		SELF_IMPROVEMENT,
		TRUE_SPEEDRUN,
		WHEEEE,
		AT_LEAST_YOU_TRIED,
		GRAVITY_WONT_KEEP_US_DOWN,
		FURIOUS_FLIPPING,
		CHEESED,
		PAINBOW,
		LOCKDOWN,
		DIDNT_GET_SHOT,
		SUMMIT,
		WHATS_THIS,
		GAME_BREAKER,
		SHINE_KING,
		ONE_HUNDRED_TEN_PERCENT
	}
	
	public class Achievement
	{
		public string Key { get; set; }
		public string Name { get; protected set; }
		public bool Unlocked { get; set; }
		
		/// <summary>
		/// Unlocked defaults to false; Name can be set only here or from a subclass.
		/// </summary>
		public Achievement(string _key, string _name, bool _unlocked = false)
		{
			Key = _key;
			Name = _name;
			Unlocked = _unlocked;
		}
	}
	
	private void Awake()
	{
		instance = this;
		
		_GC = _GC.instance;
		
		InitializeAchievements();
	}
	
	public void UnlockAchievement(AchievementKey achievementKey)
	{
		// The indexer throws KeyNotFoundException for a key that was never added.
		Achievement ach = AchievementList[achievementKey];
		
		// Returning on an already unlocked entry keeps the stats manager from being told twice
		// about the same key until a reset.
		if (ach.Unlocked == true)
			return;
		
		ach.Unlocked = true;
		
		_GC.playerStatsManager.unlockAchievement (achievementKey.ToString());
		
		int unlockCount = 0;
		
		// Recounts every entry on each unlock rather than keeping a running total.
		foreach(var achievement in AchievementList)
			if (achievement.Value.Unlocked)
				unlockCount++;
		
		Debug.Log("unlock count: " + unlockCount + " || total achevements (except 110%): " + (AchievementList.Count - 1));
		
		// With the 30 entries built below, this fires at 29 unlocked; the recursive call then
		// counts 30, so the check does not fire again.
		if (unlockCount == AchievementList.Count - 1)
			UnlockAchievement(AchievementKey.ONE_HUNDRED_TEN_PERCENT);
		
	}
	
	public void resetAchievements()
	{
		foreach(var achievement in AchievementList)
		{
			achievement.Value.Unlocked = false;
			// Covers every entry, ONE_HUNDRED_TEN_PERCENT included, and changes only the flag, not
			// Name.
			_GC.playerStatsManager.resetAchievement (achievement.Value.Key);
		}
	}
	
	public void toggleAchiement (string keyString)
	{
		// Drops the first four characters, so the rest must exactly match an enum name; for
		// example any four-character prefix followed by CRUSHED yields CRUSHED. Strings shorter
		// than four characters throw.
		keyString = keyString.Substring(4);
		
		// Enum.Parse throws ArgumentException when the remaining text matches no enum name.
		AchievementKey key = (AchievementKey)System.Enum.Parse(typeof(AchievementKey), keyString);
		Achievement achievement = AchievementList[key];
		achievement.Unlocked = true;
	}
	
	private void InitializeAchievements()
	{
		// Builds a new dictionary on each call; Add throws on a repeated key, so each enum value
		// appears once.
		AchievementList = new Dictionary<AchievementKey, Achievement>();
		
		AchievementList.Add(AchievementKey.CRUSHED, new Achievement("CRUSHED", "Crushed"));
		
		AchievementList.Add(AchievementKey.PUMMELED, new Achievement("PUMMELED", "Pummeled"));
		
		AchievementList.Add(AchievementKey.SNIPED, new Achievement("SNIPED", "Sniped"));
		
		AchievementList.Add(AchievementKey.TRIUMPH, new Achievement("TRIUMPH", "Triumph!"));
		
		AchievementList.Add(AchievementKey.PERSERVERENCE, new Achievement("PERSERVERENCE", "Perserverence"));
		
		AchievementList.Add(AchievementKey.WHAT_DOESNT_KILL_YOU, new Achievement("WHAT_DOESNT_KILL_YOU", "What doesn't kill you..."));
		
		AchievementList.Add(AchievementKey.NAUSEA, new Achievement("NAUSEA", "Nausea"));
		
		AchievementList.Add(AchievementKey.FAST_MOVES, new Achievement("FAST_MOVES", "Fast moves"));
		
		AchievementList.Add(AchievementKey.SMART_MOVES, new Achievement("SMART_MOVES", "Smart moves"));
		
		AchievementList.Add(AchievementKey.GATHERER, new Achievement("GATHERER", "Gatherer"));
		
		AchievementList.Add(AchievementKey.HOARDER, new Achievement("HOARDER", "Hoarder"));
		
		AchievementList.Add(AchievementKey.OH_A_PIECE_OF_CANDY, new Achievement("OH_A_PIECE_OF_CANDY", "Oh! A piece of candy!"));
		
		AchievementList.Add(AchievementKey.SCAVENGER, new Achievement("SCAVENGER", "Scavenger"));
		
		AchievementList.Add(AchievementKey.SPEEDSTER, new Achievement("SPEEDSTER", "Speedster"));
		
		AchievementList.Add(AchievementKey.ONE_EIGHTY_K_DEGREES, new Achievement("ONE_EIGHTY_K_DEGREES", "180k Degrees"));
		
		AchievementList.Add(AchievementKey.SELF_IMPROVEMENT, new Achievement("SELF_IMPROVEMENT", "Self-improvement"));
		
		AchievementList.Add(AchievementKey.TRUE_SPEEDRUN, new Achievement("TRUE_SPEEDRUN", "True speedrun"));
		
		AchievementList.Add(AchievementKey.WHEEEE, new Achievement("WHEEEE", "Wheeee!"));
		
		AchievementList.Add(AchievementKey.AT_LEAST_YOU_TRIED, new Achievement("AT_LEAST_YOU_TRIED", "At least you tried"));
		
		AchievementList.Add(AchievementKey.GRAVITY_WONT_KEEP_US_DOWN, new Achievement("GRAVITY_WONT_KEEP_US_DOWN", "Gravity won't keep us down"));
		
		AchievementList.Add(AchievementKey.FURIOUS_FLIPPING, new Achievement("FURIOUS_FLIPPING", "Furious flipping"));
		
		AchievementList.Add(AchievementKey.CHEESED, new Achievement("CHEESED", "Cheesed!"));
		
		AchievementList.Add(AchievementKey.PAINBOW, new Achievement("PAINBOW", "Painbow"));
		
		AchievementList.Add(AchievementKey.LOCKDOWN, new Achievement("LOCKDOWN", "Lockdown"));
		
		AchievementList.Add(AchievementKey.DIDNT_GET_SHOT, new Achievement("DIDNT_GET_SHOT", "Didn't get shot"));
		
		AchievementList.Add(AchievementKey.SUMMIT, new Achievement("SUMMIT", "Summit"));
		
		AchievementList.Add(AchievementKey.WHATS_THIS, new Achievement("WHATS_THIS", "What's this?"));
		
		AchievementList.Add(AchievementKey.GAME_BREAKER, new Achievement("GAME_BREAKER", "Game breaker"));
		
		AchievementList.Add(AchievementKey.SHINE_KING, new Achievement("SHINE_KING", "Shine King"));
		
		//Unlock all achievements
		AchievementList.Add(AchievementKey.ONE_HUNDRED_TEN_PERCENT, new Achievement("ONE_HUNDRED_TEN_PERCENT", "110%"));
	}
}
