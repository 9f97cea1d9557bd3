using UnityEngine;
using System.Collections;
using System.Globalization;
using UnityEngine.SceneManagement;

public class LevelController : MonoBehaviour
{

    //variables coming from Inspector
    public GameObject playerObject;		//player prefab
    public GameObject ghostObject;		//ghost prefab
    private AudioClip levelMusic;		//section music for this level
    [HideInInspector]
    public AudioClip blueWallSFX;		//blue hazard sfx
    [HideInInspector]
    public AudioClip greenWallSFX;		//green hazard sfx
    [HideInInspector]
    public AudioClip redWallSFX;		//red hazard sfx
    [HideInInspector]
    public AudioClip yellowWallSFX;		//yellow hazard sfx
    [HideInInspector]
    public AudioClip blueBeamSFX;		//blue beam sfx
    [HideInInspector]
    public AudioClip greenBeamSFX;		//gree beam sfx
    [HideInInspector]
    public AudioClip redBeamSFX;		//red beam sfx
    [HideInInspector]
    public AudioClip yellowBeamSFX;		//yello beam sfx
							
    
    //variables
    private TextMesh timerText;			//gameobject in scene that displays ingame timer
    private TextMesh rotationText;		//gameobject in scene that displayes rotatione goal
    private TextMesh levelNameText;		//gameobject in scene that displays level name
    private TextMesh rotationPBText;	//gameobject in scene that displays PB rotations
    private TextMesh deathCountText;	//gameobject in scene that displays run's death count
    [HideInInspector]
    public string sceneName;			//scene name for this level
    public string levelName;			//english level name for display
    public string levelName_UK;			//uk level name for display
    public string levelName_FR;			//french level name for display
    public string levelName_RU;			//russian level name for display
    public string levelName_DE;			//german level name for display
    public float levelTimeGoal;			//the target completion time for the level
    public int levelRotationGoal;		//the target number of rotations for the level
    private bool displayPBTime;			//if user is completing level under target time, this changes to true
    private string displayGoalTime;		//text of goalTime to display on lcoation level timer, since it changes with above variable
    public float platinumLevelTime;		//target time for PLATINUM medal
    private string playerMovementRecord;		//string where records player inputs for ghost recording
    private string playerMovementPlaybackRaw;	//ghost recording string
    private string[] playerMovementPlayback;	//sanitiezd ghost recording
    private float rotationDisplay;				//rotationDisplay counts up till rotation amount goal; rotation text in level shows this value instead of actual rotations
    private Material timeTextMaterial;			//the material for the timer text
    private Material rotateTextMaterial;		//the material for the rotation text
    public bool lockX;			//forces the camera to lock x
    public bool lockY;			//forces the camera to lock y
    public float cameraZoom;	//for some levels camera is zoomed out
    public bool gameActive;		//will disable certain inputs in scripts if false
    private bool gateUnlocked;	//set to true once the level's goal gate has been opened

    //gameObjects and static access variables
    private Color goldTextColor = new Color(0.886f, 0.858f, 0.047f, 1f);		//I made these before I knew how to actually read/write hexadecimal colors in Unity
    private Color grayTextColor = new Color(0.760f, 0.760f, 0.760f, 1f);
    private Color greenTextColor = new Color(0.035f, 0.975f, 0.043f, 1f);
    private Color redTextColor = new Color(1f, 0.258f, 0.258f, 1f);
    private _GC _GC;		//STATIC GAMECONTROLLER MANAGER
    private _AC _AC;		//STATIC AUDIO MANAGER
    private _ACH _ACH;		//STATIC ACHIEVEMENTMANAGER
    [HideInInspector]
    public GameObject player;		//player object that is instantiated on level load
    private GoalController goalController; //scrtip for level's level end flag
    private CameraController cameraController; //does camera things
    [HideInInspector]
    public PlayerController playerScript;  //the player script in this level's player object
    private BeamController[] beamScripts;	//at start of level, gets all the beam objects's scripts
    private HazardBlock[] wallScripts;		//at start of level, gets all the hazard block objects's scripts
    private TurretController[] turretScripts;	//at start of level, gets all the turret objects's scripts
    private EnemyController[] enemyScripts;		//at start of level, gets all the enemy objects's scripts
    private System.Collections.Generic.List<ProjectileController> projectileScripts; //projectile scripts
    
    //BONUS CHAPTER variables
    private bool conventionTimerDone;		//when convention mode countdown is done, this is true
    private float conventionDoneCooldown;	//block input for a cooldown when the timer is done


