using UnityEngine;

public class backgroundObjectRotate : MonoBehaviour {

    private float rotateSpeed;

	// Use this for initialization
	void Start () {
        rotateSpeed = Random.Range(0.03f, 0.2f);
        if (Random.Range(0f, 1f) > 0.5f) {
            rotateSpeed *= -1f;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The rate is in degrees per frame, not per second, between 0.03 and 0.2 in either
        // direction.
        transform.eulerAngles += new Vector3(0, 0, rotateSpeed);
    }
}
