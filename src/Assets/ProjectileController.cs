/*
 * Moves a homing projectile that speeds toward the player until seekTimeout runs out, then flies
 * straight. Three seconds after that it is killed where it is. FixedUpdate moves it only while it
 * is active and the LevelController reports gameActive. Once the first five steps have passed, a
 * circle cast ahead of each move ends it on a gray, black or mostly opaque hazard block.
 * killProjectile hides it, spawns the explosion and schedules both for removal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileController : MonoBehaviour {

    private _GC _GC;
    private _AC _AC;
    private GameObject playerTarget;
    private Vector3 velocity;
    public float maxSpeed, accelleration, seekTimeout;
    private bool seeking;
    public LayerMask collisionMask;
    public GameObject projectileExplosion;
    private bool isActive;
    private int immunityFrames;
    private int scriptRegistryNumber;
    private LevelController levelController;
    private GameObject particleObject;

	void Start () {
        _GC = _GC.instance;
        _AC = _AC.instance;
        isActive = true;
        seeking = true;
        immunityFrames = 5;
        playerTarget = GameObject.FindGameObjectWithTag("Player");
        levelController = GameObject.Find("GameController").GetComponent<LevelController>();
        ParticleSystem tempPS = GetComponentInChildren<ParticleSystem>();
        // Fast-forwards the trail by a random 0 to 499 seconds, so projectiles do not all start
        // with the same particle pattern.
        tempPS.Simulate(Random.Range(0, 500), true, true);
        tempPS.Play();


        if ((_GC) && _GC.colorBlindMode) {
            var tempRenderer = tempPS.GetComponent<Renderer>();
            tempRenderer.material = _GC.CB_blackParticle;
        }

        StartCoroutine("seekTime");
    }

    void FixedUpdate () {
        if(isActive && levelController.gameActive) {
            if (seeking) {
                // Each step adds a push toward the player of between one and two times
                // accelleration, before the speed is capped at maxSpeed.
                velocity += Vector3.Normalize(playerTarget.transform.position - transform.position) * (accelleration + Random.Range(0,accelleration));
            }
            velocity = Vector3.ClampMagnitude(velocity, maxSpeed);
            velocity.z = 0;
            // A 0.4-radius circle swept along this step's full movement, so a hit is found before
            // the projectile passes through a block.
            RaycastHit2D hitRaycast = Physics2D.CircleCast(transform.position, 0.4f, velocity, velocity.magnitude, collisionMask);
            if (hitRaycast && immunityFrames == 0) {
                HazardBlock hazardBlock = hitRaycast.transform.GetComponent<HazardBlock>();
                // Gray and black blocks always stop it; any other block stops it only while its
                // alpha is above 0.5.
                if (hazardBlock.hazardColorString == "gray" || hazardBlock.hazardColorString == "black" || hazardBlock.blockAlpha.a > 0.5f) {
                    isActive = false;
                    killProjectile(hitRaycast.point);
                }
            }
            transform.Translate(velocity);
    }
        // Counts down whether or not the projectile is active; collision hits are ignored until it
        // reaches zero.
        if(immunityFrames > 0) {
            immunityFrames--;
        }
	}

    public void killProjectile(Vector2 hitPoint) {
        isActive = false;
        ParticleSystem tempPS = GetComponentInChildren<ParticleSystem>();
        var tempEmission = tempPS.emission;
        GetComponentInChildren<MeshRenderer>().enabled = false;
        GetComponentInChildren<CircleCollider2D>().enabled = false;
        // Hides the mesh and stops emission, but the trail already emitted stays visible until the
        // object is destroyed four seconds later.
        tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
        
        GameObject tempGO = Instantiate(projectileExplosion, hitPoint, Quaternion.identity);
        tempGO.transform.parent = transform.parent;
        if ((_GC.instance) && _GC.instance.colorBlindMode) {
            var tempPSexplosion = tempGO.GetComponentInChildren<ParticleSystem>();
            var tempRenderer = tempPSexplosion.GetComponent<Renderer>();
            tempRenderer.material = _GC.CB_blackParticle;
        }

        _AC.playSound(_AC.projectileExplode);
        Destroy(tempGO,2);
        Destroy(gameObject, 4);
    }

    IEnumerator seekTime() {
        yield return new WaitForSeconds(seekTimeout);
        seeking = false;
        yield return new WaitForSeconds(3f);
        // Kills it at its current position after seeking plus three more seconds of straight
        // flight.
        StartCoroutine("killProjectile", new Vector2(transform.position.x, transform.position.y));
    }
}
