/*
 * Runs a horizontally scrolling level select and a vertical settings menu. Start reads saved
 * preferences and builds one button per level under levelListHolder. Each frame, Update reads
 * input and moves either selectedLevel along the row or menuYpos through the menu items, and it
 * eases the holder toward the chosen button. Other methods find buttons again by name ("levelBtn"
 * + index, "levelBtnSpeedrun"), so the names given in generateMainLevelList must match those
 * lookups. Holding left or right repeats steps with a shrinking delay, tracked by buttonHeldTimer
 * and buttonHeldTimeout. Coroutines animate the shake, the lock tile, the skip tokens and the
 * option fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
	private _GC _GC;

	private _AC _AC;

	public GameObject levelListHolder;

	public GameObject levelIconTemplate;

	public GameObject levelIconSpeedrun;

	public GameObject menuCollectibleIcon;

	public Material levelGlowActive;

	public Material levelGlowInactive;

	public Sprite levelIconRed;

	public Sprite levelIconRainbow;

	public GameObject iconSkipToken;

	private GameObject levelSelectBackground;

	private GameObject audioLevelTick;

	private GameObject sfxLevelTick;

	private GameObject lockTileObject;

	private GameObject skipTokenText;

	private SpriteRenderer creditsImage;

	private float creditsOpenTimer;

	private CameraController cameraController;

	/// <summary>
	/// Delay before the next repeated left/right step. It is reset to 0.15 whenever neither
	/// direction is held, and updateLevelListPosition shortens it step by step.
	/// </summary>
	private float buttonHeldTimeout;

	/// <summary>
	/// Time.time value that a held left/right must pass before it acts again.
	/// </summary>
	private float buttonHeldTimer;

	private float vertAxisTemp;

	/// <summary>
	/// Highest level index the cursor may reach. Above 99 it becomes 99 plus the collectible count.
	/// </summary>
	private int currentMaxLevel;

	/// <summary>
	/// Vertical cursor. 0 is the level row, 1 audio, 2 SFX, 3 opens options, 4 quits. Values 10 to
	/// 19 are the options submenu: 10 is back, 11 colorblind, 12 fullscreen, 13 language, 14
	/// rotation display, 15 ghost, 16 link, 17 credits, 18 reset, 19 reset confirmation.
	/// </summary>
	private int menuYpos;

	/// <summary>
	/// Index of the highlighted button. -1 is the speedrun button.
	/// </summary>
	private int selectedLevel;

	/// <summary>
	/// Button whose loop-mode flag is shown, or -1 for none.
	/// </summary>
	private int tempLevelNum;

	/// <summary>
	/// Button spacing times selectedLevel. The holder moves to its negative x, so the selected
	/// button lands near the origin.
	/// </summary>
	private float selectedLevelXTarget;

	private int audioVolume;

	private int sfxVolume;

	private bool audioMuted;

	private bool sfxMuted;

	private bool colorBlindMode;

	private bool languageChoiceEU;

	private int languageChoice;

	private bool loadingLevelAnimation;

	private bool resetStatsAnim;

	private bool menuShaking;

	/// <summary>
	/// Count of skip tokens in use. It comes from levels with no recorded time and goes up with
	/// each skip, to a limit of 5.
	/// </summary>
	private int skippedLevels;

	/// <summary>
	/// Set while moveLockTile runs, so a second skip cannot start mid-slide.
	/// </summary>
	private bool movingLock;

	public bool menuLoaded;

	public string sceneName;

	private Animator mainMenuAnim;

	private SpriteRenderer colorblindMenuOption;

	private SpriteRenderer rotationMenuOption;

	private SpriteRenderer languageMenuOption;

	private SpriteRenderer ghostMenuOption;

	private void Start()
	{
		// Setup runs only when _GC.instance already exists. Otherwise the Init scene is loaded
		// additively instead.
		if (_GC.instance)
		{
			_GC = _GC.instance;
			_AC = _AC.instance;
			_GC.replayLevel = false;
			if (_GC.speedrunModeEnabled)
			{
				_GC.speedrunModeEnabled = false;
				_GC.playerStatsManager._currentStats.CurrentLevel = 0;
			}
			_GC.textUI.transform.position = new Vector3(-3.5f, 30f, 1f);
			menuYpos = 0;
			GameObject.Find("Background").GetComponent<MeshRenderer>().enabled = true;
			_GC.gameCamera.GetComponent<CameraController>().snapToPosition(new Vector3(0f, 0f, -10f));
			GameObject.Find("versionNumber").GetComponent<TextMesh>().text = _GC.versionNumber;
			GameObject.Find("DemoMode").GetComponent<SpriteRenderer>().enabled = _GC.demoMode;
			GameObject.Find("ConventionMode").GetComponentInChildren<SpriteRenderer>().enabled = _GC.conventionMode;
			GameObject.Find("textPBRotation").GetComponent<TextMesh>().text = "(PB)";
			GameObject.Find("textPB").GetComponent<TextMesh>().text = "(PB)";
			levelSelectBackground = GameObject.Find("LevelSelectBackground");
			audioVolume = PlayerPrefs.GetInt("AudioVolume");
			audioLevelTick = GameObject.Find("MenuVolumeTick");
			moveAudioSlider(audioVolume);
			sfxVolume = PlayerPrefs.GetInt("SFXVolume");
			sfxLevelTick = GameObject.Find("MenuSFXTick");
			moveSFXSlider(sfxVolume);
			lockTileObject = GameObject.Find("lockTile");
			skipTokenText = GameObject.Find("skipTokens");
			currentMaxLevel = _GC.playerStatsManager._currentStats.MaxLevel;
			// In demo mode the cap of 24 is still above 23, so the next check also applies. Any
			// demo save over 24 therefore ends at 99 plus the collectible count, with the lock
			// removed.
			if (_GC.demoMode && currentMaxLevel > 24)
			{
				currentMaxLevel = 24;
			}
			// Once the main run is passed, the collectible levels open. For example, MaxLevel 100
			// with 3 collectibles gives currentMaxLevel 102.
			if (currentMaxLevel > 99 || (_GC.demoMode && currentMaxLevel > 23))
			{
				currentMaxLevel = 99 + _GC.playerStatsManager.collectibleCount();
				Destroy(lockTileObject);
			}
			// This clears mainMenuActive so Update ignores input while the buttons are built.
			clearLevelList();
			generateMainLevelList();
			_GC.mainMenuLoaded = true;
		}
		else
		{
			sceneName = SceneManager.GetActiveScene().name;
			StartCoroutine("loadInit");
		}
		colorBlindMode = PlayerPrefs.GetInt("ColorblindBool") == 1;
		GameObject.Find("StaticAssets").GetComponent<Animator>().SetBool("colorblindEnabled", colorBlindMode);
		GameObject.Find("MenuColorblindSelector").GetComponent<Animator>().SetBool("ColorblindEnabled", colorBlindMode);
		// Each set...Display call picks which option sprite the following setMenuAlpha acts on, so
		// the order matters.
		setColorblindDisplay();
		setMenuAlpha(colorblindMenuOption, 0.5f);
		setRotationDisplay();
		setMenuAlpha(rotationMenuOption, 0.5f);
		languageChoice = PlayerPrefs.GetInt("Language_Select");
		if (languageChoice != 0)
		{
			GameObject.Find("MenuLanguage").GetComponent<Animator>().SetTrigger("menuLoad");
		}
		setLanguageDisplay();
		setMenuAlpha(languageMenuOption, 0.5f);
		setGhostMode();
		setMenuAlpha(ghostMenuOption, 0.25f);
	}

	private void Update()
	{
		// Input does nothing until generateMainLevelList sets mainMenuActive.
		if (!_GC.mainMenuActive)
		{
			return;
		}
		_GC.textUI.transform.position = new Vector3(-3.5f, 30f, 1f);
		// The holder moves a fixed fraction of the remaining distance each rendered frame. For
		// selectedLevel 10 it heads for x = -38.
		levelListHolder.transform.position = Vector3.Lerp(levelListHolder.transform.position, new Vector3(-selectedLevelXTarget, 0f, 50f), Time.fixedDeltaTime * 18f);
		if (lockTileObject)
		{
			// The token counter follows the lock tile. It is parked far off-screen once the lock
			// is destroyed.
			skipTokenText.transform.position = new Vector3(lockTileObject.transform.position.x, 1.75f, -10f);
		}
		else
		{
			skipTokenText.transform.position = new Vector3(200f, 0f, 0f);
		}
		if (Input.GetKeyDown(KeyCode.Home) && menuYpos == 0 && !_GC.demoMode)
		{
			// Home jumps to the start of the current section: 99 from a collectible level,
			// otherwise level 0.
			if (selectedLevel > 99)
			{
				updateLevelListPosition(99);
			}
			else
			{
				updateLevelListPosition(0);
			}
			clearLoopMode();
		}
		if (Input.GetKeyDown(KeyCode.End) && menuYpos == 0 && !_GC.demoMode)
		{
			// End goes to 99 from the main run. From 99 or beyond it goes to the last collectible
			// level.
			if (selectedLevel < 99)
			{
				updateLevelListPosition(99);
			}
			else
			{
				int lastLevel = (currentMaxLevel > 99) ? (_GC.playerStatsManager.collectibleCount() + 99) : currentMaxLevel;
				updateLevelListPosition(lastLevel);
			}
			clearLoopMode();
		}
		if (Input.GetKeyDown(KeyCode.PageDown) && menuYpos == 0 && !_GC.demoMode)
		{
			// PageDown moves back to the previous multiple of 25. Selected 30 gives
			// floor(29/25)*25 = 25, and selected 25 gives 0. Level 0 clamps from -25 up to 0.
			float pageStart = Mathf.Clamp(Mathf.Floor((selectedLevel - 1) / 25f) * 25f, 0f, 100f);
			updateLevelListPosition((int)pageStart);
			clearLoopMode();
		}
		if (Input.GetKeyDown(KeyCode.PageUp) && menuYpos == 0 && !_GC.demoMode)
		{
			// PageUp moves to the next multiple of 25. Selected 24 gives 25, and 99 gives 100.
			// From 100 or above the result is 125, which becomes the last collectible level.
			// updateLevelListPosition still clamps everything to currentMaxLevel.
			float nextPageStart = Mathf.Clamp(Mathf.Ceil((selectedLevel + 1) / 25f) * 25f, 0f, 125f);
			if (nextPageStart == 125f)
			{
				nextPageStart = 99 + _GC.playerStatsManager.collectibleCount();
			}
			updateLevelListPosition((int)nextPageStart);
			clearLoopMode();
		}
		if (_IN.InputPress["RESET"])
		{
			// A skip is refused in four cases. The first is when the next index is 24, 49, 74 or
			// 99 (the red buttons); for example, selected 23 is refused because 24 % 25 == 0. The
			// others are when the cursor is not on the furthest unlocked level, when 5 tokens are
			// used, or when the cursor is past 99.
			if ((selectedLevel + 1) % 25 == 0 || selectedLevel != currentMaxLevel || skippedLevels >= 5 || selectedLevel > 99)
			{
				if (!menuShaking)
				{
					_AC.playSound(_AC.skipFail);
					StartCoroutine("MenuShake");
				}
			}
			else if (!movingLock)
			{
				// The skip is saved before any animation. The next level number turns white,
				// MaxLevel goes up and is written through UpdateStats, and a token is stuck on the
				// current button.
				GameObject.Find("levelBtn" + (selectedLevel + 1) + "/textLevelNum").GetComponent<TextMesh>().color = Color.white;
				_GC.playerStatsManager._currentStats.MaxLevel++;
				_GC.playerStatsManager.UpdateStats();
				GameObject levelButton = GameObject.Find("levelBtn" + selectedLevel);
				GameObject skipToken = Instantiate(iconSkipToken);
				skipToken.transform.parent = levelButton.transform;
				skipToken.transform.localPosition = new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), -1f);
				skipToken.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-30, 30));
				skipToken.GetComponent<Animator>().SetTrigger("tokenAppear");
				// The counter icon named after the current skippedLevels is the next unused one,
				// so skippedLevels must rise only after this lookup.
				GameObject tokenIcon = GameObject.Find("skipTokenIcon" + skippedLevels);
				tokenIcon.transform.parent = transform.parent;
				tokenIcon.GetComponent<Animator>().SetTrigger("tokenDisappear");
				StartCoroutine("skipTokenRise", tokenIcon);
				Destroy(tokenIcon, 2f);
				_AC.playSound(_AC.skipUse);
				StartCoroutine("moveLockTile");
				skippedLevels++;
				currentMaxLevel++;
			}
		}
		// Stopping MenuShake early skips its own restore step. That is why the target is reset
		// here.
		if ((_IN.InputPress["LEFT"] || _IN.InputPress["RIGHT"]) && menuShaking)
		{
			StopCoroutine("MenuShake");
			menuShaking = false;
			updateLevelListPosition(selectedLevel);
		}
		if (!_IN.InputDown["LEFT"] && !_IN.InputDown["RIGHT"])
		{
			// Releasing both directions restores the slow first-repeat delay.
			buttonHeldTimeout = 0.15f;
		}
		else if (_IN.InputDown["LEFT"] && Time.time > buttonHeldTimer)
		{
			if (menuYpos == 0)
			{
				// The cursor may step down to -1, the speedrun button. Past that, the holder is
				// nudged right and the Lerp pulls it back, which reads as a bump.
				if (selectedLevel > -1)
				{
					_AC.playSound(_AC.menuSelect);
					clearLoopMode();
					GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: false);
					updateLevelListPosition(selectedLevel - 1);
				}
				else
				{
					levelListHolder.transform.position += new Vector3(0.15f, 0f, 0f);
					buttonHeldTimeout = 0.15f;
				}
			}
			else if (menuYpos == 1)
			{
				if (audioVolume > 0)
				{
					_AC.playSound(_AC.menuSelect);
					audioVolume--;
					updateGameVolume();
				}
			}
			else if (menuYpos == 2)
			{
				if (sfxVolume > 0)
				{
					_AC.playSound(_AC.menuSelect);
					sfxVolume--;
					updateGameSFX();
				}
			}
			else if (menuYpos == 19)
			{
				// At the reset confirmation, left and right set the menuResetStats bool. Select
				// then reads it: true means reset.
				mainMenuAnim.SetBool("menuResetStats", value: false);
			}
		}
		else if (_IN.InputDown["RIGHT"] && Time.time > buttonHeldTimer)
		{
			if (menuYpos == 0)
			{
				// The cursor cannot pass currentMaxLevel. A further press nudges the holder left
				// instead.
				if (selectedLevel < currentMaxLevel)
				{
					_AC.playSound(_AC.menuSelect);
					clearLoopMode();
					if (selectedLevel == -1)
					{
						GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("levelHighlighted", value: false);
					}
					else
					{
						GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: false);
					}
					updateLevelListPosition(selectedLevel + 1);
				}
				else
				{
					levelListHolder.transform.position += new Vector3(-0.15f, 0f, 0f);
					buttonHeldTimeout = 0.15f;
				}
			}
			else if (menuYpos == 1)
			{
				if (audioVolume < 10)
				{
					_AC.playSound(_AC.menuSelect);
					audioVolume++;
					updateGameVolume();
				}
			}
			else if (menuYpos == 2)
			{
				if (sfxVolume < 10)
				{
					_AC.playSound(_AC.menuSelect);
					sfxVolume++;
					updateGameSFX();
				}
			}
			else if (menuYpos == 19)
			{
				mainMenuAnim.SetBool("menuResetStats", value: true);
			}
		}
		if (_IN.InputPress["UP"] && !loadingLevelAnimation)
		{
			_AC.playSound(_AC.menuSelect);
			buttonHeldTimeout = 0.15f;
			if (menuYpos != 0)
			{
				menuYpos--;
				// Going up from 10 gives 9, which maps to 0. The first options item therefore
				// returns straight to the level row.
				if (menuYpos == 0 || menuYpos == 9)
				{
					menuYpos = 0;
					if (selectedLevel == -1)
					{
						GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("levelHighlighted", value: true);
					}
					else
					{
						GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: true);
					}
					levelSelectBackground.GetComponent<MeshRenderer>().material = levelGlowActive;
					ParticleSystem.EmissionModule emission = levelSelectBackground.GetComponent<ParticleSystem>().emission;
					emission.enabled = true;
				}
				// These alpha changes undo the ones DOWN makes at the same positions, keeping the
				// item under the cursor opaque and dimming its neighbours.
				if (menuYpos == 10)
				{
					setMenuAlpha(colorblindMenuOption, 0.5f);
				}
				if (menuYpos == 11)
				{
					setMenuAlpha(colorblindMenuOption, 1f);
				}
				if (menuYpos == 12)
				{
					setMenuAlpha(languageMenuOption, 0.5f);
				}
				if (menuYpos == 13)
				{
					setMenuAlpha(languageMenuOption, 1f);
					setMenuAlpha(rotationMenuOption, 0.5f);
				}
				if (menuYpos == 14)
				{
					setMenuAlpha(ghostMenuOption, 0.25f);
					setMenuAlpha(rotationMenuOption, 1f);
				}
				if (menuYpos == 15)
				{
					setMenuAlpha(ghostMenuOption, 1f);
					setMenuAlpha(colorblindMenuOption, 0.5f);
				}
				if (menuYpos == 16)
				{
					setMenuAlpha(colorblindMenuOption, 0.25f);
				}
				if (menuYpos == 17)
				{
					setMenuAlpha(languageMenuOption, 0.5f);
				}
				if (menuYpos == 18)
				{
					mainMenuAnim.SetTrigger("menuResetCancel");
				}
				mainMenuAnim.SetInteger("menuPosition", menuYpos);
			}
			else if (menuYpos == 0)
			{
				// UP on the row arms loop mode. On the speedrun button it enables speedrun mode,
				// otherwise it sets replay for the selected level. tempLevelNum remembers which
				// button to clear.
				if (selectedLevel == -1)
				{
					_GC.speedrunModeEnabled = true;
					GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("loopModeActive", value: true);
					tempLevelNum = selectedLevel;
				}
				else
				{
					_GC.replayLevel = true;
					GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("loopModeActive", value: true);
					tempLevelNum = selectedLevel;
				}
			}
		}
		if (_IN.InputPress["DOWN"] && !loadingLevelAnimation)
		{
			_AC.playSound(_AC.menuSelect);
			buttonHeldTimeout = 0.15f;
			// DOWN first cancels an armed loop instead of moving. On the speedrun button
			// tempLevelNum is -1, so DOWN moves off the row.
			if (menuYpos == 0 && tempLevelNum != -1)
			{
				_GC.replayLevel = false;
				_GC.speedrunModeEnabled = false;
				GameObject.Find("levelBtn" + tempLevelNum).GetComponent<Animator>().SetBool("loopModeActive", value: false);
				tempLevelNum = -1;
			}
			else if (menuYpos != 4 && menuYpos < 18)
			{
				menuYpos++;
				// Leaving the row removes the highlight, swaps the background to the inactive glow
				// and stops its particles.
				if (menuYpos == 1)
				{
					if (selectedLevel == -1)
					{
						GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("levelHighlighted", value: false);
					}
					else
					{
						GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: false);
					}
					levelSelectBackground.GetComponent<MeshRenderer>().material = levelGlowInactive;
					ParticleSystem.EmissionModule emission = levelSelectBackground.GetComponent<ParticleSystem>().emission;
					emission.enabled = false;
				}
				if (menuYpos == 11)
				{
					setMenuAlpha(colorblindMenuOption, 1f);
				}
				if (menuYpos == 12)
				{
					setMenuAlpha(colorblindMenuOption, 0.5f);
				}
				if (menuYpos == 13)
				{
					setMenuAlpha(languageMenuOption, 1f);
				}
				if (menuYpos == 14)
				{
					setMenuAlpha(languageMenuOption, 0.5f);
					setMenuAlpha(rotationMenuOption, 1f);
				}
				if (menuYpos == 15)
				{
					setMenuAlpha(rotationMenuOption, 0.5f);
					setMenuAlpha(ghostMenuOption, 1f);
				}
				if (menuYpos == 16)
				{
					setMenuAlpha(ghostMenuOption, 0.5f);
					setMenuAlpha(colorblindMenuOption, 0.25f);
				}
				if (menuYpos == 17)
				{
					setMenuAlpha(colorblindMenuOption, 0f);
				}
				if (menuYpos == 18)
				{
					setMenuAlpha(languageMenuOption, 0.25f);
				}
			}
			mainMenuAnim.SetInteger("menuPosition", menuYpos);
		}
		// Every action below needs a SELECT press and no level load or reset in progress.
		if (!_IN.InputPress["SELECT"] || loadingLevelAnimation || resetStatsAnim)
		{
			return;
		}
		_AC.playSound(_AC.menuConfirm);
		if (menuYpos == 0 && !loadingLevelAnimation)
		{
			// Both flags block further input for good, since a level is about to load.
			loadingLevelAnimation = true;
			resetStatsAnim = true;
			_GC.speedrunOldTime = 0f;
			_GC.speedrunTime = 0f;
			_GC.runStartLevel = selectedLevel;
			_GC.runDeathCount = 0;
			_GC.runRotateCount = 0;
			_AC.intensityStayedLow = true;
			if (_GC.conventionMode)
			{
				_GC.conventionTimer = 600f;
			}
			// Speedrun starts at level 0, and the app keeps running in the background so the run
			// keeps its time.
			if (selectedLevel == -1)
			{
				_GC.speedrunModeEnabled = true;
				Application.runInBackground = true;
				selectedLevel = 0;
			}
			if (_GC.speedrunModeEnabled)
			{
				_GC.textUI.GetComponent<Animator>().SetBool("speedrunMode", value: true);
				GameObject.Find("textPBRotation").GetComponent<TextMesh>().text = string.Empty;
				_GC.speedrunTimeTracking = "0";
				_AC.modifyIntensity(-100);
			}
			// The chosen level is saved before loading.
			PlayerPrefs.SetInt("CurrentLevel", selectedLevel);
			PlayerPrefs.Save();
			_GC.fadeColor = Color.white;
			_GC.fadeSpeed = 1f;
			_GC.levelFirstLoad = true;
			StartCoroutine("levelZoomIn");
			GameObject.Find("textTimer").GetComponent<TextMesh>().text = string.Empty;
			GameObject.Find("textRotation").GetComponent<TextMesh>().text = string.Empty;
			GameObject.Find("textLevelName").GetComponent<TextMesh>().text = string.Empty;
			GameObject.Find("textDeathCount").GetComponent<TextMesh>().text = string.Empty;
			GameObject.Find("whiteSkull").GetComponent<SpriteRenderer>().enabled = false;
			_GC.loadLevel(selectedLevel);
			// The repeat timer is pushed 200 delays ahead, for example 0.15 × 200 = 30 seconds.
			buttonHeldTimer = Time.time + buttonHeldTimeout * 200f;
		}
		else if (menuYpos == 1)
		{
			toggleAudioMute();
		}
		else if (menuYpos == 2)
		{
			toggleSFXMute();
		}
		else if (menuYpos == 3)
		{
			menuYpos = 10;
			mainMenuAnim.SetInteger("menuPosition", menuYpos);
		}
		else if (menuYpos == 4)
		{
			// Quitting stores the highlighted level as the current level first.
			_GC.playerStatsManager._currentStats.CurrentLevel = selectedLevel;
			_GC.playerStatsManager.UpdateStats();
			Application.Quit();
		}
		else if (menuYpos == 10)
		{
			menuYpos = 3;
			mainMenuAnim.SetInteger("menuPosition", menuYpos);
		}
		else if (menuYpos == 11)
		{
			colorBlindMode = !colorBlindMode;
			// The first fade captures the old sprite. setColorblindDisplay then swaps
			// colorblindMenuOption, so the second fade acts on the new sprite. Both run at the
			// same time.
			StartCoroutine(menuSpriteFade(colorblindMenuOption, 0f));
			setColorblindDisplay();
			StartCoroutine(menuSpriteFade(colorblindMenuOption, 1f));
		}
		else if (menuYpos == 12)
		{
			if (Screen.fullScreen)
			{
				Screen.fullScreen = false;
				// Windowed mode uses 80% of the desktop size, for example 1920×1080 becomes
				// 1536×864.
				Screen.SetResolution(Mathf.FloorToInt(Screen.currentResolution.width * 0.8f), Mathf.FloorToInt(Screen.currentResolution.height * 0.8f), false);
			}
			else
			{
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
				Screen.fullScreen = true;
			}
		}
		else if (menuYpos == 13)
		{
			// Cycles through the five choices, 0 to 4, wrapping back to 0.
			languageChoice++;
			if (languageChoice >= 5)
			{
				languageChoice = 0;
			}
			PlayerPrefs.SetInt("Language_Select", languageChoice);
			PlayerPrefs.Save();
			StartCoroutine(menuSpriteFade(languageMenuOption, 0f));
			setLanguageDisplay();
			StartCoroutine(menuSpriteFade(languageMenuOption, 1f));
		}
		else if (menuYpos == 14)
		{
			_GC.rotationCounterDegrees = !_GC.rotationCounterDegrees;
			PlayerPrefs.SetInt("ShowDegrees", _GC.rotationCounterDegrees ? 1 : 0);
			PlayerPrefs.Save();
			StartCoroutine(menuSpriteFade(rotationMenuOption, 0f));
			setRotationDisplay();
			StartCoroutine(menuSpriteFade(rotationMenuOption, 1f));
		}
		else if (menuYpos == 15)
		{
			_GC.ghostModeEnabled = !_GC.ghostModeEnabled;
			PlayerPrefs.SetInt("GhostMode", _GC.ghostModeEnabled ? 1 : 0);
			PlayerPrefs.Save();
			StartCoroutine(menuSpriteFade(ghostMenuOption, 0f));
			setGhostMode();
			StartCoroutine(menuSpriteFade(ghostMenuOption, 1f));
		}
		else if (menuYpos == 16)
		{
			Application.OpenURL("http://community.example/invite");
		}
		else if (menuYpos == 17)
		{
			_GC.loadCreditsOnly = true;
			_GC.StartCoroutine("loadSceneByString", "WinScreen");
		}
		else if (menuYpos == 18)
		{
			mainMenuAnim.SetTrigger("menuResetSelect");
			menuYpos = 19;
		}
		else if (menuYpos == 19 && !resetStatsAnim)
		{
			// Confirm: if the bool is true, all stats and ghost recordings are cleared and this
			// scene reloads with a slow black fade. Otherwise the prompt closes and the cursor
			// returns to 18.
			if (mainMenuAnim.GetBool("menuResetStats"))
			{
				resetStatsAnim = true;
				_GC.playerStatsManager.ResetAllStats();
				_GC.ghostRecordingManager.clearRecordings();
				_GC.fadeColor = Color.black;
				_GC.fadeSpeed = 0.25f;
				_GC.StartCoroutine("loadSceneByString", "MainMenu");
				return;
			}
			mainMenuAnim.SetTrigger("menuResetCancel");
			menuYpos = 18;
		}
	}

	/// <summary>
	/// Moves the cursor to a new level. It first clears the replay and speedrun flags, so loop mode
	/// always ends on a move, and it moves the highlight from the old button to the new one.
	/// </summary>
	public void updateLevelListPosition(int newLevel)
	{
		_GC.replayLevel = false;
		_GC.speedrunModeEnabled = false;
		if (selectedLevel == -1)
		{
			GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("levelHighlighted", value: false);
		}
		else
		{
			GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: false);
		}
		// The target is clamped to the range -1 to currentMaxLevel. In demo mode it is capped
		// again at 24 below.
		selectedLevel = Mathf.Clamp(newLevel, -1, currentMaxLevel);
		if (selectedLevel == -1)
		{
			GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("levelHighlighted", value: true);
			// Selecting the speedrun button always shows its loop-mode state.
			GameObject.Find("levelBtnSpeedrun").GetComponent<Animator>().SetBool("loopModeActive", value: true);
		}
		else
		{
			if (_GC.demoMode && selectedLevel > 24)
			{
				selectedLevel = 24;
			}
			GameObject.Find("levelBtn" + selectedLevel).GetComponent<Animator>().SetBool("levelHighlighted", value: true);
			GameObject.Find("levelBtn" + selectedLevel + "/LoopModeText").GetComponent<Animator>().SetInteger("LanguageChoice", languageChoice);
		}
		// Each call arms the repeat timer and takes 0.01 off the delay while it exceeds 0.015.
		// Holding a direction goes from 0.15 down to about 0.01 seconds per step after 14 steps.
		selectedLevelXTarget = selectedLevel * 3.8f;
		buttonHeldTimer = Time.time + buttonHeldTimeout;
		if (buttonHeldTimeout > 0.015f)
		{
			buttonHeldTimeout -= 0.01f;
		}
	}

	private void clearLevelList()
	{
		_GC.mainMenuActive = false;
	}

	/// <summary>
	/// Builds the speedrun button at x = -3.8 (index -1) and one button per level 3.8 units apart.
	/// It then restores the saved selection, adds the counter icons and enables Update.
	/// </summary>
	private void generateMainLevelList()
	{
		GameObject speedrunButton = Instantiate(levelIconSpeedrun);
		speedrunButton.name = "levelBtnSpeedrun";
		speedrunButton.transform.SetParent(levelListHolder.transform);
		speedrunButton.transform.position = new Vector3(-3.8f, 0f, 0f);
		speedrunButton.transform.Find("LevelTimeText").GetComponent<TextMesh>().text = "Best time\n" + _GC.formatTime(_GC.playerStatsManager._currentStats.SpeedrunTotal);
		bool textColorSet = false;
		// Demo mode builds only 25 buttons. Otherwise it builds one per entry in levelList.
		for (int i = 0; i < ((!_GC.demoMode) ? _GC.levelList.Count : 25); i++)
		{
			GameObject levelButton = Instantiate(levelIconTemplate);
			levelButton.name = "levelBtn" + i;
			levelButton.transform.SetParent(levelListHolder.transform);
			levelButton.transform.position = new Vector3(i * 3.8f, 0f, 0f);
			// Every 25th button in the main run gets the red icon, and collectible levels above 99
			// get the rainbow icon.
			if (i == 24 || i == 49 || i == 74 || i == 99)
			{
				levelButton.transform.Find("roundBlackBox").GetComponent<SpriteRenderer>().sprite = levelIconRed;
			}
			if (i > 99)
			{
				levelButton.transform.Find("roundBlackBox").GetComponent<SpriteRenderer>().sprite = levelIconRainbow;
			}
			levelButton.transform.Find("LevelTimeText").GetComponent<TextMesh>().text = "Best time\n" + _GC.formatTime(_GC.playerStatsManager.getLevelTime(i));
			TextMesh levelNumberText = levelButton.GetComponentInChildren<TextMesh>();
			if (!textColorSet)
			{
				// This changes the shared material, so the white colour applies to every button
				// using it. It is done only once.
				levelNumberText.GetComponent<MeshRenderer>().sharedMaterials[0].color = Color.white;
				textColorSet = true;
			}
			// The medal animators are picked by position in GetComponentsInChildren order: index 1
			// is time, index 2 is rotations. Time medals can take the value 1 or 2; rotation
			// medals only 1.
			Animator[] buttonAnimators = levelButton.GetComponentsInChildren<Animator>();
			if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, i) == 1)
			{
				buttonAnimators[1].SetInteger("medalColor", 1);
			}
			else if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, i) == 2)
			{
				buttonAnimators[1].SetInteger("medalColor", 2);
			}
			if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelRotationsMedal, i) == 1)
			{
				buttonAnimators[2].SetInteger("medalColor", 1);
			}
			if (_GC.playerStatsManager.getCollectibleStat(i) == 1)
			{
				GameObject collectibleIcon = Instantiate(menuCollectibleIcon);
				collectibleIcon.transform.parent = levelButton.transform;
				collectibleIcon.transform.localPosition = new Vector3(0f, 1.3f, 1f);
				collectibleIcon.transform.localScale = Vector3.one * 0.65f;
			}
			// An unlocked main-run level with no recorded time counts as skipped: it gets a token
			// and adds to skippedLevels.
			if (_GC.playerStatsManager.getLevelTime(i) == 0f && i <= currentMaxLevel - 1 && i < 99)
			{
				GameObject skipToken = Instantiate(iconSkipToken);
				skipToken.name = "skipToken" + skippedLevels;
				skipToken.transform.parent = levelButton.transform;
				skipToken.transform.localPosition = new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), -1f);
				skipToken.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-30, 30));
				skippedLevels++;
			}
			// The lock tile sits one unit in front of the button at currentMaxLevel + 1.
			if (lockTileObject && i == currentMaxLevel + 1 && currentMaxLevel <= 99)
			{
				GameObject.Find("lockTile").transform.position = levelButton.transform.position + new Vector3(0f, 0f, -1f);
			}
			int collectiblesFound = _GC.playerStatsManager.collectibleCount();
			// A collectible level stays locked until enough collectibles are found. With 2 found,
			// buttons 102 and up get the large lock icon.
			if (i - 99 > collectiblesFound)
			{
				GameObject collectibleLock = Instantiate(menuCollectibleIcon);
				collectibleLock.transform.parent = levelButton.transform;
				collectibleLock.transform.position = Vector3.zero;
				collectibleLock.transform.localPosition = Vector3.back;
				collectibleLock.transform.localScale = Vector3.one * 1.25f;
			}
			if (i > currentMaxLevel)
			{
				levelNumberText.color = new Color(0.5f, 0.5f, 0.5f);
			}
			// Single digits get a leading zero (7 becomes "07"). Three-digit numbers are left as
			// they are.
			string levelNumber = i.ToString();
			if (levelNumber.Length == 1)
			{
				levelNumber = "0" + levelNumber;
			}
			levelNumberText.text = levelNumber;
		}
		tempLevelNum = -1;
		// Restores the saved level. The holder is then placed at x = 10 so it slides in toward the
		// selection.
		updateLevelListPosition(_GC.playerStatsManager._currentStats.CurrentLevel);
		levelListHolder.transform.position = Vector3.right * 10f;
		loadingLevelAnimation = false;
		resetStatsAnim = false;
		// Builds one counter icon per unused token. With 2 used, icons 2 to 4 are placed at x =
		// -0.1, -0.4 and -0.7, stepping back in z.
		for (int j = skippedLevels; j < 5; j++)
		{
			GameObject tokenIcon = Instantiate(iconSkipToken);
			tokenIcon.name = "skipTokenIcon" + j;
			tokenIcon.transform.parent = skipTokenText.transform;
			tokenIcon.transform.localPosition = new Vector3(0.5f - 0.3f * j, 0.75f, 0.15f * j);
			tokenIcon.transform.localScale = Vector3.one * 0.5f;
			tokenIcon.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-10, 10));
		}
		_AC.playMusic(_AC.titleTheme, 1f, lockTime: true);
		// mainMenuActive is set before mainMenuAnim is looked up. That lookup finishes within this
		// same call, before Update can run with the flag set.
		_GC.mainMenuActive = true;
		mainMenuAnim = GameObject.Find("GameMenu").GetComponent<Animator>();
	}

	/// <summary>
	/// Shrinks the camera's orthographic size toward 2 on every fixed step. The loop has no exit.
	/// </summary>
	private IEnumerator levelZoomIn()
	{
		while (true)
		{
			_GC.gameCamera.orthographicSize = Mathf.Lerp(_GC.gameCamera.orthographicSize, 2f, Time.fixedDeltaTime * 2f);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Changing the volume unmutes first, so the new level is heard straight away.
	/// </summary>
	private void updateGameVolume()
	{
		if (audioMuted)
		{
			toggleAudioMute();
		}
		_AC.updateAudioVolume(audioVolume);
		moveAudioSlider(audioVolume);
		buttonHeldTimer = Time.time + buttonHeldTimeout;
	}

	private void updateGameSFX()
	{
		if (sfxMuted)
		{
			toggleSFXMute();
		}
		_AC.updateSFXVolume(sfxVolume);
		moveSFXSlider(sfxVolume);
		buttonHeldTimer = Time.time + buttonHeldTimeout;
	}

	/// <summary>
	/// The mute toggle keeps audioVolume untouched, so unmuting restores the previous level. It
	/// doubles the repeat delay.
	/// </summary>
	private void toggleAudioMute()
	{
		audioMuted = !audioMuted;
		GameObject.Find("MenuVolumeControl").GetComponent<Animator>().SetBool("volumeMuted", audioMuted);
		if (audioMuted)
		{
			_AC.updateAudioVolume(0f);
			moveAudioSlider(0);
		}
		else
		{
			_AC.updateAudioVolume(audioVolume);
			moveAudioSlider(audioVolume);
		}
		buttonHeldTimer = Time.time + buttonHeldTimeout * 2f;
	}

	private void toggleSFXMute()
	{
		sfxMuted = !sfxMuted;
		GameObject.Find("MenuSFXControl").GetComponent<Animator>().SetBool("sfxMuted", sfxMuted);
		if (sfxMuted)
		{
			_AC.updateSFXVolume(0f);
			moveSFXSlider(0);
		}
		else
		{
			_AC.updateSFXVolume(sfxVolume);
			moveSFXSlider(sfxVolume);
		}
		buttonHeldTimer = Time.time + buttonHeldTimeout * 2f;
	}

	/// <summary>
	/// Places the tick 0.386 units per step: 0 sits at -0.065 and 10 at 3.795.
	/// </summary>
	private void moveAudioSlider(int i)
	{
		audioLevelTick.transform.localPosition = new Vector3(i * 0.385999989f - 0.065f, -1.5f, 20f);
	}

	private void moveSFXSlider(int i)
	{
		sfxLevelTick.transform.localPosition = new Vector3(i * 0.385999989f - 0.065f, 0f, 20f);
	}

	/// <summary>
	/// Updates both animators, passes the mode on through _GC.toggleColorBlind, and points
	/// colorblindMenuOption at the sprite matching the current state.
	/// </summary>
	private void setColorblindDisplay()
	{
		GameObject.Find("MenuColorblindSelector").GetComponent<Animator>().SetBool("ColorblindEnabled", colorBlindMode);
		GameObject.Find("StaticAssets").GetComponent<Animator>().SetBool("colorblindEnabled", colorBlindMode);
		_GC.toggleColorBlind(colorBlindMode);
		if (colorBlindMode)
		{
			colorblindMenuOption = GameObject.Find("MenuColorblind_On").GetComponent<SpriteRenderer>();
		}
		else
		{
			colorblindMenuOption = GameObject.Find("MenuColorblind_Off").GetComponent<SpriteRenderer>();
		}
	}

	private void setRotationDisplay()
	{
		GameObject.Find("MenuRotation").GetComponent<Animator>().SetBool("ShowDegrees", _GC.rotationCounterDegrees);
		if (_GC.rotationCounterDegrees)
		{
			rotationMenuOption = GameObject.Find("MenuRotation_Degree").GetComponent<SpriteRenderer>();
		}
		else
		{
			rotationMenuOption = GameObject.Find("MenuRotation_Number").GetComponent<SpriteRenderer>();
		}
	}

	private void setGhostMode()
	{
		GameObject.Find("MenuGhost").GetComponent<Animator>().SetBool("GhostModeEnabled", _GC.ghostModeEnabled);
		if (_GC.ghostModeEnabled)
		{
			ghostMenuOption = GameObject.Find("MenuGhost_On").GetComponent<SpriteRenderer>();
		}
		else
		{
			ghostMenuOption = GameObject.Find("MenuGhost_Off").GetComponent<SpriteRenderer>();
		}
	}

	private void setLanguageDisplay()
	{
		GameObject.Find("MenuAnimation").GetComponent<Animator>().SetInteger("LanguageChoice", languageChoice);
		GameObject.Find("MenuLanguage").GetComponent<Animator>().SetInteger("LanguageChoice", languageChoice);
		if (GameObject.Find("levelBtn" + selectedLevel + "/LoopModeText"))
		{
			GameObject.Find("levelBtn" + selectedLevel + "/LoopModeText").GetComponent<Animator>().SetInteger("LanguageChoice", languageChoice);
		}
		// Unknown saved values fall back to the same sprite as choice 0.
		switch (languageChoice)
		{
		case 0:
			languageMenuOption = GameObject.Find("MenuLanguage_US").GetComponent<SpriteRenderer>();
			break;
		case 1:
			languageMenuOption = GameObject.Find("MenuLanguage_UK").GetComponent<SpriteRenderer>();
			break;
		case 2:
			languageMenuOption = GameObject.Find("MenuLanguage_FR").GetComponent<SpriteRenderer>();
			break;
		case 3:
			languageMenuOption = GameObject.Find("MenuLanguage_RU").GetComponent<SpriteRenderer>();
			break;
		case 4:
			languageMenuOption = GameObject.Find("MenuLanguage_DE").GetComponent<SpriteRenderer>();
			break;
		default:
			languageMenuOption = GameObject.Find("MenuLanguage_US").GetComponent<SpriteRenderer>();
			break;
		}
	}

	private void clearLoopMode()
	{
		if (tempLevelNum != -1)
		{
			GameObject.Find("levelBtn" + tempLevelNum).GetComponent<Animator>().SetBool("loopModeActive", value: false);
			tempLevelNum = -1;
		}
	}

	/// <summary>
	/// Starts the additive load of Init, then waits 100 fixed updates without checking whether the
	/// load has finished.
	/// </summary>
	private IEnumerator loadInit()
	{
		SceneManager.LoadSceneAsync("Init", LoadSceneMode.Additive);
		for (int i = 0; i < 100; i++)
		{
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Shifts the target five times, alternating +0.2 and -0.2 every 0.1 seconds, then restores the
	/// original target.
	/// </summary>
	private IEnumerator MenuShake()
	{
		menuShaking = true;
		float originX = selectedLevelXTarget;
		for (int i = 0; i <= 4; i++)
		{
			selectedLevelXTarget = originX + ((i % 2 == 0) ? 0.2f : (-0.2f));
			yield return new WaitForSeconds(0.1f);
		}
		selectedLevelXTarget = originX;
		menuShaking = false;
	}

	/// <summary>
	/// Raises the icon 0.02 units over each of 51 fixed steps, about 1.02 units in total.
	/// </summary>
	private IEnumerator skipTokenRise(GameObject skipToken)
	{
		for (int i = 0; i <= 50; i++)
		{
			skipToken.transform.Translate(Vector3.up * 0.02f);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Slides the lock one button right (3.8 units) by closing 25% of the gap on each of 31 fixed
	/// steps, which leaves about 0.0005 units short.
	/// </summary>
	private IEnumerator moveLockTile()
	{
		movingLock = true;
		Vector3 lockTarget = new Vector3(lockTileObject.transform.localPosition.x + 3.8f, lockTileObject.transform.localPosition.y, lockTileObject.transform.localPosition.z);
		for (int i = 0; i <= 30; i++)
		{
			lockTileObject.transform.localPosition = Vector3.Lerp(lockTileObject.transform.localPosition, lockTarget, 0.25f);
			yield return new WaitForFixedUpdate();
		}
		movingLock = false;
	}

	/// <summary>
	/// Color is a struct, so it is copied, changed and assigned back to reach the renderer.
	/// </summary>
	private void setMenuAlpha(SpriteRenderer targetMenuOption, float targetAlpha)
	{
		Color color = targetMenuOption.color;
		color.a = targetAlpha;
		targetMenuOption.color = color;
	}

	/// <summary>
	/// The step is computed once at the start. Going from 0.5 to 1 gives +0.05 over 10 fixed
	/// updates. Any alpha set while the fade runs shifts where it ends.
	/// </summary>
	private IEnumerator menuSpriteFade(SpriteRenderer targetMenuOption, float targetAlpha)
	{
		float alphaStep = (targetAlpha - targetMenuOption.color.a) / 10f;
		for (int i = 0; i < 10; i++)
		{
			setMenuAlpha(targetMenuOption, targetMenuOption.color.a + alphaStep);
			yield return new WaitForFixedUpdate();
		}
	}
}
