/*
 * Animates a decorative copy of the pickup that spins from a random starting tilt. On
 * destroyObject it plays the same burst-and-shrink effect as the pickup and then removes itself.
 * Unlike the pickup, it reads no saved state and has no collider to disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CollectibleIconStatic : MonoBehaviour {


	Vector3 rotationVelocity;
	GameObject visualGO;

	GameObject collectGlow;
	GameObject collectGlowRotate;


	// Use this for initialization
	void Start () {

		
		visualGO = transform.Find("Visual").gameObject;

		collectGlow = visualGO.transform.Find("collectGlow").gameObject;
		collectGlowRotate = visualGO.transform.Find("collectGlowRotate").gameObject;

		// Each axis starts tilted by up to 45 degrees and spins at 0.01 to 0.25 degrees per fixed
		// step, half the pickup's top rate.
		visualGO.transform.Rotate(new Vector3(Random.Range(0f,45f),Random.Range(0f,45f),Random.Range(0f,45f)));

		rotationVelocity = new Vector3(Random.Range(0.01f,0.25f),Random.Range(0.01f,0.25f),Random.Range(0.01f,0.25f));
	}

	void FixedUpdate () {
		visualGO.transform.Rotate (rotationVelocity);

		if(collectGlowRotate){
			collectGlowRotate.transform.eulerAngles += new Vector3(0,0,-0.3f);
		}
	}

	public void destroyObject(){

		collectGlow.transform.localScale = new Vector3(4f,4f,1f);
		collectGlowRotate.transform.localScale = new Vector3(4f,4f,1f);

		// GameObject.Find searches the whole scene for the first active object with each name, not
		// only this icon's children.
		Destroy(GameObject.Find("Quad"));
		Destroy(GameObject.Find("Quad (1)"));
		Destroy(GameObject.Find("Quad (2)"));
		Destroy(GameObject.Find("Quad (3)"));
		Destroy(GameObject.Find("Quad (4)"));
		Destroy(GameObject.Find("Quad (5)"));
		StartCoroutine("destroyAnim");
	}

	IEnumerator destroyAnim(){
		ParticleSystem[] particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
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

		// Same timing as the pickup: six fixed steps of emission at 300 per second, then about 76
		// steps of shrinking from scale 4 to 0.2, then a five-second wait.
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
