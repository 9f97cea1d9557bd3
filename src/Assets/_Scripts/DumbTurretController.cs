/*
 * Fires DumbProjectileController projectiles in one fixed direction at a regular interval while
 * swaying the turret. Start clamps the interval, sets the sway phase and schedules the first shot
 * at now + fireInterval + fireDelay. FixedUpdate swings the turret ±45° on a cosine and starts
 * fireProjectile once the timer passes. The coroutine reschedules at once, triggers the animation,
 * waits 0.25 s, then spawns the bullet unless shootingBlank was set in the meantime.
 */
using System.Collections;
using UnityEngine;

public class DumbTurretController : MonoBehaviour
{
    private _AC _AC;

    public enum ShootDirection { up, down, left, right };
    public ShootDirection shootDir;
    public float fireInterval;
    public float fireDelay;
    public GameObject projectileObject;

    private float shootTimer;
    private float rotationIncrement;
    private bool shotAnimation;
    /// <summary>
    /// Other code can set this during the 0.25 s wait to suppress the bullet; it is cleared at the
    /// start and the end of each shot.
    /// </summary>
    public bool shootingBlank;
    private Animator turretAnim;
    private Vector3 bulletOrigin;
    private Vector3 bulletDirection;
    private GameObject playerObject;

    // Start is called before the first frame update
    void Start()
    {
        this._AC = _AC.instance;

        playerObject = GameObject.Find("PlayerObject(Clone)");
        // Sets a minimum of 0.5 s between shots.
        if (fireInterval < 0.5f)
        {
            fireInterval = 0.5f;
        }
        shotAnimation = false;
        shootingBlank = false;
        turretAnim = GetComponent<Animator>();
        // Initial sway phase. For example, fireDelay 1 and fireInterval 1 give 0.65π, an angle of
        // about cos(0.65π) × 45 ≈ -20°.
        rotationIncrement = ((fireDelay - 0.35f) / fireInterval) * Mathf.PI;
        shootTimer = Time.time + fireInterval + fireDelay;

        // Each direction places the spawn point half a unit from the center on that side and aims
        // the bullet outward.
        switch (shootDir.ToString())
        {
            case "up":
                bulletOrigin = new Vector3(0, 0.5f, 0);
                bulletDirection = new Vector3(0, 1, 0);
                break;
            case "down":
                bulletOrigin = new Vector3(0, -0.5f, 0);
                bulletDirection = new Vector3(0, -1, 0);
                break;
            case "left":
                bulletOrigin = new Vector3(-0.5f, 0, 0);
                bulletDirection = new Vector3(-1, 0, 0);
                break;
            case "right":
                bulletOrigin = new Vector3(0.5f, 0, 0);
                bulletDirection = new Vector3(1, 0, 0);
                break;
        }
    }

    public void FixedUpdate()
    {
        //Timer for the little tracking animation
        transform.eulerAngles = new Vector3(0, 0, Mathf.Cos(rotationIncrement) * 45);
        // Advances π every fireInterval seconds, so a full left-right-left swing takes two
        // intervals.
        rotationIncrement += (Mathf.PI / (fireInterval)) * Time.deltaTime;

        // shotAnimation stops a second coroutine from starting while a shot is pending.
        if (shootTimer < Time.time && !shotAnimation)
        {
            shotAnimation = true;
            StartCoroutine("fireProjectile");
        }
    }

    IEnumerator fireProjectile()
    {
        shootingBlank = false;
        // The next shot is timed from now rather than from the old timer.
        shootTimer = Time.time + fireInterval;
        turretAnim.SetTrigger("fireAnim");

        yield return new WaitForSeconds(0.25f);

        //Spawn a projectile
        if (_AC.unlockAudioCount < 15)
        {
            _AC.unlockAudioCount += 3;
            this._AC.playSound(this._AC.turretFire, Vector3.Distance(transform.position, playerObject.transform.position));
        }
        if (!shootingBlank)
        {
            GameObject tempBullet = Instantiate(projectileObject, transform.position + bulletOrigin, Quaternion.identity);
            tempBullet.GetComponent<DumbProjectileController>().bulletDir = bulletDirection;
            tempBullet.transform.parent = GameObject.Find("GameController").transform;
        }
        shootingBlank = false;
        shotAnimation = false;
    }

    /// <summary>
    /// Postpones the next shot by f seconds; a negative value brings it forward.
    /// </summary>
    public void increaseShootTimer(float f)
    {
        shootTimer += f;
    }

    /// <summary>
    /// Changes both the sway speed and later scheduling; unlike Start, it does not clamp to 0.5.
    /// </summary>
    public void setFireInterval(float f)
    {
        fireInterval = f;
    }

    public void resetShootTimer()
    {
        shootTimer = Time.time + fireInterval + fireDelay;
    }
}
