/*
 * Follows a target smoothly and adds screen shake. GCFixedUpdate eases a stored position toward
 * the target, applies the axis locks and sets depth -20. FixedUpdate then places the camera at
 * that stored position, jittered by the shared _GC.cameraShake, which it lowers by 0.02 each step.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    [HideInInspector]
	public Transform target;
	public float lerpSpeed;
	Vector3 cameraPosition;
	bool cameraLockX;
	bool cameraLockY;

	private _GC _GC;

	// Use this for initialization
	void Start () {
        this._GC = _GC.instance;
        cameraPosition = transform.position;
	}

    void FixedUpdate () {
        if (this._GC.cameraShake > 0) {
            transform.position = cameraPosition + new Vector3(Random.Range(-this._GC.cameraShake, this._GC.cameraShake), Random.Range(-this._GC.cameraShake, this._GC.cameraShake), 0);
            this._GC.cameraShake -= 0.02f;
        } else {
            transform.position = cameraPosition;
        }
	}

	public void GCFixedUpdate(){

		if(target){
			// Vector2.Lerp drops z, so depth is set afresh to -20 on each call. With lerpSpeed 5
			// and a 0.02 step, the camera closes 10% of the gap.
			cameraPosition = Vector2.Lerp (cameraPosition,target.position,lerpSpeed*Time.deltaTime);

			if(cameraLockX){
				cameraPosition = new Vector2(0,cameraPosition.y);
			}

			if(cameraLockY){
				cameraPosition = new Vector2(cameraPosition.x,0);
			}

			cameraPosition = cameraPosition + Vector3.back*20f;
		}
	}

	public void snapToPosition(Vector3 v){
		cameraPosition = v + Vector3.back*20f;
	}

	public void updateCameraLocks(bool lockX,bool lockY){
		cameraLockX = lockX;
		cameraLockY = lockY;
	}

    public void setOrigin()
    {
    }
}
