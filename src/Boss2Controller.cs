/*
 * Runs a four-sided boss fight as a chain of coroutines. Start caches singletons and hidden beams,
 * then the spawn coroutine starts an endless attack loop that lifts the boss, turns its colored
 * sides a quarter turn and fires three beams. bossHit maps a struck screen side back to a sprite
 * slot through bossRotation, then bossGetHit pauses the loop, clears projectiles and either
 * restarts the loop or starts the death sequence. FixedUpdate places the four shield sprites under
 * a shared home object on each physics step. It divides their offsets by spriteOffsetMultiplier,
 * which the coroutines raise to pull the sprites in and lower to push them out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss2Controller: MonoBehaviour {
	
	_GC _GC;
	_AC _AC;
	_ACH _ACH;

	Vector3 spawnPosition;

	bool bossAlive;

	public enum EnemyColor {
		red,
		blue,
		yellow,
		green,
		black
	}

	/// <summary>
	/// Slots are 0 top, 1 left, 2 bottom, 3 right, as filled by loadBossSprites, so the index order
	/// runs counterclockwise.
	/// </summary>
	GameObject[] enemySprites = new GameObject[4];
	GameObject spriteHomeGO;
	Vector3 lastPosition;

	public EnemyColor topColor;
	public EnemyColor rightColor;
	public EnemyColor bottomColor;
	public EnemyColor leftColor;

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
	/// Divides each sprite offset. It is 1 at rest, climbs to 11 during an attack so the sprites
	/// hug the center, and starts at 0.1 during hit recoil, which pushes the sprites out to ten
	/// times their rest offset.
	/// </summary>
	float spriteOffsetMultiplier;
	/// <summary>
	/// When false, the home object trails the body by the last step's movement. When true, it sits
	/// at the boss center.
	/// </summary>
	bool spriteTighten;

	int bossHealth;

	/// <summary>
	/// Degrees in [0, 360), always a multiple of 90, lowered by bossBotate's quarter turns and used
	/// as the SmoothDamp target.
	/// </summary>
	float bossRotation;
	float rotationSmoothing;

	public GameObject bossHitParticles;
	public GameObject bossStompParticles;
	public GameObject bossChargeParticles;
	public GameObject bossDefeatParticles;
	public GameObject goalShine;

	GameObject blackBeamDown;
	GameObject blackBeamLeft;
	GameObject blackBeamRight;

	DumbTurretController[] dumbTurretScripts;

	Vector3[] spriteOffset = new Vector3[4];

	/// <summary>
	/// Filled clockwise (top, right, bottom, left), unlike the counterclockwise enemySprites order.
	/// </summary>
	string[] sideColors = new string[4];

	void Start () {
		_GC = _GC.instance;
		_AC = _AC.instance;
		_ACH = _ACH.instance;

		bossAlive = false;
		spriteTighten = false;

		spawnPosition = new Vector3(0, 3.5f, 0);

		bossRotation = 0;
		rotationSmoothing = 0;

		spriteOffsetMultiplier = 1f;

		bossHealth = 4;

		spriteHomeGO = GameObject.Find("bossSpriteHome");

		lastPosition = transform.position;

		// Each beam is found before it is deactivated, because GameObject.Find only returns active
		// objects.
		blackBeamDown = GameObject.Find("blackBeamDown");
		blackBeamDown.SetActive(false);
		blackBeamLeft = GameObject.Find("blackBeamLeft");
		blackBeamLeft.SetActive(false);
		blackBeamRight = GameObject.Find("blackBeamRight");
		blackBeamRight.SetActive(false);

		StartCoroutine("bossSpawnAnimation");
	}
	
	void FixedUpdate () {

		if (bossAlive) {

			if (!spriteTighten) {
				// Offsets the home object by minus the last step's movement so the sprites lag
				// behind. For example, a rise of 0.05 puts the home at local y -0.05.
				spriteHomeGO.transform.localPosition = lastPosition - transform.position;
			} else {
				spriteHomeGO.transform.localPosition = Vector3.zero;
			}

			lastPosition = transform.position;

			// bossRotate snaps the angle to 359.99 when the target wraps from 0 to 270, so the
			// damping turns 90 degrees clockwise instead of 270 degrees the other way.
			spriteHomeGO.transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDamp (spriteHomeGO.transform.eulerAngles.z, bossRotation, ref rotationSmoothing, 0.15f));

			for (int i = 0; i < 4; i++) {
				if (enemySprites[i] != null) {
					// Each sprite has a 1% chance per step of a jitter of up to 0.4 on x and y.
					// The else branch resets it on the next step.
					if (UnityEngine.Random.Range(0f, 1f) < 0.01f) {
						enemySprites[i].transform.localPosition += new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(-0.4f, 0.4f), 0f);
					} else {
						enemySprites[i].transform.localPosition = new Vector3(spriteOffset[i].x / spriteOffsetMultiplier, spriteOffset[i].y / spriteOffsetMultiplier, -2f);
					}
				}
			}

		}

	}

	public void bossHit(string hitSide) {

		// Counts quarter turns, from 0 to 3. Each case below subtracts it from the side's slot.
		// For example, at rotation 270 (3 quarters) a hit on "right" gives 3 - 3 = 0, the top
		// sprite, which one clockwise turn moved to the right. Any other string leaves the raw
		// quarter count, changes no color, and still hides a sprite and costs health.
		int checkSide = (int)bossRotation / 90;
	
		switch (hitSide) {
			case "top":
				
				checkSide = -checkSide;

				generateBossHitParticles(topColor.ToString(), 270);

				topColor = EnemyColor.black;
				break;
			case "left":
				checkSide = 1 - checkSide;

				generateBossHitParticles(leftColor.ToString(), 180);

				leftColor = EnemyColor.black;
				break;
			case "bottom":
				checkSide = 2 - checkSide;

				generateBossHitParticles(bottomColor.ToString(), 90);

				bottomColor = EnemyColor.black;
				break;
			case "right":
				checkSide = 3 - checkSide;

				generateBossHitParticles(rightColor.ToString(), 0);

				rightColor = EnemyColor.black;
				break;
		}

		// The largest possible value is 3, so only negatives need wrapping. For example, "top" at
		// 3 quarters gives -3 + 4 = 1, the left slot.
		if (checkSide < 0) {
			checkSide += 4;
		}

		// Hitting an already-black side again hides the same renderer and still lowers health.
		enemySprites[checkSide].GetComponent<Renderer>().enabled = false;

		bossHealth--;

		_AC.stopAllSounds();
		_AC.playBossHit();

		if (bossHealth == 0) {
			StopCoroutine("bossAttackPattern");
		}

		StartCoroutine("bossGetHit");
	}

	/// <summary>
	/// Waits 3.5 seconds in total. It then parents the sprites to the home object so FixedUpdate's
	/// offsets are relative to it, and removes the Animator before the attack loop starts moving
	/// the transform.
	/// </summary>
	IEnumerator bossSpawnAnimation() {
		loadBossSprites();

		_AC.playSound(_AC.bossSpawn2);

		GetComponent<Animator>().SetTrigger("startSpawnAnim");

		yield return new WaitForSeconds(0.5f);

		_AC.playSound(_AC.levelStart);

		GameObject.Find("bossBlackSquare").GetComponentInChildren<SpriteRenderer>().enabled = true;

		yield return new WaitForSeconds(3);

		bossAlive = true;

		//Parent sprites to home

		for (int i = 0; i < 4; i++) {
			// Assumes all four shield sprites were found, since a null slot would throw here.
			enemySprites[i].transform.parent = spriteHomeGO.transform;
		}
	
		Destroy(GetComponent<Animator>());

		// Started by name because StopCoroutine(string) can only stop coroutines that were started
		// by name.
		StartCoroutine("bossAttackPattern");
	}

	IEnumerator bossAttackPattern() {
		while (true) {

			spriteTighten = false;

			yield return new WaitForSeconds(Random.Range(1.25f, 2f));

			spriteTighten = true;

			// The charge effect is parented to the boss so it rises with it, and it is destroyed
			// after 2.25 s.
			GameObject bossChargeAttackGO = Instantiate(bossChargeParticles);
			bossChargeAttackGO.transform.parent = gameObject.transform;
			bossChargeAttackGO.transform.localPosition = new Vector3(0, 0, 2);
			Destroy(bossChargeAttackGO, 2.25f);

			yield return new WaitForSeconds(0.15f);

			bossRotate();

			_AC.playSound(_AC.bossBeam);

			// Over 20 steps the multiplier goes from 1.5 to 11, and each rise of 0.5/multiplier
			// shrinks from about 0.33 to 0.045. The total lift comes to roughly 2.19 units.
			for (int i = 0; i < 20; i++) {
				spriteOffsetMultiplier += 0.5f;
				transform.position += new Vector3(0, 0.5f / spriteOffsetMultiplier, 0);
				yield return new WaitForFixedUpdate();
			}

			blackBeamDown.SetActive(true);

			// The beams come on in stages: first down, then left and right 0.25 s later, each with
			// stronger camera shake. All three switch off after 0.5 s.
			_GC.cameraShake = 0.25f;

			yield return new WaitForSeconds(0.25f);

			blackBeamLeft.SetActive(true);
			blackBeamRight.SetActive(true);

			_GC.cameraShake = 0.4f;
		
			yield return new WaitForSeconds(0.5f);

			blackBeamDown.SetActive(false);
			blackBeamLeft.SetActive(false);
			blackBeamRight.SetActive(false);

			// The multiplier falls by 1 per step from 11 back to 1. Each step closes a quarter of
			// the remaining height gap to spawn, so after 10 steps (3/4)^10, about 5.6%, of the
			// gap is left.
			for (int i = 0; i < 10; i++) {
				if (spriteOffsetMultiplier > 1) {
					spriteOffsetMultiplier--;
				}
				transform.position = new Vector3(transform.position.x, transform.position.y - (transform.position.y - spawnPosition.y) / 4, transform.position.z);
				yield return new WaitForFixedUpdate();
			}
		}
	}

	/// <summary>
	/// Disables the collider so no further hit lands during the recoil. It also stops the loop and
	/// destroys every Projectile-tagged object, each of which must carry a
	/// DumbProjectileController.
	/// </summary>
	IEnumerator bossGetHit() {

		if (bossHealth == 0) {
			_AC.playSound(_AC.bossDie);
		}
		
		spriteTighten = true;

		GetComponent<BoxCollider2D>().enabled = false;
		StopCoroutine("bossAttackPattern");
		blackBeamDown.SetActive(false);
		blackBeamLeft.SetActive(false);
		blackBeamRight.SetActive(false);

		GameObject[] activeProjectiles = GameObject.FindGameObjectsWithTag("Projectile");
		foreach (GameObject projectile in activeProjectiles) {
			projectile.GetComponent<DumbProjectileController>().killProjectile(projectile.transform.position);
		}

		// Pushes the sprites out to ten times their offset (0.15 becomes 1.5 units). Eighteen
		// steps of +0.05 then bring the multiplier back to about 1, while the black square blinks
		// on alternate steps.
		spriteOffsetMultiplier = 0.1f;

		for (int i = 0; i < 18; i++) {
			if (i % 2 == 0) {
				GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = false;
			} else {
				GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = true;
			}
			spriteOffsetMultiplier += 0.05f;
			yield return new WaitForFixedUpdate();
		}

		// On death, the boss eases 1/20 of the way to spawn on each of 60 steps. Otherwise the
		// attack loop restarts at once and runs alongside a faster easing of 1/5 per step for 15
		// steps, followed by a one-second wait.
		if (bossHealth == 0) {
			StartCoroutine("bossDeathAnimation");

			for (int i = 0; i < 60; i++) {
				transform.position = transform.position - (transform.position - spawnPosition) / 20;
				yield return new WaitForFixedUpdate();
			}
		} else {

			StartCoroutine("bossAttackPattern");

			for (int i = 0; i < 15; i++) {
				transform.position = transform.position - (transform.position - spawnPosition) / 5;
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForSeconds(1.0f);

		}
		// On the death path these values are reset while bossDeathAnimation is still running.
		spriteOffsetMultiplier = 1f;

		spriteTighten = false;
		GetComponent<BoxCollider2D>().enabled = true;
	}

	IEnumerator bossDeathAnimation() {
		// Setting this false halts FixedUpdate's sprite positioning for the rest of the scene.
		bossAlive = false;
		
		_ACH.UnlockAchievement(_ACH.AchievementKey.PUMMELED);

		_AC.modifyIntensity(-100);
		_AC.playMusic(_AC.bossMusicCalm, 5, true);

		GameObject bossDefeatParticlesGO = Instantiate(bossDefeatParticles);
		bossDefeatParticlesGO.transform.parent = transform;
		bossDefeatParticlesGO.transform.localPosition = new Vector3(0, 0, -4);

		ParticleSystem explosionParticles = bossDefeatParticlesGO.GetComponent<ParticleSystem>();
		ParticleSystem.EmissionModule explosionParticleEmissionRate = explosionParticles.emission;
		explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(5);

		ParticleSystem explosionAftereffectParticles = bossDefeatParticlesGO.transform.Find("SubEmitterDeath").GetComponent<ParticleSystem>();

		// Moved to the boss's parent so the later sweep over the boss's children does not destroy
		// it.
		blackBeamDown.transform.parent = transform.parent;
		blackBeamDown.SetActive(false);
		blackBeamLeft.SetActive(false);
		blackBeamRight.SetActive(false);

		dumbTurretScripts = FindObjectsOfType<DumbTurretController>();
		foreach (DumbTurretController dtc in dumbTurretScripts) {
			// Each turret is set to shoot blanks and has its shoot timer pushed back by 500.
			dtc.shootingBlank = true;
			dtc.increaseShootTimer(500);
		}

		// Runs 160 steps. The emission rate uses integer division (i=61 gives 35) until step 120,
		// then drops to 0. At step 60 the fade starts, and after it the boss sinks 0.0005*(i-60)
		// per step, about 2.475 units in total.
		for (int i = 0; i < 160; i++) {
			if (i == 60) {
				_GC.StartCoroutine("bossDeathFade");
				var main = explosionAftereffectParticles.main;
				main.startLifetime = 7.5f;
			}
			if (i > 120) {
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(0);
			} else {
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(i / 2 + 5);
			}
			if (i > 60) {
				transform.Translate(new Vector3(0, -0.0005f * (i - 60), 0));
			}
			yield return new WaitForFixedUpdate();
		}

		// Detached before the child sweep so the explosion survives for another 10 s.
		bossDefeatParticlesGO.transform.parent = transform.parent;
		Destroy(bossDefeatParticlesGO, 10f);

		//Destroy all sprites
		foreach (Transform child in transform) {
			if (child != transform) {
				Destroy(child.gameObject);
			}
		}

		// Centers the boss on x. The goal is placed there, then moves down 0.025 per step and is
		// snapped to exactly -6.5.
		transform.position = new Vector3(0, transform.position.y, 0);

		GameObject playerGoalGO = GameObject.Find("PlayerGoal");
		playerGoalGO.transform.position = transform.position;

		GameObject goalShineGO = Instantiate(goalShine);
		goalShineGO.transform.parent = playerGoalGO.transform;
		goalShineGO.transform.localPosition = Vector3.zero;

		while (playerGoalGO.transform.position.y > -6.5f) {
			playerGoalGO.transform.Translate(new Vector3(0, -0.025f, 0));
			yield return new WaitForFixedUpdate();
		}

		playerGoalGO.transform.position = new Vector3(0, -6.5f, 0);
	}

	/// <summary>
	/// c is a color name and r is the burst's x rotation: top 270, left 180, bottom 90, right 0.
	/// Unknown names fall back to red.
	/// </summary>
	void generateBossHitParticles(string c, int r) {
		GameObject bossHitParticlesGO = Instantiate(bossHitParticles);
		bossHitParticlesGO.transform.position = transform.position;
		bossHitParticlesGO.transform.eulerAngles = new Vector3(r, 90, 0);

		Renderer rend = bossHitParticlesGO.GetComponent<Renderer>();

		switch (c) {
			case "red":
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_redParticle;
				} else {
					rend.material = _GC.redParticle;
				}
				break;
			case "blue":
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_blueParticle;
				} else {
					rend.material = _GC.blueParticle;
				}
				break;
			case "green":
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_greenParticle;
				} else {
					rend.material = _GC.greenParticle;
				}
				break;
			case "yellow":
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_yellowParticle;
				} else {
					rend.material = _GC.yellowParticle;
				}
				break;
			case "black":
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_blackParticle;
				} else {
					rend.material = _GC.blackParticle;
				}
				break;
			default:
				if (_GC.colorBlindMode) {
					rend.material = _GC.CB_redParticle;
				} else {
					rend.material = _GC.redParticle;
				}
				break;
		}

		Destroy(bossHitParticlesGO, 4f);
	}

	/// <summary>
	/// Applies each side's color sprite, using the colorblind variant when that mode is set and _GC
	/// is not null. Black and any other color leave the scene sprite unchanged, because whiteSprite
	/// is never assigned.
	/// </summary>
	void loadBossSprites() {
		enemySprites[0] = GameObject.Find("shieldTriangle_Top");
		enemySprites[1] = GameObject.Find("shieldTriangle_Left");
		enemySprites[2] = GameObject.Find("shieldTriangle_Bottom");
		enemySprites[3] = GameObject.Find("shieldTriangle_Right");

		for (int i = 0; i < 4; i++) {

			string colorString;

			switch (i) {
				case 0:
					colorString = topColor.ToString();
					spriteOffset[0] = new Vector3(0, 0.15f, -2f);
					sideColors[0] = colorString;
					break;
				case 1:
					colorString = leftColor.ToString();
					spriteOffset[1] = new Vector3(-0.15f, 0, -2f);
					sideColors[3] = colorString;
					break;
				case 2:
					colorString = bottomColor.ToString();
					spriteOffset[2] = new Vector3(0, -0.15f, -2f);
					sideColors[2] = colorString;
					break;
				case 3:
					colorString = rightColor.ToString();
					spriteOffset[3] = new Vector3(0.15f, 0, -2f);
					sideColors[1] = colorString;
					break;
				default:
					colorString = "black";
					break;
			}

			GameObject foundSprite;

			switch (colorString) {
				case "red":
					
					if (_GC && _GC.colorBlindMode) {
						foundSprite = CBredSprite;
					} else {
						foundSprite = redSprite;
					}

					break;
				case "green":
					
					if (_GC && _GC.colorBlindMode) {
						foundSprite = CBgreenSprite;
					} else {
						foundSprite = greenSprite;
					}

					break;
				case "blue":
					
					if (_GC && _GC.colorBlindMode) {
						foundSprite = CBblueSprite;
					} else {
						foundSprite = blueSprite;
					}
					
					break;
				case "yellow":
					
					if (_GC && _GC.colorBlindMode) {
						foundSprite = CByellowSprite;
					} else {
						foundSprite = yellowSprite;
					}
					
					break;
				default:
					foundSprite = whiteSprite;
					break;
			}

			if (foundSprite != whiteSprite) {
				enemySprites[i].GetComponent<SpriteRenderer>().sprite = foundSprite.GetComponent<SpriteRenderer>().sprite;
			}
		}
	}

	/// <summary>
	/// Turns the boss a quarter clockwise, so each color moves one side around. For example, top
	/// red and left blue become top blue and right red.
	/// </summary>
	void bossRotate() {
		bossRotation -= 90;

		if (bossRotation < 0) {
			bossRotation += 360;
			spriteHomeGO.transform.eulerAngles = new Vector3(0, 0, 359.99f);
		}

		EnemyColor tempColor = topColor;

		topColor = leftColor;
		leftColor = bottomColor;
		bottomColor = rightColor;
		rightColor = tempColor;

	}
		


}
