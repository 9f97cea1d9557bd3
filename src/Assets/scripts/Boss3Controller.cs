/*
 * Runs a boss guarded by four coloured shield triangles. Start launches a spawn coroutine that
 * loads each side's sprite and plays the intro, then loops an attack pattern: chasing along x, a
 * rising charge, turret volleys and a return toward the spawn height. The coroutines set the
 * shared flags followPlayer, spriteTighten and bossAlive and the value spriteOffsetMultiplier, and
 * FixedUpdate reads them to move the boss and to spread or pull in the triangles. bossHit hides
 * the struck triangle, blackens that side's colour and starts bossGetHit, which after four hits
 * hands over to bossDeathAnimation to sink the boss and bring the goal in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3Controller : MonoBehaviour {
	public enum EnemyColor {
		red,
		blue,
		yellow,
		green,
		black
	};
	public EnemyColor topColor;
	public EnemyColor rightColor;
	public EnemyColor bottomColor;
	public EnemyColor leftColor;

	/// <summary>
	/// Indexed 0 top, 1 left, 2 bottom, 3 right; bossHit and loadBossSprites both rely on this
	/// order.
	/// </summary>
	private GameObject[] enemySprites = new GameObject[4];
	private Vector3[] spriteOffset = new Vector3[4];
	private string[] sideColors = new string[4];

	public GameObject redSprite;
	public GameObject CBredSprite;
	public GameObject blueSprite;
	public GameObject CBblueSprite;
	public GameObject yellowSprite;
	public GameObject CByellowSprite;
	public GameObject greenSprite;
	public GameObject CBgreenSprite;
	public GameObject whiteSprite;

	/// <summary>
	/// Divisor for the triangle offsets: 0.15 / 11 ≈ 0.014 pulls them in at a charge's peak, and
	/// 0.15 / 0.1 = 1.5 pushes them out when hit.
	/// </summary>
	private float spriteOffsetMultiplier;
	private bool spriteTighten;
	private GameObject playerObject;
	private bool followPlayer;
	private Vector3 spawnPosition;
	private int bossHealth;

	private bool bossAlive;
	private GameObject spriteHomeGO;
	private Vector3 lastPosition;

	public GameObject bossHitParticles;
	public GameObject bossChargeParticles;
	public GameObject bossDefeatParticles;
	public GameObject goalShine;

	public GameObject turretLeft, turretRight, turretTop;

	private _GC _GC;
	private _AC _AC;
	private _ACH _ACH;

	// Use this for initialization
	void Start () {
		_GC = _GC.instance;
		_AC = _AC.instance;
		_ACH = _ACH.instance;

		playerObject = GameObject.FindGameObjectWithTag ("Player");
		bossAlive = false;
		followPlayer = false;
		spriteTighten = false;
		// Height the attack and recovery loops ease back to; the death loop eases all three axes
		// toward it.
		spawnPosition = new Vector3 (0, 4.5f, 0);
		spriteOffsetMultiplier = 1f;
		bossHealth = 4;
		spriteHomeGO = GameObject.Find ("bossSpriteHome");
		lastPosition = transform.position;

		StartCoroutine ("bossSpawnAnimation");
	}

	void FixedUpdate () {
		// False during the spawn intro and once death begins, which freezes all movement below.
		if (bossAlive) {
			// slowly chase the player, only in the x axis
			if (followPlayer) {
				// Moves x by a twenty-fifth of the gap to the player per step, capped at 4 and
				// kept within -12..12; with the boss at 0 and the player at 10, -10 / 25 = -0.4,
				// so x becomes 0.4.
				transform.position = 
					new Vector3 (Mathf.Clamp (transform.position.x - Mathf.Clamp ((transform.position.x - playerObject.transform.position.x) / 25, -4f, 4f), -12, 12), 
						transform.position.y, 
						transform.position.z);
			} 

			// if boss is in flight path mode, center the sprite home at origin, otherwise, move the sprite home to the inverse difference
			// of the current position and the last position.
			if (!spriteTighten) {
				// Shifts the sprite home opposite to this step's movement so the triangles trail
				// behind; a +0.4 step in x puts it at -0.4.
				spriteHomeGO.transform.localPosition = lastPosition - transform.position;
			}
			else {
				spriteHomeGO.transform.localPosition = new Vector3 (0, 0, 0);
			}
			lastPosition = transform.position;

			// move the sprites around slightly, sometimes jitterr if they're resetting their inbound animations
			for (int i = 0; i < 4; i++) {
				if (enemySprites [i] != null) {
					// About one step in a hundred nudges a triangle up to 0.4 each way; the next
					// step snaps it back.
					if (Random.Range (0f, 1f) < .01f) {
						enemySprites [i].transform.localPosition += new Vector3 (Random.Range (-.4f, .4f), Random.Range (-.4f, .4f), 0);
					}
					else {
						enemySprites [i].transform.localPosition = new Vector3 (spriteOffset [i].x / spriteOffsetMultiplier, spriteOffset [i].y / spriteOffsetMultiplier, -2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Unknown side strings skip the hide and the particles but still cost health and start
	/// bossGetHit.
	/// </summary>
	public void bossHit (string hitSide) {
		switch (hitSide) {
		case "top":
			enemySprites [0].GetComponent<Renderer> ().enabled = false;
			generateBossHitParticles (topColor.ToString(), 270);
			topColor = EnemyColor.black;
			break;
		case "left":
			enemySprites [1].GetComponent<Renderer> ().enabled = false;
			generateBossHitParticles (leftColor.ToString(), 180);
			leftColor = EnemyColor.black;
			break;
		case "bottom":
			enemySprites [2].GetComponent<Renderer> ().enabled = false;
			generateBossHitParticles (bottomColor.ToString(), 90);
			bottomColor = EnemyColor.black;
			break;
		case "right":
			enemySprites [3].GetComponent<Renderer> ().enabled = false;
			generateBossHitParticles (rightColor.ToString(), 0);
			rightColor = EnemyColor.black;
			break;
		}
		bossHealth--;
		_AC.playBossHit ();
		if (bossHealth == 0) {
			// kill all other, non intro coroutines - boss is dying
			StopCoroutine ("bossAttackPattern");
		}
		// Runs even on the killing hit; bossGetHit picks death or recovery from bossHealth.
		StartCoroutine ("bossGetHit");
	}

	IEnumerator bossSpawnAnimation () {
		loadBossSprites ();
		_AC.playSound(_AC.bossSpawn3);
		GetComponent<Animator> ().SetTrigger ("startSpawnAnim");
		yield return new WaitForSeconds (0.5f);
		_AC.playSound (_AC.levelStart);
		GameObject.Find ("bossBlackSquare").GetComponentInChildren<SpriteRenderer> ().enabled = true;
		yield return new WaitForSeconds (3f);
		bossAlive = true;
		// Reparenting makes FixedUpdate's localPosition writes relative to the trailing sprite
		// home.
		for (int i = 0; i < 4; i++) {
			enemySprites [i].transform.parent = spriteHomeGO.transform;
		}
		Destroy (GetComponent<Animator> ());	// gotta do this after the level start animation, otherwise it will nuke the letter parents
		// Started by name so that StopCoroutine(string) in bossHit and bossGetHit can end it.
		StartCoroutine ("bossAttackPattern");
	}

	/// <summary>
	/// Loops until stopped: 2 to 2.5 s of chasing, a tightening rise, three staggered turret shots,
	/// a 1 s pause, then a descent.
	/// </summary>
	IEnumerator bossAttackPattern () {
		while (true) {
			followPlayer = true;
			spriteTighten = false;
			yield return new WaitForSeconds (Random.Range (2f, 2.5f));
			followPlayer = false;
			spriteTighten = true;
			GameObject bossChargeAttackGO = Instantiate (bossChargeParticles);
			bossChargeAttackGO.transform.parent = transform;
			bossChargeAttackGO.transform.localPosition = new Vector3 (0, 0, 2);
			Destroy (bossChargeAttackGO, 2.25f);
			yield return new WaitForSeconds (0.15f);
			// The multiplier climbs from 1.5 to 11 over 20 steps, so each rise shrinks: 0.4 / 1.5
			// ≈ 0.27 first, 0.4 / 11 ≈ 0.036 last.
			for (int i = 0; i < 20; i++) {
				spriteOffsetMultiplier += 0.5f;
				transform.position += new Vector3 (0, 0.4f / spriteOffsetMultiplier, 0);
				yield return new WaitForFixedUpdate ();
			}
			turretLeft.GetComponent<TurretController> ().forceFire ();
			yield return new WaitForSeconds (0.15f);
			turretRight.GetComponent<TurretController> ().forceFire ();
			yield return new WaitForSeconds (0.15f);
			turretTop.GetComponent<TurretController> ().forceFire ();
			yield return new WaitForSeconds (1f);
			// Ten steps of -1 return the multiplier from 11 to 1 while y closes a quarter of its
			// gap to spawn each step, leaving (3/4)^10 ≈ 6%.
			for (int i = 0; i < 10; i++) {
				spriteOffsetMultiplier -= 1f;
				transform.position = new Vector3 (transform.position.x, transform.position.y - (transform.position.y - spawnPosition.y) / 4, transform.position.z);
				yield return new WaitForFixedUpdate ();
			}
		}
	}

	IEnumerator bossGetHit () {
		if (bossHealth == 0) {
			_AC.playSound (_AC.bossDie);
		}
		followPlayer = false;
		spriteTighten = true;
		// Stays off through the flash so no further hit lands mid-reaction; only the recovery
		// branch turns it back on.
		GetComponent <BoxCollider2D>().enabled = false;
		// kill any projectiles on the field
		ProjectileController[] projectiles = FindObjectsOfType(typeof(ProjectileController)) as ProjectileController[];
		foreach (ProjectileController projectile in projectiles) {
			projectile.killProjectile (projectile.transform.position);
		}
		StopCoroutine ("bossAttackPattern");	// end the attack pattern no matter what
		// Starts the triangles ten times wide and adds 0.05 per step: 0.1 + 18 × 0.05 = 1.0, the
		// resting spread.
		spriteOffsetMultiplier = 0.1f;
		for (int i = 0; i < 18; i++) {
			// Even steps hide the square and odd steps show it, giving nine blinks that end
			// visible.
			if (i % 2 == 0) {
				GameObject.Find ("bossBlackSquare").GetComponent<Renderer> ().enabled = false;
			} else {
				GameObject.Find ("bossBlackSquare").GetComponent<Renderer> ().enabled = true;
			}
			spriteOffsetMultiplier += 0.05f;
			yield return new WaitForFixedUpdate ();
		}
		if (bossHealth == 0) {
			// bossDeathAnimation
			StartCoroutine ("bossDeathAnimation");
			// Eases all axes a twentieth of the way to spawn per step while the death coroutine
			// runs, leaving (19/20)^60 ≈ 5% of the gap.
			for (int i = 0; i < 60; i++) {
				transform.position -= (transform.position - spawnPosition)/20f;
				yield return new WaitForFixedUpdate ();
			}	
		} else {
			// bossRecoverAnimation - turns boss back to it's spawn position and reactivates collision
			StartCoroutine ("bossAttackPattern");
			for (int i = 0; i < 15; i++) {
				transform.position = new Vector3 (transform.position.x, transform.position.y - (transform.position.y - spawnPosition.y) / 5, transform.position.z);
				yield return new WaitForFixedUpdate ();
				// Set on each iteration, so the collider is live again after the first fixed step.
				GetComponent <BoxCollider2D>().enabled = true;
			}
		}
		spriteOffsetMultiplier = 1f;
		spriteTighten = false;
	}

	IEnumerator bossDeathAnimation () {
		bossAlive = false;
		_ACH.UnlockAchievement (_ACH.AchievementKey.SNIPED);
		_AC.modifyIntensity (-100);
		_AC.playMusic (_AC.bossMusicCalm, 5f, true);
		GameObject bossDefeatParticlesGO = Instantiate (bossDefeatParticles);
		bossDefeatParticlesGO.transform.parent = transform;
		bossDefeatParticlesGO.transform.localPosition = new Vector3 (0, 0, -4);
		ParticleSystem explosionParticles = bossDefeatParticlesGO.GetComponent <ParticleSystem> ();
		ParticleSystem.EmissionModule explosionParticleEmissionRate = explosionParticles.emission;
		explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve (5);
		ParticleSystem explosionAftereffectParticles = bossDefeatParticlesGO.transform.Find ("SubEmitterDeath").GetComponent <ParticleSystem> ();
		for (int i = 0; i < 160; i++) {
			if (i == 60) {
				// animation midpoint, fade to black and ramp down our aftereffect particles
				_GC.StartCoroutine ("bossDeathFade");
				ParticleSystem.MainModule explosionAftereffectParticlesMM = explosionAftereffectParticles.main;
				explosionAftereffectParticlesMM.startLifetime = 7.5f;
			}
			if (i > 120) {
				// stop
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(0);
			} else {
				// Integer division keeps the rates whole: 5 at step 0, 35 at 60, 65 at 120, then 0
				// from 121.
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve((i / 2) + 5);
			}
			if (i > 60) {
				// Steps 61..159 sink the boss by 0.0005 × (1 + ... + 99) = 0.0005 × 4950 ≈ 2.48
				// units.
				transform.Translate(new Vector3(0, -0.0005f * (i - 60), 0));
			}
			yield return new WaitForFixedUpdate ();
		}
		// Detached, like the turrets below, so the child-destroy loop spares it.
		bossDefeatParticlesGO.transform.parent = transform.parent;
		Destroy (bossDefeatParticlesGO, 10);
		turretLeft.transform.position = new Vector3 (0, 40f, 0);
		turretLeft.transform.parent = transform.parent;
		turretRight.transform.position = new Vector3 (0, 40f, 0);
		turretRight.transform.parent = transform.parent;
		turretTop.transform.position = new Vector3 (0, 40f, 0);
		turretTop.transform.parent = transform.parent;
		foreach (Transform t in transform) {
			if (t != transform) {
				Destroy (t.gameObject);
			}
		}
		transform.position = new Vector3 (0, transform.position.y, 0);
		GameObject playerGoalGO = GameObject.Find ("PlayerGoal");
		// The goal appears at the centred boss and slides down 0.025 per step until y ≤ 3.5.
		playerGoalGO.transform.position = transform.position;
		GameObject goalShineGO = Instantiate (goalShine);
		goalShineGO.transform.parent = playerGoalGO.transform;
		goalShineGO.transform.localPosition = Vector3.zero;
		while (playerGoalGO.transform.position.y > 3.5f) {
			playerGoalGO.transform.Translate(new Vector3(0, -0.025f, 0));
			yield return new WaitForFixedUpdate ();
		}
		playerGoalGO.transform.position = new Vector3 (0, 3.5f, 0);		// fix to make sure we're on the nose dot
	}

	/// <summary>
	/// Spawns a hit burst at the boss, rotated r degrees about x, with the colour-blind or normal
	/// material for colour c; unknown names fall back to red, and the burst is removed after 4 s.
	/// </summary>
	private void generateBossHitParticles (string c, int r) {
		GameObject bossHitParticlesGO = Instantiate (bossHitParticles);
		bossHitParticlesGO.transform.position = transform.position;
		bossHitParticlesGO.transform.eulerAngles = new Vector3 (r, 90, 0);
		Renderer bossHitParticlesGOR = bossHitParticlesGO.GetComponent<Renderer> ();
		switch (c) {
		case "red":
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_redParticle : _GC.redParticle;
			break;
		case "blue":
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_blueParticle : _GC.blueParticle;
			break;
		case "green":
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_greenParticle : _GC.greenParticle;
			break;
		case "yellow":
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_yellowParticle : _GC.yellowParticle;
			break;
		case "black":
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_blackParticle : _GC.blackParticle;
			break;
		default:
			bossHitParticlesGOR.material = _GC.colorBlindMode ? _GC.CB_redParticle : _GC.redParticle;
			break;
		}
		Destroy (bossHitParticlesGO, 4f);
	}

	//load proper boss sprites
	private void loadBossSprites () {
		enemySprites [0] = GameObject.Find ("shieldTriangle_Top");	// top
		enemySprites [1] = GameObject.Find ("shieldTriangle_Left");	// left
		enemySprites [2] = GameObject.Find ("shieldTriangle_Bottom");	// bottom
		enemySprites [3] = GameObject.Find ("shieldTriangle_Right");	// right
		for (int i = 0; i < 4; i++) {
			string spriteColor;
			switch (i) {
			case 0:
					spriteColor = topColor.ToString ();	// top
					spriteOffset [0] = new Vector3 (0, 0.15f, -2);
					sideColors [0] = spriteColor;
				break;
			case 1:
					spriteColor = leftColor.ToString ();	// left
					spriteOffset [1] = new Vector3 (-0.15f, 0, -2);
					sideColors [3] = spriteColor;
				break;
			case 2:
					spriteColor = bottomColor.ToString ();; // bottom
					spriteOffset [2] = new Vector3 (0, -0.15f, -2);
					sideColors [2] = spriteColor;
				break;
			case 3:
					spriteColor = rightColor.ToString ();	// right
					spriteOffset [3] = new Vector3 (0.15f, 0, -2);
					sideColors [1] = spriteColor;
				break;
			default:
					spriteColor = "black";
				break;
			}
            GameObject spriteToLoad;
			switch (spriteColor) {
			case "red":
					spriteToLoad = _GC && _GC.colorBlindMode ? CBredSprite : redSprite;
				break;
			case "green":
					spriteToLoad = _GC && _GC.colorBlindMode ? CBgreenSprite : greenSprite;
				break;
			case "blue":
					spriteToLoad = _GC && _GC.colorBlindMode ? CBblueSprite : blueSprite;
				break;
			case "yellow":
                spriteToLoad = _GC && _GC.colorBlindMode ? CByellowSprite : yellowSprite;
				break;
			// Black picks whiteSprite, which the check below skips, so black sides keep their
			// scene sprite.
			default:
    				spriteToLoad = whiteSprite;
				break;
			}
            if (spriteToLoad != whiteSprite) { 
			    enemySprites [i].GetComponent<SpriteRenderer> ().sprite = spriteToLoad.GetComponent<SpriteRenderer> ().sprite;
            }
		}
	}
}
