/*
 * Keeps one controller alive across scenes that fades the screen, loads and unloads level scenes
 * additively, and records per-level and per-run results into playerStatsManager. Awake publishes
 * the static instance, creates the stats and ghost managers and seeds PlayerPrefs defaults. Start
 * reads the other singletons and starts initializeSteam, which waits for playerStatsLoaded before
 * reopening an already open level or loading the main menu. Levels end through winLevel or
 * loseLevel, which update counters and medals and then start levelTransition or loadSceneByString.
 * Both coroutines raise fadeDirection, swap the scene named in tempLevelName, then lower
 * fadeDirection so OnGUI fades back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SceneManagement;

public class _GC : MonoBehaviour
{
	private _AC				_AC;
	private _ACH			_ACH;

    public string			versionNumber;
	public bool 			demoMode;
	public bool				noSteam;
	public bool 			conventionMode;
	public float			conventionTimer;
	/// <summary>
	/// Found by name in Awake; it is shown and hidden by moving its local position rather than by
	/// deactivating it.
	/// </summary>
	public Transform 		conventionTimerObject				{ get; private set; }
	[HideInInspector] public
	Transform 				conventionPopupText;
	[HideInInspector] public
	TextMesh				conventionTimerText;

	[HideInInspector] public
	Camera 					gameCamera;

	[HideInInspector] public
	Resolution				defaultResolution; 
	/// <summary>
	/// Once the backquote key sets this during the aspect warning, it stays true for the session
	/// and keeps updateCameraOrtho from showing the warning again.
	/// </summary>
	private bool			aspectRatioOverride;
	/// <summary>
	/// Zoom factor read from the open level's LevelController, or 1 when there is none; it scales
	/// the orthographic size and the text UI.
	/// </summary>
	private float			cameraZoom;
	/// <summary>
	/// Window size from the previous frame, so Update reacts only when the size changes; it starts
	/// at zero, so the first frame always counts as a change.
	/// </summary>
	private Vector2			pastFrameSize;

	[HideInInspector] public
	GameObject				textUI;

	[Header				("Level List")] 
	public List<string>		levelList;
	[HideInInspector] private
	string					tempLevelName;
	public GameObject		endOfLevel;
	[HideInInspector] public
	bool 					replayLevel			= false;
	[HideInInspector] public
	bool 					levelFirstLoad		= false;

	[HideInInspector] public
	bool 					speedrunModeEnabled;
	[HideInInspector] public
	float					speedrunTime;
	[HideInInspector] public
	string					speedrunTimeTracking;
	[HideInInspector] public
	float					speedrunOldTime;
	[HideInInspector] public
	int						runStartLevel;
	[HideInInspector] public
	int						runDeathCount;
	[HideInInspector] public
	int						runRotateCount;
	[HideInInspector] public
	int						levelDeathCount;

	[Header				("Fade Transition Vars")]
	public Texture2D		fadeTexture;	
	public float			fadeSpeed;				
	public Color 			fadeColor;	
	
	[Header				("Default Materials")]
	public Material			blackTexture;
	public Material			blueTexture;
	public Material			grayTexture;
	public Material			greenTexture;
	public Material			redTexture;
	public Material			yellowTexture;

	[Header				("Colorblind Materials")]
	public Material			CB_blackTexture;
	public Material			CB_blueTexture;
	public Material			CB_greenTexture;
	public Material			CB_redTexture;
	public Material			CB_yellowTexture;
	public Material			CB_blackParticle;
	public Material			CB_blueParticle;
	public Material			CB_greenParticle;
	public Material			CB_redParticle;
	public Material			CB_yellowParticle;

	//Game Materials
	public static Material		blackMaterial;		public static Material blackParticle;
	public static Material		blueMaterial;		public static Material	blueParticle;
	public static Material		grayMaterial;		public static Material	grayParticle;
	public static Material		greenMaterial;		public static Material	greenParticle;
	public static Material		redMaterial;		public static Material	redParticle;
	public static Material		yellowMaterial;		public static Material	yellowParticle;

	//Player prefs
	public bool colorBlindMode;
	public bool rotationCounterDegrees;
	public bool ghostModeEnabled;
	
	public float cameraShake;

    public static _GC instance;
	[HideInInspector] public
	string 					_messageOutput;
	[HideInInspector] public
	int						numberOfRotations;
	[HideInInspector] public
	float 					levelTimer;
	[HideInInspector] public
	string 					pastLevelStats;
	[HideInInspector] public
	bool 					displayPastLevelStats;

	//Managers
	public				PlayerStatsManager	playerStatsManager;
	public				GhostRecordingManager	ghostRecordingManager;
	[HideInInspector] public
	bool				playerStatsLoaded;
	[HideInInspector] public
	bool				mainMenuLoaded;
	[HideInInspector] public
	bool				mainMenuActive;
	[HideInInspector] public
	bool				loadCreditsOnly;

	/// <summary>
	/// GUI.depth value for the fade; lower depths draw on top, so the fade covers other GUI.
	/// </summary>
	int 				drawDepth 			= -1000;		
	/// <summary>
	/// Starts fully opaque with direction -1, so the game fades in from black at launch.
	/// </summary>
	float 				fadeAlpha 			= 1f;			
	int 				fadeDirection 		= -1;	
	/// <summary>
	/// Index of the collectible picked up in the current level, or -1 for none; the transitions
	/// reset it to -1.
	/// </summary>
	int					collectibleGetIndex = -1;

	void Awake ()		//Called when the object is intialized, which is hella early. Used for initialization tasks that should be done before the game starts.
	{		
        // Set before anything else so objects that read _GC.instance in their own Awake or Start
        // can find it; the last _GC to wake wins.
        instance = this;

		//INITIALIZE STEAM
		playerStatsManager = new PlayerStatsManager ();
		playerStatsLoaded = false;
		playerStatsManager.Awake ();
			
		ghostRecordingManager = new GhostRecordingManager();
		ghostRecordingManager.Awake();

		// Both objects must exist in the open scene at Awake; Find returns null otherwise and the
		// .transform access throws.
		conventionTimerObject				= GameObject.Find ("conventionTimer").transform;
		conventionPopupText					= GameObject.Find ("conventionPopup").transform;
		conventionTimerText					= conventionTimerObject.GetComponentInChildren<TextMesh> ();
		showConventionPopup(false);
		showConventionTimer(false);
		Cursor.visible						= false;

		defaultResolution					= Screen.currentResolution;

		// Each key gets a default only when missing, so existing choices survive; toggles are
		// stored as 1 or 0, colorblind defaulting to 0 and degrees to 1.
		if (!PlayerPrefs.HasKey ("ColorblindBool")) 
			PlayerPrefs.SetInt("ColorblindBool", 0);
		colorBlindMode	=					PlayerPrefs.GetInt("ColorblindBool") == 1 ? true : false;
		if (!PlayerPrefs.HasKey ("ShowDegrees")) 
			PlayerPrefs.SetInt("ShowDegrees", 1);
		rotationCounterDegrees =			PlayerPrefs.GetInt("ShowDegrees") == 1 ? true : false;
		if (!PlayerPrefs.HasKey ("AudioVolume")) 
			PlayerPrefs.SetInt("AudioVolume", 8);
		if (!PlayerPrefs.HasKey ("SFXVolume")) 
			PlayerPrefs.SetInt("SFXVolume", 8);
		if (!PlayerPrefs.HasKey ("Language_Select")) 
			PlayerPrefs.SetInt("Language_Select", 0);
		if (!PlayerPrefs.HasKey ("GhostMode")) 
			PlayerPrefs.SetInt("GhostMode", 0);
		ghostModeEnabled					=	PlayerPrefs.GetInt("GhostMode") == 1 ? true : false;
	}
	
	void Start ()		//Called just before any of the Update functions are called the first time. Used for initialization tasks that need to be done after the game has started.
	{								
		// Read in Start, after every Awake in the scene has run, so these instance fields are
		// already assigned.
		_ACH							=	_ACH.instance;
		_AC								=   _AC.instance;
		if (Application.platform == RuntimePlatform.OSXPlayer && Screen.fullScreen)
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		// Parked at a fixed spot until updateCameraOrtho places it relative to the camera inside a
		// level.
		textUI							=	GameObject.Find ("textUI");		textUI.transform.position		=	new Vector3 (-3.5f, 20f, 1f);
		// Fills the static material fields from the saved choice; anything reading them before
		// this sees null.
		toggleColorBlind				(colorBlindMode);
		fadeColor						=	Color.black;	fadeSpeed	=	0.25f;
		playerStatsManager.Start ();
		ghostRecordingManager.Start();
		StartCoroutine("initializeSteam");
    }

	void OnGUI ()
	{ // Performed whenever the window is repainted, to draw and update GUI elements
	// is like an animation function, needs to be run a few times a second
		if ((fadeDirection == 1 && fadeAlpha < 1) || (fadeDirection == -1 && fadeAlpha > 0))
		{
			fadeAlpha += fadeDirection * (Time.deltaTime / fadeSpeed);	
			fadeAlpha = Mathf.Clamp01(fadeAlpha);
		}

		if (fadeAlpha > 0)
		{		
			GUI.color 	=	new Color (fadeColor.r, fadeColor.g, fadeColor.b, fadeAlpha);
			GUI.depth 	= 	drawDepth;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		}
	}
	
	void Update ()	
	{   // Performed once before rendering the next frame
		// On a size change, a fullscreen width above 1920 is forced down to 1920x1080, then the
		// camera size is recomputed for the new aspect.
		if (pastFrameSize != new Vector2 (Screen.width, Screen.height))
		{
			if (Screen.width > 1920 && Screen.fullScreen)
				Screen.SetResolution(1920, 1080, true);
			updateCameraOrtho ();
		}
		pastFrameSize = new Vector2 (Screen.width, Screen.height);

		// A timeScale of exactly 0.01 is the pause updateCameraOrtho sets along with the aspect
		// warning; holding backquote then sets the override and reruns it, which hides the warning
		// and restores timeScale 1.
		if (Time.timeScale == 0.01f && !aspectRatioOverride && Input.GetKey (KeyCode.BackQuote))
		{ 
			Debug.Log ("aspect ratio override!");
			aspectRatioOverride = true;
			updateCameraOrtho ();
		}
    }

	public void loadLevel (int levelInt)		//Called from LevelSelect.cs and MainMenu.cs
	{
		// Only the index is set here; levelTransition reads it after the fade-out finishes.
		playerStatsManager._currentStats.CurrentLevel			=	levelInt;
		StartCoroutine ("levelTransition");
	}
	IEnumerator loadMainMenu ()
	{
		// Gives the loading screen 1.5 s, then loads the menu behind a one-second black fade;
		// LoadingText is destroyed one second later.
		yield return new WaitForSeconds(1.5f);
		fadeColor				= 	Color.black;	
		fadeSpeed				=	1f;
		StartCoroutine("loadSceneByString", "MainMenu");
		Destroy (GameObject.Find ("LoadingText"), 1);
	}

	public void collectibleObtained (int i)
	{
		collectibleGetIndex = i;
	}
	
	public void winLevel (float goalTime, float platGoalTime, int goalRotations)		//Called from PlayerController.cs when you reach the end of a level
	{
		// Level time is added to the run total before anything else, so both speedrun paths below
		// see the finished level included.
		speedrunTime += Time.time - levelTimer;																										//update speedrun time
		speedrunTimeTracking += "," + speedrunTime.ToString(CultureInfo.InvariantCulture);
		playerStatsManager.addRotationsToTotal (numberOfRotations);
		// More than 20 deaths on this level earn the achievement; the counter resets on every win.
		if (levelDeathCount > 20)
			_ACH.UnlockAchievement (_ACH.AchievementKey.PERSERVERENCE);
		levelDeathCount = 0;

		// Levels 24, 49, 74 and 99 end the four sections; a run that started at or before a
		// section's first level and died fewer than five times only gets a log line.
		if (runDeathCount < 5)
		{
			if (playerStatsManager._currentStats.CurrentLevel == 24	&& runStartLevel == 0)
				Debug.Log ("YOU BEAT IT WITHOUT DYING! #1");
			if (playerStatsManager._currentStats.CurrentLevel == 49	&& runStartLevel <= 25)
				Debug.Log ("YOU BEAT IT WITHOUT DYING! #2");
			if (playerStatsManager._currentStats.CurrentLevel == 74	&& runStartLevel <= 50)
				Debug.Log ("YOU BEAT IT WITHOUT DYING! #3");
			if (playerStatsManager._currentStats.CurrentLevel == 99	&& runStartLevel <= 75)
				Debug.Log ("YOU BEAT IT WITHOUT DYING! #4");
		}
		if (_AC.intensityStayedLow)
		{
			if (playerStatsManager._currentStats.CurrentLevel == 24	&& runStartLevel == 0	)
				Debug.Log ("YOU KEPT YOUR COOL IN SECTION 1");
			if (playerStatsManager._currentStats.CurrentLevel == 49	&& runStartLevel <= 25	)
				Debug.Log ("YOU CHILLED OUT IN SECTION 2");
			if (playerStatsManager._currentStats.CurrentLevel == 74	&& runStartLevel <= 50	)
				Debug.Log ("YOU WERE ICE COLD IN SECTION 3");
			if (playerStatsManager._currentStats.CurrentLevel == 99	&& runStartLevel <= 75	)
				Debug.Log ("YOU CHILLED TO THE MAX IN SECTION 4");
		}
		// After a section-ending level the flag is set back to true for the next section.
		if (playerStatsManager._currentStats.CurrentLevel == 24 || playerStatsManager._currentStats.CurrentLevel == 49 || playerStatsManager._currentStats.CurrentLevel == 74)
			_AC.intensityStayedLow = true;
		if (playerStatsManager.bonusLevelsComplete ())
			_ACH.UnlockAchievement (_ACH.AchievementKey.SUMMIT);
		if (playerStatsManager._currentStats.CurrentLevel == 71)
			_ACH.UnlockAchievement (_ACH.AchievementKey.DIDNT_GET_SHOT);

		float levelTime			=	Time.time - levelTimer;
		print ("Time: " + levelTime + " and Rotations: " + numberOfRotations);
		
		// The collectible index is stored with value 1 in the Collectibles stat, and the returned
		// value replaces the old one.
		if (collectibleGetIndex != -1) 							//If the player got the collectible for this stage, add it to the total
		{
			playerStatsManager._currentStats.Collectibles	=	playerStatsManager.updateStatInt (playerStatsManager._currentStats.Collectibles, collectibleGetIndex, 1);
			playerStatsManager.collectibleCount ();
		}

		// A stored best time of 0 means no record, so any time beats it; for example a stored 12.5
		// and a time of 11.2 stores 11.2.
		float emeraldTime		=	playerStatsManager.getLevelTime (playerStatsManager._currentStats.CurrentLevel);
		if (emeraldTime == 0 || levelTime < emeraldTime)
		{
			playerStatsManager.setLevelTime (playerStatsManager._currentStats.CurrentLevel, levelTime);
		}
		// Medal values are 0 none, 1 goal and 2 platinum; platinum is written only below 2 and the
		// goal medal only over 0, so a medal is never downgraded. For example, goal 30, platinum
		// 20, time 25 and stored 0 gives 1.
		if (levelTime <= platGoalTime && playerStatsManager.getStatInt(playerStatsManager._currentStats.LevelTimesMedal, playerStatsManager._currentStats.CurrentLevel) < 2)
		{			// set platinum time level medal for current level to 2
			playerStatsManager._currentStats.LevelTimesMedal						=	playerStatsManager.updateStatInt (playerStatsManager._currentStats.LevelTimesMedal, playerStatsManager._currentStats.CurrentLevel, 2);
			if (playerStatsManager._currentStats.CurrentLevel == 42)
				_ACH.UnlockAchievement (_ACH.AchievementKey.FURIOUS_FLIPPING);
		}
		else if (levelTime <= goalTime && playerStatsManager.getStatInt(playerStatsManager._currentStats.LevelTimesMedal, playerStatsManager._currentStats.CurrentLevel) == 0)
		{			// set emerald time level medal for current level to 1
			playerStatsManager._currentStats.LevelTimesMedal						=	playerStatsManager.updateStatInt (playerStatsManager._currentStats.LevelTimesMedal, playerStatsManager._currentStats.CurrentLevel, 1);
		}
		
		int emeraldRotations	=	playerStatsManager.getLevelRotations (playerStatsManager._currentStats.CurrentLevel);
		// A stored 0 counts as unset only when the level has a nonzero rotation goal; otherwise a
		// lower count replaces the record, e.g. stored 5 and now 3 stores 3.
		if ((emeraldRotations == 0 && goalRotations != 0) || numberOfRotations < emeraldRotations)
		{
			playerStatsManager.setLevelRotations (playerStatsManager._currentStats.CurrentLevel, numberOfRotations);
		}

		playerStatsManager.checkMedalCount();

		// The rotation medal has one tier, so writing 1 on every qualifying win cannot downgrade
		// it.
		if (numberOfRotations <= goalRotations)
		{			// Beat the level within the goal rotations
			playerStatsManager._currentStats.LevelRotationsMedal					=	playerStatsManager.updateStatInt (playerStatsManager._currentStats.LevelRotationsMedal, playerStatsManager._currentStats.CurrentLevel, 1);
		}
		
		//Save new time and continue to next level!
		if (playerStatsManager._currentStats.CurrentLevel == 99 || playerStatsManager._currentStats.CurrentLevel == levelList.Count-1 || (demoMode && playerStatsManager._currentStats.CurrentLevel == 24))			//If completing the last level of the demo (final boss)
		{
			if (!replayLevel)
{
				if (speedrunModeEnabled)
				{
					_ACH.UnlockAchievement (_ACH.AchievementKey.SPEEDSTER);
					// Appends the final run total so the saved splits end with it.
					speedrunTimeTracking		+=	"," + speedrunTime.ToString(CultureInfo.InvariantCulture);
					speedrunOldTime				=	playerStatsManager._currentStats.SpeedrunTotal;
					if (speedrunTime < speedrunOldTime)
						_ACH.UnlockAchievement (_ACH.AchievementKey.SELF_IMPROVEMENT);
					// An old total of 0 means no earlier run was saved, so this run is kept.
					if (speedrunTime < speedrunOldTime || speedrunOldTime == 0)
					{
						playerStatsManager._currentStats.SpeedrunTimes	=	speedrunTimeTracking;
						playerStatsManager._currentStats.SpeedrunTotal	=	speedrunTime;
					}
					// 35 * 60 is 2100 seconds, a run under 35 minutes.
					if (speedrunTime < 35 * 60)
					{
						_ACH.UnlockAchievement (_ACH.AchievementKey.TRUE_SPEEDRUN);
						_ACH.UnlockAchievement (_ACH.AchievementKey.SELF_IMPROVEMENT);
					}
					if (runRotateCount < 2500)
						_ACH.UnlockAchievement (_ACH.AchievementKey.ONE_EIGHTY_K_DEGREES);
				}
				playerStatsManager.UpdateStats ();
				if (playerStatsManager._currentStats.CurrentLevel == 99)
				{
					StartCoroutine("loadSceneByString", "WinScreen");
					// MaxLevel becomes 100, one past the last level index.
					playerStatsManager._currentStats.MaxLevel		=	playerStatsManager._currentStats.CurrentLevel + 1;
				}
				else if (demoMode && playerStatsManager._currentStats.CurrentLevel == 24)
				{
					StartCoroutine("loadSceneByString", "WinScreen");
				}
				else
				{
					fadeSpeed						=	0.25f;
					StartCoroutine("loadSceneByString", "MainMenu");
				}
				return;
			}
		}
		// The highest reached level moves to the next index, except on the last entry of
		// levelList, which has no next level.
		if (playerStatsManager._currentStats.CurrentLevel != levelList.Count-1 && playerStatsManager._currentStats.MaxLevel < playerStatsManager._currentStats.CurrentLevel + 1)		//updates highest level reached
		{
			playerStatsManager._currentStats.MaxLevel		=	playerStatsManager._currentStats.CurrentLevel + 1;
		}
		if (!replayLevel)
		{
			playerStatsManager._currentStats.CurrentLevel++;
		}
		
		//if won last level
		if (playerStatsManager._currentStats.CurrentLevel >= (100 + playerStatsManager.collectibleCount()))
		{
			playerStatsManager._currentStats.CurrentLevel--;
			fadeSpeed								=	0.25f;
			StartCoroutine("loadSceneByString", "MainMenu");
		}
		else
		{
			playerStatsManager.UpdateStats ();
			StartCoroutine ("endLevelScreen");
		}
	}
	
	public void loseLevel (float fadeTime, bool levelRestart = false)		//Called from PlayerController.cs when you die
	{
		fadeColor								=	Color.black;
		// Rotations made before dying still count toward the lifetime total.
		playerStatsManager.addRotationsToTotal (numberOfRotations);
		// A requested restart skips every death counter and death achievement.
		if (!levelRestart)
		{
			runDeathCount++;
			levelDeathCount++;
			playerStatsManager._currentStats.DeathTotal++;
			if (playerStatsManager._currentStats.DeathTotal >= 500)
				_ACH.UnlockAchievement (_ACH.AchievementKey.WHAT_DOESNT_KILL_YOU);
			// Fires only for the first death of a run that started at level 0, on level 1, within
			// 2 seconds of the level timer starting.
			if (playerStatsManager._currentStats.CurrentLevel == 1 && runStartLevel == 0 && runDeathCount == 1 && Time.time - levelTimer < 2)
				_ACH.UnlockAchievement (_ACH.AchievementKey.AT_LEAST_YOU_TRIED);
		}
		// Outside speedrun mode the failed attempt's time joins the run total; in speedrun mode
		// the on-screen death count is refreshed instead, zero-padded so 7 shows as "07".
		if (!speedrunModeEnabled)
			speedrunTime 							+=	Time.time - levelTimer;	//update speedrun timer to account for the time it took to die and restart
		else 
			GameObject.Find ("textDeathCount").GetComponent<TextMesh>().text =	(runDeathCount < 10 ? "0" : string.Empty) + runDeathCount;


		// CurrentLevel is unchanged here, so both paths load the same level again; replay mode
		// reloads by name with a quick 0.1 s fade.
		if (replayLevel)
		{
			fadeSpeed 								=	0.1f;
			StartCoroutine("loadSceneByString", tempLevelName);
			numberOfRotations						=	0;
		}
		else
		{
			fadeSpeed 								=	fadeTime;
			StartCoroutine ("levelTransition");
		}
		// Sounds stop halfway through the fade.
		StartCoroutine ("stopSoundsDelay", fadeTime / 2f);		//Stop all running sounds after intensity lets go
	}
	
	public void startTimer()		//Called from _LC.cs when the level starts
	{
		levelTimer								=	Time.time;
	}

	public void addRotation ()		//Called from PlayerController.cs when the player rotates
	{
		numberOfRotations++;
		runRotateCount++;
	}
	IEnumerator endLevelScreen ()
	{ 
		// Both branches set the same black 0.25 s fade; levelTransition then loads levelList at
		// the CurrentLevel that winLevel already advanced.
		if (!speedrunModeEnabled)
		{
			fadeColor = Color.black;
			fadeSpeed = 0.25f;
			StartCoroutine("levelTransition");
		}
		else
		{
			fadeColor = Color.black;
			fadeSpeed = 0.25f;
			StartCoroutine("levelTransition");
		}
		yield return new WaitForFixedUpdate ();			
	}
	
	IEnumerator initializeSteam ()
	{	
		// Polls every physics step; nothing below runs until the saved stats are loaded.
		while (!playerStatsLoaded) 
			yield return new WaitForFixedUpdate ();
		playerStatsManager._currentStats.VersionNumber = versionNumber;
		StartCoroutine ("updateCameraTimer");

		// With a level scene already open, the text after the first character of its sceneName is
		// parsed as the level index (int.Parse throws if it is not a number). That scene is then
		// unloaded and loaded again through loadSceneByString in replay mode.
		if (GameObject.Find ("GameController"))
		{
			string levelName	=	GameObject.Find ("GameController").GetComponent<LevelController> ().sceneName;
			replayLevel 		= 	true;
			playerStatsManager._currentStats.CurrentLevel	=	(int.Parse (levelName.Substring (1)));
			
			SceneManager.UnloadSceneAsync (levelName);
			Destroy (GameObject.Find("LoadingText"));
			StartCoroutine("loadSceneByString", levelName);
		}
		else if (GameObject.Find ("GameMenu"))
		{  
			string levelName = GameObject.Find ("GameMenu").GetComponent<MenuController> ().sceneName;
			SceneManager.UnloadSceneAsync (levelName);
			StartCoroutine ("loadMainMenu");
		}
		else 
			StartCoroutine("loadMainMenu");
	}

	IEnumerator levelTransition () 		//transition to next level, called from winLevel, loadLevel, and loseLevel
	{
		// Fades to opaque and waits fadeSpeed seconds, so the scene swap happens behind a full
		// cover.
		fadeDirection							=	1;				
		yield return new WaitForSeconds (fadeSpeed);	
		
		// The first transition has nothing loaded yet to unload.
		if (tempLevelName != null) 
		{		
			AsyncOperation levelUnload = SceneManager.UnloadSceneAsync(tempLevelName);
			yield return levelUnload;
		}
		// The load is not awaited; the fixed-step and 0.1 s waits below give the scene time to
		// arrive before the camera reads its LevelController.
		SceneManager.LoadSceneAsync(levelList [playerStatsManager._currentStats.CurrentLevel], LoadSceneMode.Additive);
		
		tempLevelName 								= levelList [playerStatsManager._currentStats.CurrentLevel];	
		// Moves the end-of-level object off screen to x = 100 instead of disabling it.
		endOfLevel.transform.position				= Vector3.right * 100;											//erases "STAGE CLEAR!"					
		yield return new WaitForFixedUpdate ();
		Resources.UnloadUnusedAssets ();
		yield return new WaitForSeconds(0.1f);																		//wait a bit for everything to load
		updateCameraOrtho ();																						//update camera orthographic size
		// Fades back in and clears the per-attempt state, so a restarted or new level begins with
		// no collectible and zero rotations.
		fadeDirection							=	-1;
		collectibleGetIndex						=	-1;
		numberOfRotations						=	0;
	}

	IEnumerator bossDeathFade ()
	{
		// A three-second fade to white, held until the wait ends, then a two-second fade back.
		fadeColor 								=	Color.white;
		fadeSpeed								=	3f;
		fadeDirection							=	1;
		yield return new WaitForSeconds (3f);
		fadeSpeed								=	2f;
		fadeDirection							=	-1;
	}

	IEnumerator loadSceneByString (string levelName) 		//load a scene by name, called from winLevel, loseLevel, loadMainMenu and initializeSteam
	{
		// On the very first load, the new scene loads behind the opening cover until its progress
		// reaches 0.9; the main menu also waits for mainMenuLoaded.
		if (tempLevelName == null)
		{
			AsyncOperation newLevel = SceneManager.LoadSceneAsync (levelName, LoadSceneMode.Additive);
			while (newLevel.progress < 0.9f)
				yield return new WaitForFixedUpdate ();
			if (levelName == "MainMenu")
			{
				while (!mainMenuLoaded)
					yield return new WaitForFixedUpdate ();
			}
		}
		fadeDirection							=	1;				
		yield return new WaitForSeconds (fadeSpeed);	
		
		// On later loads the current scene is fully unloaded before the new one is requested, and
		// that load is not awaited.
		if (tempLevelName != null)
		{		
			AsyncOperation levelUnload			=	SceneManager.UnloadSceneAsync (tempLevelName);
			yield return levelUnload;
			SceneManager.LoadSceneAsync (levelName, LoadSceneMode.Additive);
		}
		tempLevelName 								= levelName;	
		endOfLevel.transform.position				= Vector3.right * 100;
		yield return new WaitForSeconds(0.1f);
		// Turns speedrun mode off on the text UI's animator between menu and levels.
		textUI.GetComponent<Animator> ().SetBool ("speedrunMode", false);	//deactivate speedrun mode in between menu and levels
		updateCameraOrtho ();
		Resources.UnloadUnusedAssets ();
		fadeDirection							=	-1;
		collectibleGetIndex						=	-1;
		if (levelName == "MainMenu")
		{
			// The menu camera is snapped to the origin so it does not keep a position from a
			// previous level.
			FindObjectOfType<CameraController> ().snapToPosition (Vector3.zero);
		}
	}

	public void toggleColorBlind (bool b)
	{
		// The choice is saved to PlayerPrefs at once, then the static material fields are
		// repointed. Gray has no colorblind variant, and in normal mode the particle fields reuse
		// the texture materials.
		colorBlindMode					=	b;
		PlayerPrefs.SetInt ("ColorblindBool", b ? 1 : 0);
		PlayerPrefs.Save();
		if (colorBlindMode)
		{
			blackMaterial				=	CB_blackTexture;
			blueMaterial				=	CB_blueTexture;
			grayMaterial				=	grayTexture;
			greenMaterial				=	CB_greenTexture;
			redMaterial					=	CB_redTexture;
			yellowMaterial				=	CB_yellowTexture;

			blackParticle				=	CB_blackParticle;
			blueParticle				=	CB_blueParticle;
			grayParticle				=	grayTexture;
			greenParticle				=	CB_greenParticle;
			redParticle					=	CB_redParticle;
			yellowParticle				=	CB_yellowParticle;
		}
		else
		{
			blackMaterial				=	blackTexture;
			blueMaterial				=	blueTexture;
			grayMaterial				=	grayTexture;
			greenMaterial				=	greenTexture;
			redMaterial					=	redTexture;
			yellowMaterial				=	yellowTexture;

			blackParticle				=	blackTexture;
			blueParticle				=	blueTexture;
			grayParticle				=	grayTexture;
			greenParticle				=	greenTexture;
			redParticle					=	redTexture;
			yellowParticle				=	yellowTexture;
		}
	}

	public void updateCameraOrtho ()
	{
		// Zoom comes from the open level's LevelController when one exists, otherwise 1.
		if (GameObject.Find ("GameController"))
			cameraZoom	=	GameObject.Find ("GameController").GetComponent<LevelController> ().cameraZoom;
		else
			cameraZoom	=	1;
		// Size = 35 / aspect / 2 keeps the visible width at 35 units times zoom: at 16:9 (aspect
		// 1.778) the size is 9.84, and zoom 2 makes it 19.69 with a width of 70.
		gameCamera.orthographicSize	= 35f / gameCamera.aspect / 2;
		gameCamera.orthographicSize *= cameraZoom;
		// A windowed aspect outside 1.3 to 1.9 shows the warning and slows time to 0.01;
		// fullscreen or the override hides it and restores a timeScale of 1 on every call.
		if (!Screen.fullScreen && (gameCamera.aspect < 1.3f || gameCamera.aspect > 1.9f) && !aspectRatioOverride)
		{
			GameObject.Find("aspectWarningText").GetComponent<MeshRenderer> ().enabled		= true;
			GameObject.Find("aspectWarningSubtext").GetComponent<MeshRenderer> ().enabled	= true;
			GameObject.Find("aspectWarningBlack").GetComponent<SpriteRenderer> ().enabled	= true;
			Time.timeScale																	= 0.01f;
		}
		else
		{
			GameObject.Find("aspectWarningText").GetComponent<MeshRenderer> ().enabled		= false;
			GameObject.Find("aspectWarningSubtext").GetComponent<MeshRenderer> ().enabled	= false;
			GameObject.Find("aspectWarningBlack").GetComponent<SpriteRenderer> ().enabled	= false;
			Time.timeScale																	= 1f;
		}
		if (GameObject.Find ("GameController"))
		{
			// Anchors the text UI near the top-left corner: x = camera x - half width + 14.5*zoom
			// and y = top - 7.5*zoom. At 16:9 with zoom 1, that is an x offset of -3 and a y
			// offset of 2.34.
			textUI.transform.position							= gameCamera.transform.position +
																  new Vector3(-(gameCamera.orthographicSize * gameCamera.aspect) + 14.5f *cameraZoom, 
												  								   gameCamera.orthographicSize - 7.5f * cameraZoom, 1f);
			textUI.transform.localScale							= Vector3.one * cameraZoom;
			conventionTimerObject.transform.localScale			= Vector3.one * cameraZoom;
		}
	}

	public string formatTime (float inputTime)
	{
		// A time of 0 is the "no record" value, shown as N/A.
		if (inputTime == 0)
			return "N/A";
		// Hours appear only from 3600 s and minutes from 60 s; seconds use two decimals when hours
		// are shown and three otherwise, in the current culture's number format.
		string hours				=	inputTime >= 3600 ? Mathf.Floor (inputTime / 3600).ToString () + ":"			: string.Empty;
		string minutes 				=	inputTime >= 60	 ? Mathf.Floor (inputTime % 3600 / 60).ToString () + ":" 	: string.Empty;
		string seconds				=	inputTime >= 3600 ? (inputTime % 60).ToString ("F2") 				 		: (inputTime % 60).ToString ("F3");

		// A one-digit minute like "2:" has length 2 and becomes "02:". For example, 3725.5 gives
		// "1:02:05.50", 75.25 gives "01:15.250" and 7.5 gives "07.500".
		if (hours != string.Empty && minutes.Length == 2)	minutes = "0" + minutes;
		if (minutes.Length == 2)		minutes 	= "0" + minutes;
		if ((inputTime % 60) <  10)		seconds		= "0" + seconds;
		
		return hours + minutes + seconds;
	}

	public void versionControl ()
	{
		// Runs only when the saved version text differs from versionNumber, then stamps the save
		// with the current version and writes both stats and recordings.
		if (playerStatsManager._currentStats.VersionNumber != versionNumber)
		{ //issue detected

			string oldVersion = playerStatsManager._currentStats.VersionNumber;
			bool deleteGhosts = false;
			Debug.Log ("Disparity in version number detected (" + oldVersion + " vs " + versionNumber + "). Doing version control cleanup.");

			// Saves from "v1.05" lose ghost recordings 5 and 6.
			if (oldVersion == "v1.05")
				deleteGhosts = true;

			if (deleteGhosts)
			{
				ghostRecordingManager.RemoveRecording(5);
				ghostRecordingManager.RemoveRecording(6);
			}
			playerStatsManager._currentStats.VersionNumber = versionNumber;		//bring save up to par
			playerStatsManager.UpdateStats();
			ghostRecordingManager.UpdateRecordings();
		}
	}

	IEnumerator updateCameraTimer ()		//Delay so the game doesn't freak out
	{
		// Waits one physics step and then ends.
		yield return new WaitForFixedUpdate ();
	}

	IEnumerator stopSoundsDelay (float stopTimer)
	{
		// Delays the call by stopTimer seconds; loseLevel passes half its fade time.
		yield return new WaitForSeconds (stopTimer);
		_AC.stopAllSounds ();
	}

	public void showConventionTimer (bool show)
	{
		// Hidden by moving it to local (100, 100), keeping z = 16, and shown at the local origin.
		if (show == false)	conventionTimerObject.localPosition = new Vector3 (100, 100, 16);
		else 				conventionTimerObject.localPosition	= new Vector3 (0, 0, 16);
	}

	public void showConventionPopup (bool show)
	{
		// Same move-away hiding as the timer, at a depth of z = 6.5.
		if (show == false)	conventionPopupText.localPosition = new Vector3 (100, 100, 6.5f);
		else 				conventionPopupText.localPosition = new Vector3 (0, 0, 6.5f);
	}
}
