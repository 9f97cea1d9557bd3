using UnityEngine;

/// <summary>
/// Sways a turret sideways about its starting x.
/// </summary>
public class boss4TurretOscellate : MonoBehaviour {
   
   	private float startingX;

    // Use this for initialization
    void Start () {
        startingX = transform.position.x;
    }
    	
    // FixedUpdate is called every fixed timestep
    void FixedUpdate () {
		// Swings ±1 unit with a period of about 1.57 s, in phase with every turret.
		transform.position = new Vector3(startingX + Mathf.Sin(Time.time * 4f), transform.position.y, transform.position.z);
    }
}
