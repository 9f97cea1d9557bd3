/*
 * Turns keyboard and gamepad state into two static tables keyed by action name. InputDown is true
 * while an action is held, and InputPress is true only on the first frame it is held. The parallel
 * arrays playerInputs, inputKey, altInputKey and altInputKey2 share one index per action, giving
 * each action up to three keys. Pad mode lasts 1.5 seconds after pad activity; while it is on and
 * a joystick is connected, Update reads the pad with a per-platform layout, and otherwise it reads
 * the keyboard, never both in one frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class _IN : MonoBehaviour {

	public string[] playerInputs;
	public KeyCode[] inputKey;
	public KeyCode[] altInputKey;
	public KeyCode[] altInputKey2;

    public static Dictionary<string, bool> InputPress;
	public static Dictionary<string, bool> InputDown;

    public static _IN instance;

	private float joystickTimeout;

	// Use this for initialization
	void Start () {
		// Both tables are created here, with every configured action set to false. setInput reads
		// InputDown before writing, so every action name it is given must be listed in
		// playerInputs.
		InputPress = new Dictionary<string, bool>();
		InputDown = new Dictionary<string, bool> ();

		//initial setup
		foreach(string i in playerInputs){
			InputPress[i] = false;
			InputDown[i] = false;
		}

		resetJoystickTimeout ();
	}
	
	// Update is called once per frame
	void Update () {
		// Activity is checked only after the window has run out, so continued pad use re-arms it
		// each time it lapses rather than every frame. The check covers the D-pad axes, the analog
		// stick and buttons 0 to 19.
		if (Time.timeSinceLevelLoad >= joystickTimeout) {
			if (Input.GetAxis ("DPadXWin") != 0 || Input.GetAxis ("DPadYWin") != 0 || Input.GetAxis ("DPadXLinux") != 0 || Input.GetAxis ("DPadYLinux") != 0 || Input.GetAxisRaw ("AnalogX") != 0 || Input.GetAxisRaw ("AnalogY") != 0) {
				resetJoystickTimeout ();
			}
			for (int i = 0; i < 20; i++) {
				if (Input.GetKey ("joystick 1 button " + i)) {
					resetJoystickTimeout ();
				}
			}
		}

		// On a platform other than Windows, Linux or macOS with a joystick connected, none of the
		// branches below run and every action keeps its previous value.
		if (Input.GetJoystickNames ().Length > 0 && Time.timeSinceLevelLoad <= joystickTimeout) {
			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
				if (Input.GetAxis ("DPadXWin") == -1 || Input.GetAxisRaw ("AnalogX") < -0.5f) {
					setInput ("LEFT", true);
				} else {
					setInput ("LEFT", false);
				}
				
				if (Input.GetAxis ("DPadXWin") == 1 || Input.GetAxisRaw ("AnalogX") > 0.5f) {
					setInput ("RIGHT", true);
				} else {
					setInput ("RIGHT", false);
				}

				// A negative analog Y counts as up, while the D-pad axis counts +1 as up, so the
				// two sources use opposite signs.
				if (Input.GetAxis ("DPadYWin") == 1 || Input.GetAxisRaw ("AnalogY") < -0.5f) {
					setInput ("UP", true);
				} else {
					setInput ("UP", false);
				}
				
				if (Input.GetAxis ("DPadYWin") == -1 || Input.GetAxisRaw ("AnalogY") > 0.5f) {
					setInput ("DOWN", true);
				} else {
					setInput ("DOWN", false);
				}
				
				if (Input.GetKey ("joystick 1 button 5")) {
					setInput ("RESET", true);
				} else {
					setInput ("RESET", false);
				}
				
				if (Input.GetKey ("joystick 1 button 7")) {
					setInput ("CANCEL", true);
				} else {
					setInput ("CANCEL", false);
				}

				// Any of the four face buttons sets both JUMP and SELECT together.
				if (Input.GetKey ("joystick 1 button 0") || Input.GetKey ("joystick 1 button 1") || Input.GetKey ("joystick 1 button 2") || Input.GetKey ("joystick 1 button 3")) {
					setInput ("JUMP", true);
					setInput ("SELECT", true);
				} else {
					setInput ("JUMP", false);
					setInput ("SELECT", false);
				}
            } else if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor) {
				if (Input.GetAxis ("DPadXLinux") == -1 || Input.GetAxisRaw ("AnalogX") < -0.5f) {
					setInput ("LEFT", true);
				} else {
					setInput ("LEFT", false);
				}

				if (Input.GetAxis ("DPadXLinux") == 1 || Input.GetAxisRaw ("AnalogX") > 0.5f) {
					setInput ("RIGHT", true);
				} else {
					setInput ("RIGHT", false);
				}

				if (Input.GetAxis ("DPadYLinux") == 1 || Input.GetAxisRaw ("AnalogY") < -0.5f) {
					setInput ("UP", true);
				} else {
					setInput ("UP", false);
				}

				if (Input.GetAxis ("DPadYLinux") == -1 || Input.GetAxisRaw ("AnalogY") > 0.5f) {
					setInput ("DOWN", true);
				} else {
					setInput ("DOWN", false);
				}

				if (Input.GetKey ("joystick 1 button 5")) {
					setInput ("RESET", true);
				} else {
					setInput ("RESET", false);
				}

				if (Input.GetKey ("joystick 1 button 7")) {
					setInput ("CANCEL", true);
				} else {
					setInput ("CANCEL", false);
				}

				if (Input.GetKey ("joystick 1 button 0") || Input.GetKey ("joystick 1 button 1") || Input.GetKey ("joystick 1 button 2") || Input.GetKey ("joystick 1 button 3")) {
					setInput ("JUMP", true);
					setInput ("SELECT", true);
				} else {
					setInput ("JUMP", false);
					setInput ("SELECT", false);
				}
			} else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
				// On macOS the D-pad is read as buttons 5 to 8 rather than as axes, and RESET,
				// CANCEL and JUMP use different button numbers too.
				if (Input.GetKey ("joystick 1 button 7") || Input.GetAxisRaw ("AnalogX") < -0.5f) {
					setInput ("LEFT", true);
				} else {
					setInput ("LEFT", false);
				}

				if (Input.GetKey ("joystick 1 button 8") || Input.GetAxisRaw ("AnalogX") > 0.5f) {
					setInput ("RIGHT", true);
				} else {
					setInput ("RIGHT", false);
				}

				if (Input.GetKey ("joystick 1 button 5") || Input.GetAxisRaw ("AnalogY") < -0.5f) {
					setInput ("UP", true);
				} else {
					setInput ("UP", false);
				}

				if (Input.GetKey ("joystick 1 button 6") || Input.GetAxisRaw ("AnalogY") > 0.5f) {
					setInput ("DOWN", true);
				} else {
					setInput ("DOWN", false);
				}

				if (Input.GetKey ("joystick 1 button 14")) {
					setInput ("RESET", true);
				} else {
					setInput ("RESET", false);
				}

				if (Input.GetKey ("joystick 1 button 9")) {
					setInput ("CANCEL", true);
				} else {
					setInput ("CANCEL", false);
				}

				if (Input.GetKey ("joystick 1 button 0") || Input.GetKey ("joystick 1 button 1") || Input.GetKey ("joystick 1 button 16") || 
					Input.GetKey ("joystick 1 button 17") || Input.GetKey ("joystick 1 button 18") || Input.GetKey ("joystick 1 button 19")) {
					setInput ("JUMP", true);
					setInput ("SELECT", true);
				} else {
					setInput ("JUMP", false);
					setInput ("SELECT", false);
				}
			}

		} else {
			// An action is held if any of its three keys is down; each key array must be at least
			// as long as playerInputs.
			for(int i = 0; i < playerInputs.Length; i++){
				string thisInput = playerInputs[i];
				
				if(Input.GetKey(inputKey[i])  || Input.GetKey(altInputKey[i]) || Input.GetKey(altInputKey2[i])){
					setInput(thisInput,true);
				}else{
					setInput(thisInput,false);
				}
			}
		}
    }

	/// <summary>
	/// InputPress is true only on the frame an action goes from up to held: held over three frames
	/// it reads true, false, false, and a release clears both tables.
	/// </summary>
	void setInput(string input, bool value){
		if(value){
			if(InputDown[input]){
				InputPress[input] = false;
			}else{
				InputPress[input] = true;
			}
			
			InputDown[input] = true;
		}else{
			InputDown[input] = false;
			InputPress[input] = false;
		}
	}

	/// <summary>
	/// Opens a 1.5-second window measured in time since the level loaded.
	/// </summary>
	void resetJoystickTimeout () {
		joystickTimeout = Time.timeSinceLevelLoad + 1.5f;
	}

}