    void Awake()	
    {
		
        sceneName = SceneManager.GetActiveScene().name;		//get this scene's name
		
        if (_GC.instance)			//instance of GameController
        {
            _GC = _GC.instance;
			_AC = _AC.instance;
			_ACH = _ACH.instance;
			
			if(_AC)							//instg of AudioController
			{
				int currentLevel = _GC.playerStatsManager._currentStats.CurrentLevel;	//cahce current level
				

				// Boss levels 24, 49, 74 and 99 only change the music. Their hazard and beam clips
				// are left as they are. Section 1 sets no beam clips.
				if(currentLevel < 24)		//determine which audio sfx to use based on the current level
				{
					blueWallSFX = _AC.section1BlueWall;
					greenWallSFX = _AC.section1GreenWall;
					redWallSFX = _AC.section1RedWall;
					yellowWallSFX = _AC.section1YellowWall;
					levelMusic = _AC.section1Music[_AC.musicIntensityIndex()];
				}
				else if(currentLevel > 24 && currentLevel < 49)
				{
					blueWallSFX = _AC.section2BlueWall;
					greenWallSFX = _AC.section2GreenWall;
					redWallSFX = _AC.section2RedWall;
					yellowWallSFX = _AC.section2YellowWall;
					blueBeamSFX = _AC.section2BlueBeam;
					greenBeamSFX = _AC.section2GreenBeam;
					redBeamSFX = _AC.section2RedBeam;
					yellowBeamSFX = _AC.section2YellowBeam;
					levelMusic = _AC.section2Music[_AC.musicIntensityIndex()];
				}
				else if(currentLevel > 49 && currentLevel < 74)
				{
					blueWallSFX = _AC.section3BlueWall;
					greenWallSFX = _AC.section3GreenWall;
					redWallSFX = _AC.section3RedWall;
					yellowWallSFX = _AC.section3YellowWall;
					blueBeamSFX = _AC.section3BlueBeam;
					greenBeamSFX = _AC.section3GreenBeam;
					redBeamSFX = _AC.section3RedBeam;
					yellowBeamSFX = _AC.section3YellowBeam;
					levelMusic = _AC.section3Music[_AC.musicIntensityIndex()];
				}
				else if(currentLevel > 74 && currentLevel < 99)
				{
					blueWallSFX = _AC.section4BlueWall;
					greenWallSFX = _AC.section4GreenWall;
					redWallSFX = _AC.section4RedWall;
					yellowWallSFX = _AC.section4YellowWall;
					blueBeamSFX = _AC.section4BlueBeam;
					greenBeamSFX = _AC.section4GreenBeam;
					redBeamSFX = _AC.section4RedBeam;
					yellowBeamSFX = _AC.section4YellowBeam;
					levelMusic = _AC.section4Music[_AC.musicIntensityIndex()];
				}
				else if(currentLevel > 99 && currentLevel < 113)
				{
					blueWallSFX = _AC.bonusBlueWall;
					greenWallSFX = _AC.bonusGreenWall;
					redWallSFX = _AC.bonusRedWall;
					yellowWallSFX = _AC.bonusYellowWall;
					blueBeamSFX = _AC.bonusBlueBeam;
					greenBeamSFX = _AC.bonusGreenBeam;
					redBeamSFX = _AC.bonusRedBeam;
					yellowBeamSFX = _AC.bonusYellowBeam;
					levelMusic = _AC.bonusMusic[_AC.musicIntensityIndex()];
				}
				else if(currentLevel == 24 || currentLevel == 49 || currentLevel == 74 || currentLevel == 99)
				{
					levelMusic = _AC.bossMusic;
				}
				// The last argument is false only for boss music or level 0.
				_AC.playMusic(levelMusic,1f,((levelMusic == _AC.bossMusic || _GC.playerStatsManager._currentStats.CurrentLevel== 0) ? false:true));
			}
			
			_GC.levelTimer = 0;
			_GC.updateCameraOrtho();

            if (_GC.conventionMode)     //convention mode timer
            {
                _GC.showConventionTimer(true);
            }
			
            timerText = GameObject.Find("textTimer").GetComponent<TextMesh>();
            rotationText = GameObject.Find("textRotation").GetComponent<TextMesh>();
            levelNameText = GameObject.Find("textLevelName").GetComponent<TextMesh>();
            rotationPBText = GameObject.Find("textPBRotation").GetComponent<TextMesh>();


            string displayLevelName = levelName;
            // Languages 1-4 fall back to the English name when the localized one is empty. Any
            // other index shows English.
            switch (PlayerPrefs.GetInt("Language_Select"))
            {
                case 0:
                    displayLevelName = levelName;
                    break;
                case 1:
                    if (levelName_UK != string.Empty)
                    {
                        displayLevelName = levelName_UK;
                    }
                    else
                    {
                        displayLevelName = levelName;
                    }
                    break;
                case 2:
                    if (levelName_FR != string.Empty)
                    {
                        displayLevelName = levelName_FR;
                    }
                    else
                    {
                        displayLevelName = levelName;
                    }
                    break;
                case 3:
                    if (levelName_RU != string.Empty)
                    {
                        displayLevelName = levelName_RU;
                    }
                    else
                    {
                        displayLevelName = levelName;
                    }
                    break;
                case 4:
                    if (levelName_DE != string.Empty)
                    {
                        displayLevelName = levelName_DE;
                    }
                    else
                    {
                        displayLevelName = levelName;
                    }
                    break;
                default:
                    displayLevelName = levelName;
                    break;
            }
            // Levels below 10 get a leading zero, e.g. 7 shows as "07: " + name.
            levelNameText.text = (_GC.playerStatsManager._currentStats.CurrentLevel < 10 ? "0" : string.Empty) + _GC.playerStatsManager._currentStats.CurrentLevel.ToString() + ": " + displayLevelName;
        
			timeTextMaterial = timerText.transform.GetComponent<MeshRenderer>().sharedMaterials[0];	//cahce text materials for easy material switching from green to gray etc
			rotateTextMaterial = rotationText.transform.GetComponent<MeshRenderer>().sharedMaterials[0];
			
			
			if (_GC.speedrunModeEnabled == false)	//normal mode, not speedrunmode
            {
                displayPBTime = false;

                // Medal 0 keeps the Inspector goal. Medals 1 and 2 replace the goal with the saved
                // best time and mark it "(PB)".
                if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, _GC.playerStatsManager._currentStats.CurrentLevel) == 0)
                {
                    GameObject.Find("uiSpriteTimeIcon").GetComponent<Animator>().SetInteger("medalColor", 0);
                    displayGoalTime = levelTimeGoal.ToString("F2");
                }
                else if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, _GC.playerStatsManager._currentStats.CurrentLevel) == 1)
                {
                    
                    GameObject.Find("uiSpriteTimeIcon").GetComponent<Animator>().SetInteger("medalColor", 1);
                    displayPBTime = true;
                    displayGoalTime = _GC.playerStatsManager.getLevelTime(_GC.playerStatsManager._currentStats.CurrentLevel).ToString("F2");

                }
                else if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, _GC.playerStatsManager._currentStats.CurrentLevel) == 2)
                {
                    
                    GameObject.Find("uiSpriteTimeIcon").GetComponent<Animator>().SetInteger("medalColor", 2);
                    displayPBTime = true;
                    displayGoalTime = _GC.playerStatsManager.getLevelTime(_GC.playerStatsManager._currentStats.CurrentLevel).ToString("F2");
                }

                GameObject.Find("textPB").GetComponent<TextMesh>().text = displayPBTime ? "(PB)" : string.Empty;

                bool displayPBRotations = false;

                if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelRotationsMedal, _GC.playerStatsManager._currentStats.CurrentLevel) == 0)
                {
                    GameObject.Find("uiSpriteRotationIcon").GetComponent<Animator>().SetInteger("medalColor", 0);
                }
                else if(_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelRotationsMedal, _GC.playerStatsManager._currentStats.CurrentLevel) == 1)
                {
                    displayPBRotations = true;
                    GameObject.Find("uiSpriteRotationIcon").GetComponent<Animator>().SetInteger("medalColor",1);
                    // With a rotation medal, the goal shown and passed to _GC.winLevel becomes the
                    // saved best instead of the Inspector value.
                    levelRotationGoal = _GC.playerStatsManager.getLevelRotations(_GC.playerStatsManager._currentStats.CurrentLevel);
                }
                GameObject.Find("textPBRotation").GetComponent<TextMesh>().text = displayPBRotations ? "(PB)" : string.Empty;

                Animator textAnimator = GameObject.Find("textUI").GetComponent<Animator>();

                // The intro text animation plays once per level, not on replays. The flag is set
                // back to true in winLevel.
                if (_GC.levelFirstLoad && !_GC.replayLevel)
                {
                    textAnimator.Play("levelUITextStatic");
                    textAnimator.SetTrigger("animateText");
                    _GC.levelFirstLoad = false;
                }
            }
            else if (_GC.levelFirstLoad) //speedrun mode
            {
                float paceTime = _GC.playerStatsManager.getSpeedrunPaceTime(_GC.playerStatsManager._currentStats.CurrentLevel);
                // A "(PB)" left from normal mode is cleared. Otherwise the slot shows run
                // progress, e.g. "07/99", or "/24" in demo mode.
                if (GameObject.Find("textPB").GetComponent<TextMesh>().text == "(PB)")
                {
                    GameObject.Find("textPB").GetComponent<TextMesh>().text = string.Empty;
                }
                else
                {
                    GameObject.Find("textPB").GetComponent<TextMesh>().text = (_GC.playerStatsManager._currentStats.CurrentLevel < 10 ? "0" + _GC.playerStatsManager._currentStats.CurrentLevel: _GC.playerStatsManager._currentStats.CurrentLevel.ToString()) +"/"+(_GC.demoMode ? "24":"99");
                }
                // Pace delta is the run total minus the stored pace, e.g. 95.5 - 100 shows
                // "-4.500" in green. levelFirstLoad is only cleared when a pace is shown.
                if (paceTime != 0 && _GC.playerStatsManager._currentStats.CurrentLevel != 0)
                {
                    rotationText.text = (_GC.speedrunTime - paceTime).ToString("F3");
                    if (_GC.speedrunTime > paceTime)
                    {
                        rotateTextMaterial.color = redTextColor;
                    }
                    else
                    {
                        rotateTextMaterial.color = greenTextColor;
                    }
                    _GC.levelFirstLoad = false;

                }
                else
                {
                    rotationText.text = string.Empty;
                    rotateTextMaterial.color = grayTextColor;
                }
            }

            goalController = GameObject.Find("PlayerGoal").GetComponent<GoalController>();

            //level end goal is disabled if enemies exist in level, re-enabled when they are defeated
            if (GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
            {
                goalController.changeGateState(false);
            }
            else
            {
                goalController.setGateOpenAtStart();
            }

            // A platinum time of 0 means the level has no platinum lock. Otherwise the lock stays
            // until the time medal is 2.
            if (platinumLevelTime != 0)
            {
                if (_GC.playerStatsManager.getStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, _GC.playerStatsManager._currentStats.CurrentLevel) != 2)
                {
                    goalController.platinumLockGoal();
                }
            }

            //player object spawning
            player = Instantiate(playerObject, GameObject.FindWithTag("PlayerStart").transform.position + Vector3.back * 5, Quaternion.identity);
            player.transform.parent = GameObject.FindWithTag("GameController").transform;
            player.GetComponentInChildren<SpriteRenderer>().enabled = false;
            playerScript = player.GetComponent<PlayerController>();
            GameObject.FindWithTag("PlayerStart").GetComponent<SpriteRenderer>().enabled = false;
            
            

            //ghost stuff
            playerMovementRecord = string.Empty;
            // Recordings are keyed by the level number as a string. An empty string means there is
            // no ghost to play back.
            if (!_GC.ghostRecordingManager._ghostRecordings.ContainsKey(_GC.playerStatsManager._currentStats.CurrentLevel.ToString()))
            {
                playerMovementPlaybackRaw = string.Empty;
            }
            else
            {
                playerMovementPlaybackRaw = _GC.ghostRecordingManager._ghostRecordings[_GC.playerStatsManager._currentStats.CurrentLevel.ToString()];
            }

            
            //camera stuff
            cameraController = _GC.gameCamera.GetComponent<CameraController>();
            cameraController.updateCameraLocks(lockX, lockY);
            cameraController.target = player.transform;
            cameraController.snapToPosition(player.transform.position);

            // The field is static, so it keeps the previous level's value across scene loads. It
            // is zeroed on every level load.
            EnemyController.enemyCount = 0;
        }
        else			//if the GameController scene is missing this is a safety net
        {
            StartCoroutine("loadInit");
        }
    }


    // Use this for initialization
    void Start()
    {
        // Collected once, in Start, after every Awake in the scene. Only active objects are found,
        // and FixedUpdate drives only these.
        beamScripts = FindObjectsOfType<BeamController>();
        wallScripts = FindObjectsOfType<HazardBlock>();
        turretScripts = FindObjectsOfType<TurretController>();
        enemyScripts = FindObjectsOfType<EnemyController>();
        StartCoroutine("activateLevel");
    }

    void Update()	//directly through UNity's engine Update function, inputs, convention timer and debugging stuff
    {
        

        //speedrun mode confirm exit level
        if (_IN.InputPress["CANCEL"] && gameActive)
        {
            if (_GC.speedrunModeEnabled == false)
            {
                exitLevel();
            }
            else
            {
                StartCoroutine("speedrunExit");
            }
        }

        //reset level, resets timer
        if (_IN.InputPress["RESET"] && gameActive)
        {
            if (_GC.speedrunModeEnabled == true)
            {
                // A reset still costs run time: elapsed level time is added to the speedrun total
                // before the level restarts.
                _GC.speedrunTime += Time.time - _GC.levelTimer;
            }
            gameActive = false;
            _GC.loseLevel(0.15f, true);
        }

        //convention mode TIMER logic
        if (_GC.conventionMode && gameActive)
        {
            _GC.conventionTimer -= Time.deltaTime;
            _GC.conventionTimerText.text = "Timer: " + _GC.formatTime(_GC.conventionTimer).Substring(0, 5);

            if (_GC.conventionTimer < 0 && !conventionTimerDone)
            {
                gameActive = false;
                _GC.showConventionTimer(false);
                _GC.showConventionPopup(true);
                conventionTimerDone = true;
                TextMesh popupStatsText = _GC.conventionPopupText.Find("conPopupStats").GetComponent<TextMesh>();
                // Completed levels are the current level minus one, clamped to 0..400.
                popupStatsText.text = "Level Started: " + _GC.runStartLevel + "\nLevels Completed: " + Mathf.Clamp(_GC.playerStatsManager._currentStats.CurrentLevel - 1, 0, 400)
                    + "\nTotal deaths: " + _GC.runDeathCount;
                // Three-second guard so a JUMP press made while playing does not close the popup
                // at once.
                conventionDoneCooldown = Time.time + 3;
            }
        }
        
        //convention mode timer over, exit the level
        if (conventionTimerDone && _IN.InputPress["JUMP"] && Time.time > conventionDoneCooldown)
        {
            _GC.showConventionPopup(false);
            conventionTimerDone = false;
            // Set before exitLevel so the UpdateStats call there saves level 0.
            _GC.playerStatsManager._currentStats.CurrentLevel = 0;
            exitLevel();
        }

        

        //BEGIN debugging keys that can break the game pretty fucking easily

        //pauses time on ','
        if(Input.GetKeyDown(KeyCode.Comma))
        { 
	        GameObject.Find("textUI").transform.Translate( new Vector3(200,200,0));
            // A time scale under 0.1 counts as paused, so this toggles between paused and normal
            // speed.
            if (Time.timeScale < 0.1f)
            {
                Time.timeScale = 1;
            }
            else
            {
                Time.timeScale = 0f;
            }
        }
        
        //advances the game frame by frame on '.'
        if(Input.GetKeyDown(KeyCode.Period) && Time.timeScale <0.1f)
        { 
	        StartCoroutine( "AdvanceFrame" );
        }

        //on '0', resets current level's rotation count and best time to zero
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Alpha0))
        {
            _GC.playerStatsManager.setLevelRotations(_GC.playerStatsManager._currentStats.CurrentLevel, 0);
            _GC.playerStatsManager.setLevelTime(_GC.playerStatsManager._currentStats.CurrentLevel, 0);
            // updateStatInt returns the changed table, so it is assigned back before UpdateStats
            // saves it.
            _GC.playerStatsManager._currentStats.LevelRotationsMedal = _GC.playerStatsManager.updateStatInt(_GC.playerStatsManager._currentStats.LevelRotationsMedal, _GC.playerStatsManager._currentStats.CurrentLevel, 0);
            _GC.playerStatsManager._currentStats.LevelTimesMedal = _GC.playerStatsManager.updateStatInt(_GC.playerStatsManager._currentStats.LevelTimesMedal, _GC.playerStatsManager._currentStats.CurrentLevel, 0);
            _GC.playerStatsManager.UpdateStats();
        }

        //win the current level on 'p'
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.P) && gameActive)
        {
            winLevel();
        }
        
        // Uses GetKey, so this runs every frame while both keys are held.
        if (Debug.isDebugBuild && Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.RightShift) && gameActive)
        {
            _ACH.resetAchievements();
        }

        //END debugging
        

    }

    void FixedUpdate()  //directly through Unity's engine
    {

        if (_GC)//if something removed _GC, like GameController scene missing, this is the null reference safety net
        {
            
            // The camera is updated every fixed step, even while the level is inactive.
            cameraController.GCFixedUpdate(); //cached reference for the cameracontroller of this level, works better than GameObject.Find

            

            // Walls, enemies, the player and the ghost recording only advance while the level is
            // in play. Beams and turrets below keep running during spawn and after a win.
            if (gameActive)	//as long as level is in play, all of these will run, outside of this only the cameracontroller is being updated
            {
                foreach(HazardBlock wallScript in wallScripts)	//updates the hazard blocks
                {
                    wallScript.GCFixedUpdate();
                }

                foreach(EnemyController enemyScript in enemyScripts)	//updatesthe player patrollers, Enemy class
                {
                    enemyScript.GCFixedUpdate();
                }

                playerScript.GCFixedUpdate();	//updates the player object for this level

                //records the player position every frame, added to a huge string to be stored to disk if beaten faster than previous times
                playerMovementRecord += ((Mathf.Round(playerScript.transform.position.x * 100))/100).ToString(CultureInfo.InvariantCulture) + "|" + ((Mathf.Round(playerScript.transform.position.y * 100))/100).ToString(CultureInfo.InvariantCulture) +"|"+ ((Mathf.Round(playerScript.getPlayerRotation() * 100))/100).ToString(CultureInfo.InvariantCulture)+",";
            }

            foreach(BeamController beamScript in beamScripts)	//updates all the beams, done to save CPU load as this way it's only being done once per frame as opposed to many times
            {
                beamScript.GCFixedUpdate();
            }

            foreach(TurretController turretScript in turretScripts)	//updates the turrets, same speed-found strategy as with Beams above
            {
                turretScript.GCFixedUpdate();
            }


            //HUD timer
            if (!_GC.speedrunModeEnabled)
            {
                //normal mode timer
                if (_GC.levelTimer != 0)	
                {
                    if(gameActive)	//ran while gameActive to update the timer when the level is being played normally while another coroutine runs the countdown up
                    {
                        float time = Time.time - _GC.levelTimer;
                        // Two decimals from 100 s up keep the text at six characters, e.g. 123.45.
                        // Under 100 s, 5.123 becomes "05.123" below.
                        string minutes = (time < 100f? time.ToString("F3") : time.ToString("F2"));

                        if(minutes.Length == 5)
						{
							minutes = "0"+minutes;
						}

                        // Goals under 10 s get a leading zero, e.g. 9.5 shows as "09.50".
                        minutes = minutes + " / " + (float.Parse(displayGoalTime) < 10f ?"0":string.Empty)+ displayGoalTime;
                        timerText.text = minutes;

                        // Text stays gold while elapsed time is at or under the goal, which is the
                        // saved best once a medal exists.
                        if(Time.time - _GC.levelTimer <= float.Parse(displayGoalTime))	//if timer is less than what the target for a GOLD medal is, then color text gold
                        {
                            timeTextMaterial.color = goldTextColor;
                        }
                        else
                        {
                            timeTextMaterial.color = grayTextColor;
                        }
                    }
                }else
		        {
			        timerText.text = "00.000 / "+(float.Parse(displayGoalTime) < 10f ? "0":string.Empty)+displayGoalTime;	//display-only, for when the game first loads, so the timer displays the right value until the level begins
                    timeTextMaterial.color = goldTextColor;
		        }

                //rotation counter
                if (_GC.rotationCounterDegrees)
                {
                    // Inside FixedUpdate, deltaTime is the fixed step. At 0.02 the display closes
                    // 20% of the gap per step, e.g. 0 toward 90 goes 18, 32.4, 43.9.
                    rotationDisplay = Mathf.Lerp(rotationDisplay, (_GC.numberOfRotations * 90), Time.deltaTime * 10f);	//isntead of immediatly counting how many rotations, it counts up to the target amount, this makes a nicer flow and harder to tell if you're chainining dozens of flips after one another
                    rotationText.text = rotationDisplay.ToString("F0") + "° / " + levelRotationGoal * 90 + "°";
                }
                else
                {
                    rotationText.text = _GC.numberOfRotations.ToString() + " / " + levelRotationGoal;
                }


                // Rotations equal to the goal still count as gold.
                if(_GC.numberOfRotations <= levelRotationGoal)						//turn gray if over goal, this is updated every frame
                {
                    rotateTextMaterial.color = goldTextColor;
                }
                else
                {
                    rotateTextMaterial.color = grayTextColor;
                }
            }
            else if (_GC.levelTimer != 0)	//speedrunmode timer, simpler
            {
                
                if(gameActive)
                {
                    float levelTime = Time.time - _GC.levelTimer;
                    float runTime = _GC.speedrunTime + levelTime;


                    // Example: 3725.4 s gives "1:" + "02:" + "05.40" = "1:02:05.40". Below 3600 s
                    // seconds keep three decimals, e.g. 75.25 s gives "01:15.250".
                    string hours = (runTime > 3600f) ? Mathf.Floor(runTime / 3600) + ":":string.Empty;
                    string minutes = (runTime > 60) ? Mathf.Floor((runTime%3600)/60) + ":":string.Empty;
                    string seconds = (runTime > 3600) ? (runTime%60).ToString("F2"):(runTime%60).ToString("F3");

                    if(hours != string.Empty && minutes.Length == 2)
                    {
                        minutes = "0"+ minutes;
                    }
                    // Minutes are padded with or without hours, so 75 s shows "01:" rather than
                    // "1:".
                    if(minutes.Length == 2)
                    {
                        minutes = "0"+ minutes;
                    }
                    // Pads single-digit seconds, e.g. "5.40" becomes "05.40".
                    if(runTime % 60 < 10)
                    {
                        seconds = "0"+seconds;
                    }

                    timerText.text =  hours + minutes + seconds;
					
					if(_GC.rotationCounterDegrees)
					{
						rotationPBText.text = "(" + _GC.runRotateCount*90 + "°)";
					}
					else
					{
						rotationPBText.text = "(" + _GC.runRotateCount + ")";
					}
					
					// Initialized only once, while the field is empty: "00" and the skull are
					// shown.
					if (GameObject.Find("textDeathCount").GetComponent<TextMesh>().text == string.Empty)
                    {
                        GameObject.Find("textDeathCount").GetComponent<TextMesh>().text = "00";
                        GameObject.Find("whiteSkull").GetComponent<SpriteRenderer>().enabled = true;
                    }

                    if (GameObject.Find("textPB").GetComponent<TextMesh>().text == string.Empty)
                    {
                        GameObject.Find("textPB").GetComponent<TextMesh>().text = (_GC.playerStatsManager._currentStats.CurrentLevel< 10 ? "0" + _GC.playerStatsManager._currentStats.CurrentLevel: _GC.playerStatsManager._currentStats.CurrentLevel.ToString())+"/"+(_GC.demoMode ? "24":"99");
                    }
                    
                }
            }





            //enemy check, if they are all dead, open the level goal flag gate and let player win
            if (!gateUnlocked && EnemyController.enemyCount == 0)
            {
                gateUnlocked = true;
                if (goalController)
                {
                    goalController.changeGateState(true);
                }
            }
        }
    }


    /// <summary>
    /// Opens the gate at once instead of waiting for the next FixedUpdate check.
    /// </summary>
    public void checkIfAllEnemiesDefeated()		//just a public override for the above in this class, nothing special
    {
        if(EnemyController.enemyCount == 0)
        {
            gateUnlocked = true;
            goalController.changeGateState(true);
        }
    }

    //complete level nad convert the variables we need
    public void winLevel()
    {
        // Cleared first so FixedUpdate stops recording and timing before the results are saved.
        gameActive = false;
        // The next load replays the intro text or the speedrun pace display.
        _GC.levelFirstLoad = true;

		// A win lowers the music intensity by 5 and a loss raises it by 1.
		_AC.modifyIntensity(-5);
        if (FindObjectOfType<AchievementNoGround>())//another nullifier
        {
            FindObjectOfType<AchievementNoGround>().levelDone();
        }
        if (FindObjectOfType<KeyController>())
        {
            bool unused = false;
            // Any one unused key is enough for the achievement.
            foreach (KeyController key in FindObjectsOfType<KeyController>())
            {
                if (key.unused)
                {
                    unused = true;
                }
            }
            if (unused)
            {
                _ACH.UnlockAchievement(_ACH.AchievementKey.LOCKDOWN);
            }
        }

        // The first win on a level always stores the run. The comparison below then only replaces
        // it with a shorter one.
        if (!_GC.ghostRecordingManager._ghostRecordings.ContainsKey(_GC.playerStatsManager._currentStats.CurrentLevel.ToString()))
        {
            _GC.ghostRecordingManager._ghostRecordings.Add(_GC.playerStatsManager._currentStats.CurrentLevel.ToString(), playerMovementRecord);
            _GC.ghostRecordingManager.UpdateRecordings();
        }

        // A shorter recording means fewer fixed steps from start to win, so the faster run
        // replaces the stored ghost. If no ghost was stored, the raw string is empty and splits
        // into one element, so a new recording is never shorter than it.
        if (playerMovementRecord.Split(","[0]).Length < playerMovementPlaybackRaw.Split(","[0]).Length)
        {
            _GC.ghostRecordingManager._ghostRecordings[_GC.playerStatsManager._currentStats.CurrentLevel.ToString()] = playerMovementRecord;
            _GC.ghostRecordingManager.UpdateRecordings();
        }

        

        _GC.winLevel(levelTimeGoal, platinumLevelTime, levelRotationGoal);
    }

    public void loseLevel()
    {
		_AC.modifyIntensity(1);
        if (_GC.speedrunModeEnabled == true)
        {
            // Time spent on a failed attempt counts toward the speedrun total.
            _GC.speedrunTime += Time.time - _GC.levelTimer;
        }

        _GC.loseLevel(0.25f, false);
    }

    IEnumerator loadInit()	//just a safety net for the GameController scene being missing
    {
        SceneManager.LoadSceneAsync("Init", LoadSceneMode.Additive);
        // Only waits 100 fixed steps after starting the Init load. This object's setup is not run
        // again.
        for (int i = 0; i < 100; i++)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator activateLevel()
    {
        // One fixed step first, so FixedUpdate has run once with the level inactive.
        yield return new WaitForFixedUpdate();

        //player spawn animation, spawn marker is removed afterwards
        GameObject.FindWithTag("PlayerStart").GetComponent<Animator>().SetTrigger("startSpawnAnim");
        // The marker is removed 5 s after its spawn animation starts. The player sprite is shown
        // 0.5 s in.
        Destroy(GameObject.FindWithTag("PlayerStart"), 5f);
        yield return new WaitForSeconds(0.5f);

        if (_AC)
        {
            _AC.playSound(_AC.levelStart);
        }
        if (_GC)
        {
            player.GetComponentInChildren<SpriteRenderer>().enabled = true;
        }

        int currentLevel = _GC.playerStatsManager._currentStats.CurrentLevel;

		
		
        //ghost recording functionality for this level, done while loading the level
        if (_GC.ghostModeEnabled)
        {
            if (playerMovementPlaybackRaw != string.Empty)
            {
                // Boss levels never get a ghost, even when a recording exists.
                if (currentLevel != 24 && currentLevel != 49 && currentLevel != 74 && currentLevel != 99)
                {
                    GameObject playerGhost = Instantiate(ghostObject, playerScript.transform.position, Quaternion.identity);
                    playerGhost.transform.parent = this.transform;
                    playerGhost.GetComponent<ghostController>().setGhostMovement(playerMovementPlaybackRaw.Split(","[0]));
                }
            }
        }
        yield return new WaitForFixedUpdate();

        // CANCEL, RESET and recording only respond from here on.
        gameActive = true;
        _GC.startTimer();	//starts victory timer
    }

    IEnumerator AdvanceFrame() //debug function to do frame-by-frame advanement of the game, part of '.' key input for debugging
    {
        Time.timeScale = 1;
        yield return new WaitForFixedUpdate();
        // Runs one fixed step at normal speed, then pauses again.
        Time.timeScale = 0;
    }

    
    IEnumerator speedrunExit()	//"hold escape to end run" in speedrun mode
    {
        int exitCounter = 0;
        GameObject.Find("speedrunExit").GetComponent<Animator>().SetBool("animationActive", true);
        // Holding CANCEL for more than 60 fixed steps exits. Releasing earlier cancels and hides
        // the prompt. exitLevel clears gameActive, which ends the loop.
        while(gameActive && _IN.InputDown["CANCEL"])
        {
            yield return new WaitForFixedUpdate();
            exitCounter++;
            if(exitCounter > 60)	//upon 60 frames of input being down, exits the level
            {
                exitLevel();
            }
        }
        GameObject.Find("speedrunExit").GetComponent<Animator>().SetBool("animationActive", false);
    }

    void exitLevel()	//back to MainMenu and save everything that needs to be saved!
    {
        gameActive = false;
        Application.runInBackground = false;
        _GC.showConventionTimer(false);
        // Rotations from this session are added to the saved total and written before the scene
        // changes.
        _GC.playerStatsManager.addRotationsToTotal(_GC.numberOfRotations);
        _GC.playerStatsManager.UpdateStats();
        
        _AC.stopAllSounds();
        _GC.fadeColor = Color.black;
        _GC.fadeSpeed = 0.25f;
        // Started on _GC so the fade and load are not tied to this object.
        _GC.StartCoroutine("loadSceneByString", ("MainMenu"));
		_GC.levelDeathCount = 0;
    }
}
