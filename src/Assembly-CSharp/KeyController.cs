/*
 * Spins a key's sprite and glow in opposite directions each physics step, and on pickup plays a
 * removal effect. destroyObject turns off the collider, clears unused, enlarges the glow and
 * removes the sprite. destroyAnim then bursts particles for six fixed steps, shrinks the glow
 * away, and destroys the object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class KeyController : MonoBehaviour
{
	private GameObject keySprite;
	private GameObject keyGlow;
	public int keyInt;
	public bool unused;

	private void Start()
	{
		this.keySprite = transform.Find("KeySprite").gameObject;
		this.keyGlow = transform.Find("KeyGlow").gameObject;
		this.unused = true;
		this.keySprite.transform.eulerAngles += new Vector3(0f, 0f, UnityEngine.Random.Range(0, 180));
	}

	private void FixedUpdate()
	{
		// destroyObject destroys the sprite, so it is checked before rotating.
		if (this.keySprite)
		{
			this.keySprite.transform.eulerAngles += new Vector3(0f, 0f, 0.8f);
		}
		if (this.keyGlow)
		{
			this.keyGlow.transform.eulerAngles += new Vector3(0f, 0f, -0.3f);
		}
	}

	public void destroyObject()
	{
		transform.GetComponent<BoxCollider2D>().enabled = false;
		this.unused = false;
		this.keyGlow.transform.localScale = new Vector3(4f, 4f, 1f);
		Destroy(this.keySprite);
		StartCoroutine("destroyAnim");
	}

	private IEnumerator destroyAnim()
	{
		ParticleSystem keyParticles = transform.GetComponentInChildren<ParticleSystem>();
		ParticleSystem.EmissionModule tempEmission = keyParticles.emission;
		tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(300f);
		for (int i = 0; i < 6; i++)
		{
			yield return new WaitForFixedUpdate();
		}
		tempEmission = keyParticles.emission;
		tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(0f);
		// Shrinking 0.05 per step from the scale of 4 takes about 76 steps to reach 0.2.
		while (this.keyGlow.transform.localScale.x > 0.2f)
		{
			float newSize = this.keyGlow.transform.localScale.x - 0.05f;
			this.keyGlow.transform.localScale = new Vector3(newSize, newSize, 1f);
			yield return new WaitForFixedUpdate();
		}
		Destroy(this.keyGlow);
		Destroy(gameObject, 5f);
	}
}
