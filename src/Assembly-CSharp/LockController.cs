/*
 * Start snaps the lock to a half-unit grid and hides its white overlay. unlock runs destroyLock,
 * which disables the collider, waits a random delay, may play a sound, then squashes the block
 * while fading in the overlay before destroying it.
 */
using UnityEngine;
using System.Collections;

public class LockController : MonoBehaviour
{
	public int lockInt;
	private SpriteRenderer whiteSquareSprite;
	private _AC _AC;

	public void Start()
	{
		this._AC = _AC.instance;
		this.whiteSquareSprite = transform.Find("whiteSquare").GetComponent<SpriteRenderer>();
		this.whiteSquareSprite.color = new Color(1f, 1f, 1f, 0f);
		Vector3 position = transform.position;
		// Doubling, rounding and halving snaps to halves: x = 1.3 gives Round(2.6) / 2 = 1.5.
		transform.position = new Vector3(Mathf.Round(position.x * 2f) / 2f, Mathf.Round(position.y * 2f) / 2f, Mathf.Round(position.z * 2f) / 2f);
	}

	public void unlock()
	{
		StartCoroutine("destroyLock");
	}

	private IEnumerator destroyLock()
	{
		transform.GetComponent<BoxCollider2D>().enabled = false;
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.35f));
		// The sound plays only while the shared count is below 15, and each play adds 3.
		if (this._AC.unlockAudioCount < 15)
		{
			this._AC.unlockAudioCount += 3;
			this._AC.playSound(this._AC.keyUnlock);
		}
		while (transform.localScale.x > 0f)
		{
			transform.localScale += new Vector3(-0.1f, 0.2f, 0f);
			this.whiteSquareSprite.color += new Color(0f, 0f, 0f, 0.15f);
			yield return new WaitForFixedUpdate();
		}
		transform.GetComponent<SpriteRenderer>().enabled = false;
		transform.GetComponent<HazardBlock>().isMoving = false;
		Destroy(gameObject);
	}
}
