/*
 * Runs a four-sided boss fight. Start finds the scene objects and launches a spawn sequence, which
 * ends by looping bossAttackPattern: follow the player sideways, charge, stomp to the floor with a
 * shockwave, then rise back. While bossAlive is set, FixedUpdate offsets the sprite home against
 * the boss's movement and jitters the pieces. bossHit blanks one side, lowers health and runs
 * bossGetHit, which stops the attack loop, flickers, and then either resumes attacking or, at zero
 * health, starts bossDeathAnimation. Coroutines are started and stopped by string name, so those
 * strings must match the method names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss1Controller : MonoBehaviour {
	_GC _GC;
	_AC _AC;
	_ACH _ACH;

	public enum EnemyColor {red, blue, yellow, green, black}
	/// <summary>
	/// Piece order is 0 top, 1 left, 2 bottom, 3 right, shared by loadBossSprites, bossHit and
	/// FixedUpdate.
	/// </summary>
	private GameObject[] enemySprites = new GameObject[4];
	/// <summary>
	/// Resting offsets of each piece; FixedUpdate divides them by spriteOffsetMultiplier, so a
	/// larger multiplier pulls the pieces toward the centre.
	/// </summary>
	private Vector3[] spriteOffset = new Vector3[4];
	/// <summary>
	/// Filled in a different order from enemySprites: 0 top, 1 right, 2 bottom, 3 left.
	/// </summary>
	private string[] sideColors = new string[4];

	GameObject playerObject;
	bool followPlayer;
	Vector3 spawnPosition;
	bool bossAlive;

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
	/// Divisor for spriteOffset: 1 keeps 0.15, 11 gives about 0.014, and 0.1 spreads the pieces out
	/// to 1.5.
	/// </summary>
	float spriteOffsetMultiplier;
	/// <summary>
	/// When true, the sprite home is pinned at local zero instead of trailing the boss's movement.
	/// </summary>
	bool spriteTighten;
	int bossHealth;

	public GameObject bossHitParticles;
	public GameObject bossStompParticles;
	public GameObject bossChargeParticles;
	public GameObject bossShockwaveAttack;
	public GameObject bossDefeatParticles;
	public GameObject goalShine;

	void Start () {
		_GC = _GC.instance;
		_AC = _AC.instance;
		_ACH = _ACH.instance;
		playerObject = GameObject.FindGameObjectWithTag("Player");
		bossAlive = false;
		followPlayer = false;
		spriteTighten = false;
		spawnPosition = this.transform.position;
		spriteOffsetMultiplier = 1.0f;
		// Every bossHit lowers this, including repeat hits on a side already blanked, so four hits
		// of any kind reach zero.
		bossHealth = 4;

		spriteHomeGO = GameObject.Find("bossSpriteHome");
		lastPosition = this.transform.position;

		// Started by name so the related StopCoroutine calls can find coroutines by name.
		StartCoroutine("bossSpawnAnimation");
	}

	void FixedUpdate () {
		if (bossAlive) {
			if(followPlayer) {	// follow player ship
				// Closes a tenth of the horizontal gap each step, capped at 4 units: a gap of 12
				// moves 1.2, a gap of 60 moves 4.
				transform.position = new Vector3(transform.position.x - Mathf.Clamp((transform.position.x - playerObject.transform.position.x) / 10, -4, 4), 
												 transform.position.y, transform.position.z);
			}
			if (!spriteTighten) {
				// lastPosition minus the current position is the opposite of this step's movement,
				// so the home lags by one step of motion.
				spriteHomeGO.transform.localPosition = lastPosition - this.transform.position;	// center the sprite at this object at all times, unless snapping back after a hit
			}
			else {
				spriteHomeGO.transform.localPosition = Vector3.zero;
			}
			// Must run after the offset above, or the next step's difference would be zero.
			lastPosition = this.transform.position;

			// About 1% of steps tilt the home by up to 8 degrees, and the next step resets it, so
			// each tilt lasts one step.
			if(Random.Range(0f, 1f) < 0.01f) {							// shake home sprite, to keep it active and alive
				spriteHomeGO.transform.eulerAngles = new Vector3(0, 0, Mathf.Sin(Time.time) * 8);
			}
			else {
				spriteHomeGO.transform.eulerAngles = Vector3.zero;
			}

			for (int piece=0; piece<4; piece++) {		// shake child sprites, to keep them active and alive
				if (enemySprites[piece] != null) {
					if (Random.Range(0f, 1f) < 0.01f) {
						// Rare nudge of up to 0.4 on each axis; the next ordinary step snaps the
						// piece back to its scaled offset.
						enemySprites[piece].transform.localPosition += new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f), 0);
					}
					else {
						enemySprites[piece].transform.localPosition = new Vector3(spriteOffset[piece].x / spriteOffsetMultiplier, spriteOffset[piece].y / spriteOffsetMultiplier, -2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Side names map to sprite indices 0–3 and particle angles 270, 180, 90 and 0. The side's
	/// colour is set to black afterwards, so a second hit on that side emits black particles. An
	/// unknown string skips the switch but still costs health.
	/// </summary>
	public void bossHit(string hitSide) {
		switch (hitSide) {
			case "top":
				enemySprites[0].GetComponent<Renderer>().enabled = false;
				generateBossHitParticles(topColor.ToString(), 270);
				topColor = EnemyColor.black;
				break;
			case "left":
				enemySprites[1].GetComponent<Renderer>().enabled = false;
				generateBossHitParticles(leftColor.ToString(), 180);
				leftColor = EnemyColor.black;
				break;
			case "bottom":
				enemySprites[2].GetComponent<Renderer>().enabled = false;
				generateBossHitParticles(bottomColor.ToString(), 90);
				bottomColor = EnemyColor.black;
				break;
			case "right":
				enemySprites[3].GetComponent<Renderer>().enabled = false;
				generateBossHitParticles(rightColor.ToString(), 0);
				rightColor = EnemyColor.black;
				break;
			}
		bossHealth--;
		_AC.playBossHit();
		if (bossHealth == 0) {
			StopCoroutine("bossAttackPattern");
		}
		// Runs on every hit, the fatal one included, where it chooses the death branch.
		StartCoroutine("bossGetHit");
	}

	IEnumerator bossSpawnAnimation() {
		loadBossSprites();								// load sprites
		_AC.playSound(_AC.bossSpawn1);					// start toy boss music
		// Sprites are loaded before the intro animation starts, so the intro shows the correct
		// colours.
		GetComponent<Animator>().SetTrigger("startSpawnAnim");
		yield return new WaitForSeconds(0.5f);			// wait for intro animation

		_AC.playSound(_AC.levelStart);					// hit of light from player meeting boss
		GameObject.Find("bossBlackSquare").GetComponentInChildren<SpriteRenderer>().enabled = true;		// black square behind boss triangle guard pieces
		yield return new WaitForSeconds(3.0f);			// wait for hit of light sound to play

		// Set only after 3.5 s, so FixedUpdate leaves the transforms alone during the intro.
		bossAlive = true;

		for (int i=0; i<4; i++) {
			// Needs all four pieces to have been found by name in loadBossSprites.
			enemySprites[i].transform.parent = spriteHomeGO.transform;
		}
		Destroy(GetComponent<Animator>());

		StartCoroutine("bossAttackPattern");
	}

	IEnumerator bossAttackPattern() {
		while(true) {
			followPlayer = true;
			spriteTighten = false;
			// Tracks the player for a random 1 to 1.75 seconds.
			yield return new WaitForSeconds(Random.Range(1f, 1.75f));

			// charge attack, visual warning to player
			followPlayer = false;
			spriteTighten = true;
			GameObject bossChargeAttackGO = Instantiate(bossChargeParticles);
			bossChargeAttackGO.transform.parent = transform;
			bossChargeAttackGO.transform.localPosition = new Vector3(0, 0, 2);
			Destroy(bossChargeAttackGO, 2.25f);
			yield return new WaitForSeconds(0.2f);

			// slam attack, animate stomping into level and flinging out shockwave particles
			_AC.playSound(_AC.bossStomp);
			// Wind-up: the multiplier climbs from 1 to 11, which squeezes the pieces in, while the
			// rise per step shrinks as 0.25/multiplier. The total rise is about 1.1 units.
			for (int i=0;i<20; i++) {
				spriteOffsetMultiplier += 0.5f;
				transform.position += new Vector3(0, 0.25f / spriteOffsetMultiplier, 0);
				yield return new WaitForFixedUpdate();
			}
			while (true) {
				if (transform.position.y <= -4.75f) {
					transform.position = new Vector3(transform.position.x, -4.75f, transform.position.z);
					break;
				}
				// Falls 1.5 per step, clamped to the floor at -4.75. This line also forces z to 0.
				transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y - 1.5f, -4.75f, 100), 0);
				yield return new WaitForFixedUpdate();
			}
			_GC.cameraShake = 0.25f;

			GameObject bossStompPuffGO = Instantiate(bossStompParticles);
			bossStompPuffGO.transform.parent = transform;
			bossStompPuffGO.transform.position = transform.position - new Vector3(0, 1, 0);
			Destroy(bossStompPuffGO, 3);
			GameObject bossShockwaveGO = Instantiate(bossShockwaveAttack);
			// Parented to the GameController rather than the boss, so the boss's later movement
			// does not carry the shockwave along.
			bossShockwaveGO.transform.parent = GameObject.Find("GameController").transform;
			bossShockwaveGO.transform.position = transform.position - new Vector3(0, 0.5f, 0);
			Destroy(bossShockwaveGO, 7.5f);

			// One-step squash on impact.
			transform.localScale = new Vector3(0.9f, 1.05f, 1);
			yield return new WaitForFixedUpdate();
			transform.localScale = Vector3.one;
			for (int i=0; i<5; i++) {
				// Bounce of 1.5, 0.75, 0.5, 0.375 and 0.3, about 3.4 units upward in total.
				transform.Translate(0, 1f / (i + 1) * 1.5f, 0);
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForSeconds(1.5f);
			// Each step closes a quarter of the vertical gap to spawn, leaving about 6% after 10
			// steps. The multiplier drops by 10, undoing the wind-up's rise from 1 to 11.
			for (int i=0; i<10; i++) {
				spriteOffsetMultiplier -= 1;
				transform.position = new Vector3(transform.position.x, transform.position.y - (transform.position.y - spawnPosition.y) / 4, transform.position.z);
				yield return new WaitForFixedUpdate();
			}
		}
	}

	IEnumerator bossGetHit() {
		if (bossHealth == 0) {
			_AC.playSound(_AC.bossDie);
		}
		followPlayer = false;
		spriteTighten = true;
		GetComponent<BoxCollider2D>().enabled = false;
		StopCoroutine("bossAttackPattern");

		// flicker triangle sprites, so player has a visual of interacting with them
		spriteOffsetMultiplier = 0.1f;
		for (int i=0; i<18; i++) {
			// Hidden on even steps and shown on odd ones, so it ends visible after step 17.
			if (i % 2 == 0) {
				GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = false;
			}
			else {
				GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = true;
			}
			spriteOffsetMultiplier += 0.05f;
			yield return new WaitForFixedUpdate();
		}

		if (bossHealth == 0) {
			StartCoroutine("bossDeathAnimation");
			for (int i=0;i<60; i++) {
				// Eases back a twentieth of the gap per step, leaving about 5% after 60 steps.
				transform.position = transform.position - (transform.position - spawnPosition) / 20;
				yield return new WaitForFixedUpdate();
			}
		}
		else {
			// The attack loop restarts before the return glide, so both move the boss during these
			// 15 steps.
			StartCoroutine("bossAttackPattern");
			for (int i=0;i<15; i++) {
				// A fifth of the gap per step, leaving about 3.5% after 15 steps.
				transform.position = transform.position - (transform.position - spawnPosition) / 5;
				yield return new WaitForFixedUpdate();
			}
		}
		// Restores the normal spread and trailing, and re-enables the collider, after either
		// branch.
		spriteOffsetMultiplier = 1.0f;
		spriteTighten = false;
		GetComponent<BoxCollider2D>().enabled = true;
	}

	IEnumerator bossDeathAnimation() {
		// Clearing this stops FixedUpdate from moving the sprites during the death sequence.
		bossAlive = false;
		_ACH.UnlockAchievement(_ACH.AchievementKey.CRUSHED);
		_AC.modifyIntensity(-100);
		_AC.playMusic(_AC.bossMusicCalm, 5, true);
		GameObject bossDefeatParticlesGO = Instantiate(bossDefeatParticles);
		bossDefeatParticlesGO.transform.parent = transform;
		bossDefeatParticlesGO.transform.localPosition = new Vector3(0, 0, -4);
		ParticleSystem explosionParticles = bossDefeatParticlesGO.GetComponent<ParticleSystem>();
		ParticleSystem.EmissionModule explosionParticleEmissionRate = explosionParticles.emission;
		explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(5);
		ParticleSystem explosionAftereffectParticles = bossDefeatParticlesGO.transform.Find("SubEmitterDeath").GetComponent<ParticleSystem>();

		// Runs for 160 fixed steps. At step 60 the controller's fade starts and the aftereffect
		// lifetime is lengthened. The emission rate rises as i/2+5 using integer division,
		// reaching 65 at step 120, and is 0 after that. From step 61 on, the boss sinks by 0.0005
		// per step more each time, about 2.5 units in total.
		for (int i=0; i<160; i++) {
			if (i == 60) {
				_GC.StartCoroutine("bossDeathFade");
				ParticleSystem.MainModule explosionAftereffectMain = explosionAftereffectParticles.main;
				explosionAftereffectMain.startLifetime = 7.5f;
			}
			if (i > 120) {
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(0);
			}
			else {
				explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(i/2 + 5);
			}
			if (i > 60) {
				this.transform.Translate(new Vector3(0, -0.0005f * (i - 60), 0));
			}
			yield return new WaitForFixedUpdate();
		}
		// Detached first so the particles outlive the child destruction below and last 10 more
		// seconds.
		bossDefeatParticlesGO.transform.parent = transform.parent;
		Destroy(bossDefeatParticlesGO, 10);
		foreach (Transform child in transform) {
			if (child != this) {
				Destroy(child.gameObject);
			}
		}

		// Centres the boss horizontally, places the goal there and slides it down 0.025 per step.
		// It is then snapped to exactly (0, -5.5, 0).
		transform.position = new Vector3(0, transform.position.y, 0);
		GameObject playerGoalGO = GameObject.Find("PlayerGoal");
		playerGoalGO.transform.position = transform.position;
		GameObject goalShineGO = Instantiate(goalShine);
		goalShineGO.transform.parent = playerGoalGO.transform;
		goalShineGO.transform.localPosition = Vector3.zero;
		while (playerGoalGO.transform.position.y > -5.5f) {
			playerGoalGO.transform.Translate(new Vector3(0, -0.025f, 0));
			yield return new WaitForFixedUpdate();
		}
		playerGoalGO.transform.position = new Vector3(0, -5.5f, 0);
	}

	/// <summary>
	/// c is an EnemyColor name and any other value falls back to red; r becomes the x rotation.
	/// Colour-blind materials are used when _GC.colorBlindMode is set.
	/// </summary>
	void generateBossHitParticles(string c, int r) {
		GameObject bossHitParticlesGO = Instantiate(bossHitParticles);
		bossHitParticlesGO.transform.position = this.transform.position;
		bossHitParticlesGO.transform.eulerAngles = new Vector3(r, 90, 0);
		Renderer matChange = bossHitParticlesGO.GetComponent<Renderer>();
		switch (c) {
			case "red": matChange.material = (_GC.colorBlindMode) ? _GC.CB_redParticle : _GC.redParticle; break;
			case "blue": matChange.material = (_GC.colorBlindMode) ? _GC.CB_blueParticle : _GC.blueParticle; break;
			case "green": matChange.material = (_GC.colorBlindMode) ? _GC.CB_greenParticle : _GC.greenParticle; break;
			case "yellow": matChange.material = (_GC.colorBlindMode) ? _GC.CB_yellowParticle : _GC.yellowParticle; break;
			case "black": matChange.material = (_GC.colorBlindMode) ? _GC.CB_blackParticle : _GC.blackParticle; break;
			default: matChange.material = (_GC.colorBlindMode) ? _GC.CB_redParticle : _GC.redParticle; break;
		}
		Destroy(bossHitParticlesGO, 4);
	}

	void loadBossSprites() {
		enemySprites[0] = GameObject.Find("shieldTriangle_Top");
		enemySprites[1] = GameObject.Find("shieldTriangle_Left");
		enemySprites[2] = GameObject.Find("shieldTriangle_Bottom");
		enemySprites[3] = GameObject.Find("shieldTriangle_Right");

		for (int i=0; i<4; i++) {
			string s;
			switch (i) {
				case 0: 
					s = topColor.ToString();
					spriteOffset[0] = new Vector3(0, 0.15f, -2);
					sideColors[0] = s;
					break;
				case 1: 
					s = leftColor.ToString();
					spriteOffset[1] = new Vector3(-0.15f, 0, -2);
					sideColors[3] = s;
					break;
				case 2: 
					s = bottomColor.ToString();
					spriteOffset[2] = new Vector3(0, -0.15f, -2);
					sideColors[2] = s;
					break;
				case 3: 
					s = rightColor.ToString();
					spriteOffset[3] = new Vector3(0.15f, 0, -2);
					sideColors[1] = s;
					break;
				default: s = "black"; break;
			}
			GameObject spriteToLoad;
			switch (s) {
				case "red": 
					// When _GC is missing, the normal sprites are used.
					spriteToLoad = (_GC && _GC.colorBlindMode) ? CBredSprite : redSprite;
					break;
				case "green": 
					spriteToLoad = (_GC && _GC.colorBlindMode) ? CBgreenSprite : greenSprite;
					break;
				case "blue": 
					spriteToLoad = (_GC && _GC.colorBlindMode) ? CBblueSprite : blueSprite;
					break;
				case "yellow": 
					spriteToLoad = (_GC && _GC.colorBlindMode) ? CByellowSprite : yellowSprite;
					break;
				// Black, or any unlisted colour, leaves the piece's existing sprite unchanged.
				default: spriteToLoad = whiteSprite; break;
			}
			if (spriteToLoad != whiteSprite) {
				enemySprites[i].GetComponent<SpriteRenderer>().sprite = spriteToLoad.GetComponent<SpriteRenderer>().sprite;	
			}
		}
	}
}
