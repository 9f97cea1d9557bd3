/*
 * Pushes the two shockwave halves apart by 0.5 units per fixed step, but only while the level is
 * active.
 */
using UnityEngine;

public class boss1ShockwaveController : MonoBehaviour {
	public GameObject shockwaveRight;
	public GameObject shockwaveLeft;
	LevelController levelController;

	void Start() {
		levelController = (LevelController)FindObjectOfType(typeof(LevelController));
	}
	void FixedUpdate () {
		if (levelController.gameActive) {
			shockwaveRight.transform.Translate(new Vector3(0.5f, 0, 0));
			shockwaveLeft.transform.Translate(new Vector3(-0.5f, 0, 0));
		}
	}
}
