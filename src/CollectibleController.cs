/*
 * Runs a spinning pickup and its collect effect. Start shows the collected state if the saved stat
 * for collectIndex is 1, removes the pickup in speedrun, convention or demo mode, and finds the
 * Visual child and its two glows. destroyObject disables the collider, enlarges the glows and
 * starts destroyAnim. destroyAnim bursts the particles, shrinks the glows away and removes the
 * object five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CollectibleController : MonoBehaviour {

	public int collectIndex;

	Vector3 rotationVelocity;
	GameObject visualGO;

	GameObject collectGlow;
	GameObject collectGlowRotate;

	private _GC _GC;

	// Use this for initialization
	void Start () {
        this._GC = _GC.instance;
		if(this._GC.playerStatsManager.getStatInt(this._GC.playerStatsManager._currentStats.Collectibles,collectIndex) == 1){
			transform.GetComponent<Animator>().SetBool("collected",true);
		}

		// Destroy takes effect at the end of the frame, so the rest of Start still runs for a
		// removed pickup.
		if(this._GC.speedrunModeEnabled || this._GC.conventionMode || this._GC.demoMode){
			Destroy(gameObject);
		}
		
		visualGO = transform.Find("Visual").gameObject;

		collectGlow = visualGO.transform.Find("collectGlow").gameObject;
		collectGlowRotate = visualGO.transform.Find("collectGlowRotate").gameObject;

		transform.position = new Vector3(transform.position.x,transform.position.y,-2.5f);

		rotationVelocity = new Vector3(Random.Range(0.01f,0.5f),Random.Range(0.01f,0.5f),Random.Range(0.01f,0.5f));
	}

	void FixedUpdate () {
		visualGO.transform.Rotate (rotationVelocity);

		// Once destroyAnim has destroyed the glow, this reference compares equal to null and the
		// rotation stops.
		if(collectGlowRotate){
			collectGlowRotate.transform.eulerAngles += new Vector3(0,0,-0.3f);
		}
	}

	public void destroyObject(){
		transform.GetComponent<BoxCollider2D>().enabled = false;

		collectGlow.transform.localScale = new Vector3(4f,4f,1f);
		collectGlowRotate.transform.localScale = new Vector3(4f,4f,1f);

		foreach(Transform child in GetComponentsInChildren<Transform>()){
			if(child.name == "QuadHolder"){
				Destroy(child.gameObject);
			}
		}
		StartCoroutine("destroyAnim");
	}

	IEnumerator destroyAnim(){
		ParticleSystem[] particleSystems = transform.GetComponentsInChildren<ParticleSystem>();

		// Needs at least two ParticleSystem children; the first two emit at 300 per second for six
		// fixed steps.
		for(int i = 0; i < 2; i++){
			var tempEmission = particleSystems[i].emission;
			tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(300);
		}
		for(int i = 0; i < 6; i++){
			yield return new WaitForFixedUpdate();
		}

		for(int i = 0; i < 2; i++){
			var tempEmission = particleSystems[i].emission;
			tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
		}

		// The glows shrink by 0.05 per fixed step, so starting from scale 4 they need about 76
		// steps to reach 0.2.
		while(collectGlow.transform.localScale.x > 0.2f){
			float newSize = collectGlow.transform.localScale.x - 0.05f;
			collectGlow.transform.localScale = new Vector3(newSize,newSize,1f);
			collectGlowRotate.transform.localScale = new Vector3(newSize,newSize,1f);
			yield return new WaitForFixedUpdate();
		}

		Destroy(collectGlow);
		Destroy(collectGlowRotate);

		yield return new WaitForSeconds(5);

		Destroy(gameObject);
	}
}
