/*
 * Runs a boss fight as a chain of coroutines that write shared flags, which FixedUpdate reads
 * every physics step. The spawn animation starts the first colored shield and a looping
 * stomp-and-sweep attack. FixedUpdate uses followPlayer, bossVertMomentum and the three lock flags
 * to steer the boss toward the player's x and slide the black walls. Each bossHit call breaks the
 * current shield, stops both attack loops and then runs the enrage loop, which hands back to the
 * stomp loop when it finishes. Five hits landed close enough together cost one health point and
 * roll new colors; health 2 lowers the ground, 1 speeds up turrets, and 0 plays the death
 * sequence. Coroutines are started and stopped by string name, so those strings must match the
 * method names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss4Controller : MonoBehaviour {
    private _GC _GC;
    private _AC _AC;
    private _ACH _ACH;
    /// <summary>
    /// Found once by tag in Start and then read every step by the follow code and by both sweep
    /// checks.
    /// </summary>
    private GameObject playerObject;
    private DumbTurretController[] dumbTurretScripts;
    /// <summary>
    /// While true, FixedUpdate sets x toward the player and applies the bob and bossVertMomentum to
    /// y. Otherwise only the coroutines move the boss.
    /// </summary>
    private bool followPlayer;
    /// <summary>
    /// The point the boss eases back to after hits and before the death sequence.
    /// </summary>
    private Vector3 spawnPosition;
    /// <summary>
    /// Gates all of FixedUpdate. It is false until the spawn animation ends and false again from
    /// the start of bossDeathAnimation, so the walls stop tracking after death.
    /// </summary>
    private bool bossAlive;
    /// <summary>
    /// generateWaveColors maps 0..3 to these colors with an explicit switch in this same order.
    /// </summary>
    public enum EnemyColor {
        red,
        blue,
        yellow,
        green,
    }

    /// <summary>
    /// spawnColorShield sets all four to the current shield color. Start sets only topColor.
    /// </summary>
    [HideInInspector]
    public EnemyColor topColor, rightColor, bottomColor, leftColor;

    public GameObject leftBlackWall, rightBlackWall, bottomBlackWall;
    /// <summary>
    /// A true flag pulls that wall in close to the boss (2 units to the side or below). A false
    /// flag sends it back to its resting edge at x ±18.5 or y -9.
    /// </summary>
    private bool lockLeftWall, lockRightWall, lockBottomWall;

    /// <summary>
    /// Starts at 3 and drops by one each time hitCounter reaches 5.
    /// </summary>
    private int bossHealth;
    /// <summary>
    /// Indexes bossLayers. bossGetHit increments it on every hit and sets it back to 0 after its
    /// return-to-spawn loop.
    /// </summary>
    private int hitCounter;
    /// <summary>
    /// The five shield colors of the current cycle, filled by generateWaveColors.
    /// </summary>
    private EnemyColor[] bossLayers = new EnemyColor[5];

    public GameObject bossColorShield;
    /// <summary>
    /// The live shield, parented to the boss and destroyed at the start of every hit.
    /// </summary>
    private GameObject colorShield;

    public GameObject bossHitParticles;
    public GameObject bossStompParticles;
    public GameObject shockwaveSpawner;
    public GameObject bossChargeParticles;

    public GameObject bossDefeatParticles;
    public GameObject goalShine;

    public GameObject phase1GroundLeft, phase1GroundRight;

    /// <summary>
    /// Subtracted from y on each follow step, then reduced by 0.1 per step and set to 0 once it is
    /// no longer positive. For example, 0.25 goes to 0.15, then 0.05, then -0.05, then 0.
    /// </summary>
    private float bossVertMomentum;

    /// <summary>
    /// Divides the horizontal approach and turns off the bob when above 1. The enrage loop sets it
    /// to 4 and restores 1 when it ends.
    /// </summary>
    private float followSpeed = 1f;

    // Use this for initialization
	void Start () {
        _GC = _GC.instance;
        _AC = _AC.instance;
        _ACH = _ACH.instance;

        playerObject = GameObject.FindGameObjectWithTag("Player");
        bossAlive = false;
        followPlayer = false;
        spawnPosition = transform.position;
        lockLeftWall = false; lockRightWall = false; lockBottomWall = false;
        topColor = EnemyColor.red;
        // Must run before the spawn animation reads bossLayers[0].
        generateWaveColors();
        bossHealth = 3;
        hitCounter = 0;

        StartCoroutine("bossSpawnAnimation");
	}

    void FixedUpdate() {
        if(bossAlive) {
            //follow player
            if (followPlayer)
            {
                // x moves by (x - playerX) / (15 * followSpeed), limited to ±4 per step, and the
                // result is clamped to [-16, 16]. With the boss at 10, the player at -5 and speed
                // 1, that is 15/15 = 1, so x becomes 9; at speed 4 the step is only 0.25. y bobs
                // by sin(4t)/20 only at speed 1 or below.
                transform.position = new Vector3(Mathf.Clamp((transform.position.x - Mathf.Clamp((transform.position.x - playerObject.transform.position.x) / (15f* followSpeed), -4f, 4f)), -16f, 16f), transform.position.y - (followSpeed > 1f ? 0f : (Mathf.Sin(Time.time * 4) / 20f)) - bossVertMomentum, transform.position.z);
            }

            //momentum decay
            if (bossVertMomentum > 0f)
            {
                bossVertMomentum -= 0.1f;
            }
            else
            {
                bossVertMomentum = 0f;
            }

            //black wall shading
            if (lockLeftWall) {
                // Lerping by 0.4 each fixed step leaves 60% of the gap, so a wall settles within a
                // few steps. Locked or not, the side walls always follow the boss's y minus 0.75.
                leftBlackWall.transform.position = Vector3.Lerp(leftBlackWall.transform.position, new Vector3(transform.position.x - 2f, transform.position.y - 0.75f), 0.4f);
            } else {
                leftBlackWall.transform.position = Vector3.Lerp(leftBlackWall.transform.position, new Vector3(-18.5f, transform.position.y - 0.75f), 0.4f);
            }
            if (lockRightWall) {
                rightBlackWall.transform.position = Vector3.Lerp(rightBlackWall.transform.position, new Vector3(transform.position.x + 2f, transform.position.y - 0.75f), 0.4f);
            } else {
                rightBlackWall.transform.position = Vector3.Lerp(rightBlackWall.transform.position, new Vector3(18.5f, transform.position.y - 0.75f), 0.4f);
            }
            if (lockBottomWall) {
                // Locked, it sits 2 below the boss; unlocked, it rests at y -9. In both cases it
                // stays under the boss's x.
                bottomBlackWall.transform.position = Vector3.Lerp(bottomBlackWall.transform.position, new Vector3(transform.position.x, transform.position.y - 2f), 0.4f);
            } else {
                bottomBlackWall.transform.position = Vector3.Lerp(bottomBlackWall.transform.position, new Vector3(transform.position.x, -9f), 0.4f);
            }
        }
    }

    /// <summary>
    /// The side argument is not read. Restarting bossGetHit cancels a previous run still waiting
    /// out its delay, so that run's reset of hitCounter never happens and hits can chain.
    /// </summary>
    public void bossHit(string hitSide) {
        StopCoroutine("bossGetHit");
        StartCoroutine("bossGetHit");
    }

    /// <summary>
    /// Plays the spawn clip for 1.5 seconds and then removes the Animator. Only after that does it
    /// start the first shield and the attack loop.
    /// </summary>
    IEnumerator bossSpawnAnimation() {
        _AC.playSound(_AC.bossSpawn4);
        GetComponent<Animator>().SetTrigger("startSpawnAnim");
        yield return new WaitForSeconds(0.5f);
        _AC.playSound(_AC.levelStart);
        GameObject.Find("bossBlackSquare").GetComponentInChildren<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(1f);
        bossAlive = true;
        Destroy(GetComponent<Animator>());
        // The string overload of StartCoroutine passes this single argument on to
        // spawnColorShield.
        StartCoroutine("spawnColorShield", bossLayers[0]);
        StartCoroutine("bossAttackPattern");
    }

    IEnumerator spawnColorShield(EnemyColor color) {
        _AC.playSound(_AC.bossBounce);
        topColor = leftColor = rightColor = bottomColor = color;
        colorShield = Instantiate(bossColorShield, transform.position, Quaternion.identity);
        colorShield.transform.parent = transform;
        // The shield starts at scale 2 and grows 15% of the remaining gap per step (2, 2.15,
        // 2.2775, …). It needs about 19 steps to pass 2.95, and then snaps to 3.
        colorShield.transform.localScale = Vector3.one * 2f;
        switch(color) {
            case EnemyColor.red:
                colorShield.transform.GetComponent<Renderer>().material = _GC.redTexture;
                if(_GC.colorBlindMode) {
                    colorShield.transform.Find("CBTexture").GetComponent<Renderer>().material = _GC.CB_redTexture;
                }
                break;
            case EnemyColor.blue:
                colorShield.transform.GetComponent<Renderer>().material = _GC.blueTexture;
                if(_GC.colorBlindMode) {
                    colorShield.transform.Find("CBTexture").GetComponent<Renderer>().material = _GC.CB_blueTexture;
                }
                break;
            case EnemyColor.yellow:
                colorShield.transform.GetComponent<Renderer>().material = _GC.yellowTexture;
                if(_GC.colorBlindMode) {
                    colorShield.transform.Find("CBTexture").GetComponent<Renderer>().material = _GC.CB_yellowTexture;
                }
                break;
            case EnemyColor.green:
                colorShield.transform.GetComponent<Renderer>().material = _GC.greenTexture;
                if(_GC.colorBlindMode) {
                    colorShield.transform.Find("CBTexture").GetComponent<Renderer>().material = _GC.CB_greenTexture;
                }
                break;
        }
        // The color-blind overlay is shown only in that mode and is tiled 5×5 over the enlarged
        // shield.
        if(_GC.colorBlindMode) {
            colorShield.transform.Find("CBTexture").GetComponent<MeshRenderer>().enabled = true;
            colorShield.transform.Find("CBTexture").GetComponent<Renderer>().material.mainTextureScale = new Vector2(5f, 5f);
        }
        while(colorShield.transform.localScale.x < 2.95f) {
            colorShield.transform.localScale = Vector3.Lerp(colorShield.transform.localScale, Vector3.one * 3f, 0.15f);
            yield return new WaitForFixedUpdate();
        }
        colorShield.transform.localScale = Vector3.one * 3f;
    }

    /// <summary>
    /// Loops forever until bossGetHit stops it. Each pass chases the player for 2 to 2.75 seconds,
    /// rises, slams down to y -8.25 and bounces. It then opens the walls, closes them while
    /// floating back up, and opens them again, running the horizontal band check 0.1 seconds after
    /// each wall change.
    /// </summary>
    IEnumerator bossAttackPattern() {
        while(true) {
            followPlayer = true;
            yield return new WaitForSeconds(Random.Range(2f, 2.75f));
            followPlayer = false;
            
            //spawn up there
            GameObject bossChargeAttackGO = Instantiate(bossChargeParticles);
            bossChargeAttackGO.transform.parent = transform;
            bossChargeAttackGO.transform.localPosition = new Vector3(0f, 0f, 2f);
            Destroy(bossChargeAttackGO, 2.25f);
            yield return new WaitForSeconds(0.15f);
            _AC.playSound(_AC.bossStomp);

            // Runs 21 steps for a 0.525 rise. The right wall locks after the first step and the
            // left after the eleventh.
            for(int i = 0; i <= 20; i++) {
                transform.Translate(0f, 0.025f, 0f);
                yield return new WaitForFixedUpdate();
                if(i == 0) {
                    lockRightWall = true;
                }
                if(i == 10) {
                    lockLeftWall = true;
                }
            }

            while(true) {
                if(transform.position.y <= -8.25f) {
                    transform.position = new Vector3(transform.position.x, -8.25f, transform.position.z);
                    break;
                }
                // Falls 1.5 per step, clamped at the floor of -8.25. This line also forces z to 0.
                transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y - 1.5f, -8.25f, 100f), 0f);
                yield return new WaitForFixedUpdate();
            }

            _GC.cameraShake = 0.25f;
            GameObject bossStompPuffGO = Instantiate(bossStompParticles);
            bossStompPuffGO.transform.parent = transform;
            bossStompPuffGO.transform.position = transform.position - new Vector3(0f, 1f, 0f);
            Destroy(bossStompPuffGO, 3f);

            // A one-step squash that plays on landing.
            transform.localScale = new Vector3(0.9f, 1.05f, 1f);
            yield return new WaitForFixedUpdate();
            transform.localScale = Vector3.one;

            // The bounce climbs 1.5 × (1 + 1/2 + 1/3 + 1/4 + 1/5) = 3.425 units over five steps.
            for(int i = 0; i < 5; i++) {
                transform.Translate(0f, (1f/(i+1))*1.5f, 0f);
                yield return new WaitForFixedUpdate();
            }
            
            yield return new WaitForSeconds(0.75f);
            _AC.playSound(_AC.bossWall);
            lockLeftWall = lockRightWall = false;
            yield return new WaitForSeconds(0.1f);
            checkSweepHitboxHoriz();
            _GC.cameraShake = 0.3f;
            yield return new WaitForSeconds(1.5f);

            lockLeftWall = lockRightWall = true;
            yield return new WaitForSeconds(0.1f);
            checkSweepHitboxHoriz();
            yield return new WaitForSeconds(0.75f);
            for(int i = 0; i < 10; i++) {
                // Each step closes a quarter of the vertical gap to the spawn height. After 10
                // steps, 0.75^10 ≈ 5.6% of it remains.
                transform.position = new Vector3(transform.position.x, transform.position.y - (transform.position.y - spawnPosition.y)/4f, transform.position.z);
                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForSeconds(0.75f);
            _AC.playSound(_AC.bossWall);
            lockLeftWall = lockRightWall = false;
            yield return new WaitForSeconds(0.1f);
            checkSweepHitboxHoriz();
            _GC.cameraShake = 0.3f;

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Runs after every hit. It re-enables the collider and does five crush cycles with the bottom
    /// wall locked and followSpeed 4. Afterwards it restores normal speed and restarts the stomp
    /// loop.
    /// </summary>
    IEnumerator bossAttackEnrage() {
        yield return new WaitForSeconds(1f);
        GetComponent<BoxCollider2D>().enabled = true;
        for(int i = 0; i < 5; i++) {
            lockBottomWall = true;
            followPlayer = true;
            followSpeed = 4f;
            _AC.playSound(_AC.bossCrush);
            for(int j = 0; j < 30; j++) {
                // Rises 0.1 on steps 9 through 19, which is 11 steps or 1.1 units, out of the 30
                // chase steps.
                if (j > 8 && j < 20)
                {
                    transform.Translate(new Vector3(0f, 0.1f, 0f));
                }
                
                yield return new WaitForFixedUpdate();
            }
            checkSweepHitboxVert();
            lockBottomWall = false;
            followPlayer = false;
            for(int j = 0; j < 4; j++) {
                // Drops 4 × 0.2 = 0.8, so each cycle leaves the boss 0.3 higher than it started.
                transform.Translate(new Vector3(0f, -0.2f, 0f));
                yield return new WaitForFixedUpdate();
            }

            GameObject bossShockwaveGO = Instantiate(shockwaveSpawner);
            // Parenting it to GameController keeps the shockwave from moving with the boss.
            bossShockwaveGO.transform.parent = GameObject.Find("GameController").transform;
            bossShockwaveGO.transform.position = new Vector3(transform.position.x, -9f, 0f);
            Destroy(bossShockwaveGO, 7.5f);
            checkSweepHitboxVert();
            _GC.cameraShake = 0.3f;
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(0.5f);
        followSpeed = 1f;
        StartCoroutine("bossAttackPattern");
    }
    
    /// <summary>
    /// Breaks the shield first and colors the shatter from bossLayers[hitCounter] before
    /// incrementing it. The value of hitCounter after the increment decides which branch runs.
    /// </summary>
    IEnumerator bossGetHit() {
        followPlayer = false;
        lockLeftWall = lockRightWall = true;

        Destroy(colorShield);
        _AC.playSound(_AC.bossBonk);

        GameObject shatterParticles = Instantiate(bossHitParticles, transform.position + new Vector3(0f, 0f, 5f), Quaternion.identity);
        switch(bossLayers[hitCounter]) {
            case EnemyColor.red:
                shatterParticles.GetComponent<Renderer>().material = (_GC.colorBlindMode) ? _GC.CB_redParticle : _GC.redParticle;
                break;
            case EnemyColor.blue:
                shatterParticles.GetComponent<Renderer>().material = (_GC.colorBlindMode) ? _GC.CB_blueParticle : _GC.blueParticle;
                break;
            case EnemyColor.green:
                shatterParticles.GetComponent<Renderer>().material = (_GC.colorBlindMode) ? _GC.CB_greenParticle : _GC.greenParticle;
                break;
            case EnemyColor.yellow:
                shatterParticles.GetComponent<Renderer>().material = (_GC.colorBlindMode) ? _GC.CB_yellowParticle : _GC.yellowParticle;
                break;
        }
        Destroy(shatterParticles, 7f);

        hitCounter++;
        // Both attack loops are stopped by name here. Each branch below restarts the enrage loop,
        // except the death branch.
        StopCoroutine("bossAttackPattern");
        StopCoroutine("bossAttackEnrage");

        //case #5, change colors
        if(hitCounter == 5) {
            GetComponent<BoxCollider2D>().enabled = false;

            // The collider stays off until the enrage loop turns it back on, so no hit can land
            // during this transition.
            bossHealth--;
            _AC.playBossHit();

            //if bosshealth = 0
            if(bossHealth == 0) {
                _AC.playSound(_AC.bossDie);
                // Every turret gets a fire interval of 500 and a fresh timer; compare this with 8
                // in the last phase.
                dumbTurretScripts = FindObjectsOfType<DumbTurretController>();
                foreach(DumbTurretController d in dumbTurretScripts) {
                    d.setFireInterval(500f);
                    d.resetShootTimer();
                }
                //delete walls and terrain terrain
                StartCoroutine("bossDeathAnimation");

                //bossoffscreen
                for(int i = 0; i < 60; i++) {
                    if(i == 30) {
                        GameObject[] projectiles = GameObject.FindGameObjectsWithTag("Projectile");
                        foreach(GameObject g in projectiles) {
                            g.GetComponent<DumbProjectileController>().killProjectile(g.transform.position);
                        }
                    }
                    transform.position = transform.position - (transform.position - spawnPosition)/20f;
                    yield return new WaitForFixedUpdate();
                }
            }
            else {
                if(bossHealth == 2) {
                    StartCoroutine("initiatePhase1");
                }
                if(bossHealth == 1) {
                    //make turrets way faster
                    dumbTurretScripts = FindObjectsOfType<DumbTurretController>();
                    foreach(DumbTurretController d in dumbTurretScripts) {
                        d.setFireInterval(8f);
                        d.resetShootTimer();
                    }
                }
                //new attack mode phase 1
                lockLeftWall = lockRightWall = lockBottomWall = false;
                for(int i = 0; i < 16; i++) {
                    if(i % 2 == 0) {
                        GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = false;
                    }
                    else {
                        GameObject.Find("bossBlackSquare").GetComponent<Renderer>().enabled = true;
                    }
                    transform.position = transform.position - (transform.position - spawnPosition)/5f;
                    yield return new WaitForFixedUpdate();
                    // Because the counter is 0 again here, the shield spawned after the new roll
                    // uses bossLayers[0].
                    hitCounter = 0;
                }
                generateWaveColors();
                StartCoroutine("spawnColorShield", bossLayers[hitCounter]);
                StartCoroutine("bossAttackEnrage");
            }
        } else {
            // Waits 0.2 seconds and shows the next layer's shield. After 1.5 more seconds it eases
            // home over 15 steps, re-enabling the collider and clearing hitCounter on every step.
            // A hit arriving before then restarts this coroutine and keeps the count.
            yield return new WaitForSeconds(0.2f);
            StartCoroutine("spawnColorShield", bossLayers[hitCounter]);
            yield return new WaitForSeconds(1.5f);
            for(int i = 0; i < 15; i++) {
                transform.position = transform.position - (transform.position - spawnPosition)/5f;
                yield return new WaitForFixedUpdate();
                GetComponent<BoxCollider2D>().enabled = true;
                hitCounter = 0;
            }
            StartCoroutine("bossAttackEnrage");
        }
    }

    /// <summary>
    /// Lowers both ground pieces by 0.05 per step until the left one passes below -17. The right
    /// piece moves in lockstep but is not checked.
    /// </summary>
    IEnumerator initiatePhase1() {
        while(phase1GroundLeft.transform.position.y > -17f) {
            phase1GroundLeft.transform.Translate(new Vector3(0f, -0.05f, 0f));
            phase1GroundRight.transform.Translate(new Vector3(0f, -0.05f, 0f));
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Clearing bossAlive stops FixedUpdate, so the walls parked at (100, 100) stay there. Over 160
    /// steps the emission rate climbs as i/2 + 5 using integer division (i = 61 gives 35), until
    /// step 120, and is 0 after that.
    /// </summary>
    IEnumerator bossDeathAnimation() {
        bossAlive = false;
        _ACH.UnlockAchievement(_ACH.AchievementKey.TRIUMPH);
        _AC.modifyIntensity(-100);
        _AC.playMusic(_AC.bossMusicCalm, 5f, true);
        leftBlackWall.transform.position = bottomBlackWall.transform.position = rightBlackWall.transform.position = new Vector2(100f, 100f);

        GameObject bossDefeatParticlesGO = Instantiate(bossDefeatParticles);
        bossDefeatParticlesGO.transform.parent = transform;
        bossDefeatParticlesGO.transform.localPosition = new Vector3(0f, 0f, -4f);
        ParticleSystem explosionParticles = bossDefeatParticlesGO.GetComponent<ParticleSystem>();
        ParticleSystem.EmissionModule explosionParticleEmissionRate = explosionParticles.emission;
        explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(5f);
        ParticleSystem explosionAftereffectParticles = bossDefeatParticlesGO.transform.Find("SubEmitterDeath").GetComponent<ParticleSystem>();
        for(int i = 0; i < 160; i++) {
            if(i == 60) {
                // At step 60 it starts a coroutine named bossDeathFade on the _GC instance and
                // lengthens the after-effect lifetime.
                _GC.StartCoroutine("bossDeathFade");
                ParticleSystem.MainModule afterEffectMainModule = explosionAftereffectParticles.main;
                afterEffectMainModule.startLifetime = 7.5f;
            }
            if(i > 120) {
                explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(0f);
            } else {
                explosionParticleEmissionRate.rateOverTime = new ParticleSystem.MinMaxCurve(i/2 + 5);
            }
            if(i > 60) {
                // From step 61 the boss sinks 0.0005 × (i − 60) per step, which totals 0.0005 ×
                // 4950 = 2.475 units.
                transform.Translate(new Vector3(0f, -0.0005f * (i - 60), 0f));
            }
            yield return new WaitForFixedUpdate();
        }
        // Reparenting before the child loop below keeps the explosion out of that destruction, so
        // it can finish over 10 seconds.
        bossDefeatParticlesGO.transform.parent = transform.parent;
	    Destroy(bossDefeatParticlesGO, 10f);
        //delete walls and shit
        foreach(Transform t in transform) {
            if(t != transform) {
                Destroy(t.gameObject);
            }
        }
        // Centers the boss horizontally so the goal appears at x 0.
        transform.position = new Vector3(0f, transform.position.y, 0f);

        GameObject playerGoalGO = GameObject.Find("PlayerGoal");
        playerGoalGO.transform.position = transform.position;
        GameObject goalShineGO = Instantiate(goalShine);
        goalShineGO.transform.parent = playerGoalGO.transform;
        goalShineGO.transform.localPosition = Vector3.zero;

        // The goal descends 0.025 per step and snaps to (0, -9, 0) once it reaches y -9.
        while(playerGoalGO.transform.position.y > -9f) {
            playerGoalGO.transform.Translate(new Vector3(0f, -0.025f, 0f));
            yield return new WaitForFixedUpdate();
        }
        playerGoalGO.transform.position = new Vector3(0f, -9f, 0f);
    }

    /// <summary>
    /// The integer Random.Range(1, 3) returns 1 or 2, so colorMod advances by 1 or 2 modulo 4, and
    /// adjacent layers never share a color. For example, rolls of 2, 2, 1, 2, 1 give 2, 0, 1, 3, 0,
    /// which is yellow, red, blue, green, red.
    /// </summary>
    private void generateWaveColors() {
        int colorMod = 0;
        for(int i = 0; i < 5; i++) {
            colorMod = colorMod + Random.Range(1, 3);
            if(colorMod > 3) {
                colorMod = colorMod - 4;
            }
            switch(colorMod) {
                case 0:
                    bossLayers[i] = EnemyColor.red;
                    break;
                case 1:
                    bossLayers[i] = EnemyColor.blue;
                    break;
                case 2:
                    bossLayers[i] = EnemyColor.yellow;
                    break;
                case 3:
                    bossLayers[i] = EnemyColor.green;
                    break;
                default:
                    break;
            }
        }
    }

   	/// <summary>
   	/// Kills the player only when their y is strictly between 2.5 below and 0.5 above the boss. x
   	/// is not checked.
   	/// </summary>
   	private void checkSweepHitboxHoriz() {
       	if(playerObject.transform.position.y > transform.position.y - 2.5f) {
            if(playerObject.transform.position.y < transform.position.y + 0.5f) {
                playerObject.GetComponent<PlayerController>().playerDie();
            }
       	}
   	}

   	/// <summary>
   	/// Kills the player only when their x is strictly within 1 of the boss's x. y is not checked.
   	/// </summary>
   	private void checkSweepHitboxVert() {
       	if(playerObject.transform.position.x > transform.position.x - 1f) {
            if(playerObject.transform.position.x < transform.position.x + 1f) {
                playerObject.GetComponent<PlayerController>().playerDie();
            }
       	}
   	}
}
