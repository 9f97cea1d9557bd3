/*
 * Watches for the player along a raycast within awareDistance and fires a homing projectile on
 * sight. GCFixedUpdate runs the sight check each time an outside caller invokes it. fireProjectile
 * holds lockOn for its whole wind-up and cooldown, so a turret that sees the player keeps firing
 * at most once per 0.75 plus fireInterval seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretController : MonoBehaviour {

    public float fireInterval, awareDistance;
    public GameObject projectileObject;
    public LayerMask collisionMask;
    private GameObject playerTarget;
    private bool lockOn;
    private RaycastHit2D hit;
    private Animator turretAnim;
    private _AC _AC;
    private _GC _GC;

	// Use this for initialization
	void Start () {
        _AC = _AC.instance;
        _GC = _GC.instance;
        playerTarget = GameObject.FindGameObjectWithTag("Player");
        turretAnim = transform.GetComponent<Animator>();
        lockOn = false;
	}
	
    public void GCFixedUpdate() {
        Vector3 playerDirection = Vector3.Normalize(playerTarget.transform.position - transform.position);

        int p = 0;
        // Recasts up to 20 times. A zero hit distance, the player, an object named Enemy..., a
        // gray or black block, or any other solid object ends the scan. A block whose alpha is
        // exactly 0.5 has its removeCollider coroutine started, and the ray is cast again.
        for(;p < 20;p++) {
            hit = Physics2D.Raycast(transform.position, playerDirection, awareDistance, collisionMask);
            if (hit.distance == 0) {
                break;
            } else if(hit.transform.name == "PlayerObject(Clone)") {
                break;
            } else if(hit.transform.name.StartsWith("Enemy", System.StringComparison.Ordinal)) {
                break;
            } else {
                HazardBlock tempHazBlock = hit.transform.GetComponent<HazardBlock>();
                if(tempHazBlock != null) {
                    if(tempHazBlock.hazardColorString == "gray" || tempHazBlock.hazardColorString == "black") {
                        break;//turret blocked
                    } else if (tempHazBlock.blockAlpha.a == 0.5f) {
                        tempHazBlock.StartCoroutine("removeCollider", 1);
                    } else {
                        break;//block not invisible and cannot be made invisible
                    }
                } else {
                    break;
                }
            }

        }
        // Logs an error when the scan passed more than ten times.
        if(p > 10) {
            Debug.LogError(transform.name + " says: You messed up");
        }
        // Fires only if the scan ended on the player and no earlier shot is still winding up or
        // cooling down.
        if(hit.distance != 0 && hit.transform.name == "PlayerObject(Clone)" && !lockOn) {
            _AC.playSound(_AC.turretTarget);
            StartCoroutine("fireProjectile");
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        // Draws awareDistance as a sphere in the editor when the turret is selected.
        Gizmos.DrawSphere(transform.position, awareDistance);
        

    }

    IEnumerator fireProjectile() {
        lockOn = true;
        turretAnim.SetTrigger("turretFire");
        yield return new WaitForSeconds(0.75f);
        _AC.playSound(_AC.turretFire);
        _GC.cameraShake = 0.08f;
        GameObject tempGO = Instantiate(projectileObject, transform.position, Quaternion.identity);
        // Set right after Instantiate and before the projectile's Start runs, so the projectile
        // homes for as long as the turret cools down.
        tempGO.GetComponent<ProjectileController>().seekTimeout = fireInterval;
        tempGO.transform.parent = GameObject.Find("GameController").transform;

        yield return new WaitForSeconds(fireInterval);
        lockOn = false;
    }

    /// <summary>
    /// Starts a shot without the line-of-sight check or the lockOn test.
    /// </summary>
    public void forceFire() {
        _AC.playSound(_AC.turretTarget);
        StartCoroutine("fireProjectile");
    }

}
