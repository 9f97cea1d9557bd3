/*
 * Moves a platform down 32 units once it rises above 17.
 */
using UnityEngine;

public class boss2Platforms: MonoBehaviour {
	
	public boss2Platforms () {
	
	}
	
	void FixedUpdate () {
	
		if (transform.position.y > 17.0f) {
			transform.Translate(new Vector3(0, -32, 0));
		}
	}
}
