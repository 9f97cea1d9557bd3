/*
 * Moves a projectile in a straight line each physics step and ends it when it hits a solid hazard
 * block. The turret sets bulletDir after spawning it, and bulletSpeed is the distance per fixed
 * step. Each step casts a circle along that step's motion, and hits are ignored for the first five
 * steps. killProjectile stops the particle emission, hides the mesh and collider, spawns an
 * explosion and destroys itself after a delay so its particles can finish.
 */
using UnityEngine;

public class DumbProjectileController : MonoBehaviour
{
    private _GC _GC;
    private _AC _AC;

    public LayerMask collisionMask;
    /// <summary>
    /// Set by DumbTurretController immediately after Instantiate.
    /// </summary>
    [HideInInspector] public Vector3 bulletDir;
    public float bulletSpeed;
    public GameObject projectileExplosion;

    private bool isActive;
    /// <summary>
    /// Counts down every fixed step; while it is above zero, hits are ignored so a new projectile
    /// can clear the turret that fired it.
    /// </summary>
    private int immunityFrames;
    private int scriptRegistryNumber;
    private LevelController levelController;
    private Vector3 velocity;
    private GameObject particleObject;
    private Transform particleSprite;
    private GameObject playerObject;

    // Start is called before the first frame update
    void Start()
    {
        this._GC = _GC.instance;
        this._AC = _AC.instance;

        // Located by its clone name; only used to measure the distance for the explosion sound.
        playerObject = GameObject.Find("PlayerObject(Clone)");
        isActive = true;
        immunityFrames = 5;
        levelController = GameObject.Find("GameController").GetComponent<LevelController>();
        particleSprite = this.transform.Find("ProjectileSprite");

        ParticleSystem fire = GetComponentInChildren<ParticleSystem>();
        if (_GC.instance && _GC.instance.colorBlindMode)
        {
            Renderer ParticleRenderer = fire.GetComponent<Renderer>();
            ParticleRenderer.material = this._GC.CB_blackParticle;
        }
    }

    void FixedUpdate()
    {
        //Projectile - moves in a straight line, killed on collision with blocks
        if (isActive && levelController.gameActive)
        {
            // Not scaled by time, so the projectile covers bulletSpeed units every fixed step.
            velocity = bulletDir * bulletSpeed;
            particleSprite.eulerAngles += new Vector3(0f, 0f, 5f);

            // Sweeps a 0.35-radius circle over the full distance of this step, so blocks are found
            // before the move below.
            RaycastHit2D hitInfo = Physics2D.CircleCast(transform.position, 0.35f, velocity, velocity.magnitude, collisionMask);
            if (hitInfo && immunityFrames == 0)
            {
                HazardBlock tempBlock = hitInfo.transform.GetComponent<HazardBlock>();
                // Gray and black blocks always stop the projectile; other colors stop it only when
                // the block is more than half opaque.
                if (tempBlock.hazardColorString == "gray" || tempBlock.hazardColorString == "black" || tempBlock.blockAlpha.a > 0.5f)
                {
                    killProjectile(hitInfo.point);
                }
            }
            // The move still happens on the step that kills the projectile.
            transform.Translate(velocity);
        }
        if (immunityFrames > 0)
        {
            immunityFrames--;
        }
    }

    public void killProjectile(Vector2 explosion)
    {
        isActive = false;
        var fire = GetComponentInChildren<ParticleSystem>();
        var em = fire.emission;
        GetComponentInChildren<MeshRenderer>().enabled = false;
        GetComponentInChildren<BoxCollider2D>().enabled = false;
        // Setting the emission rate to zero lets the particles already emitted fade out instead of
        // vanishing.
        em.rateOverTime = new ParticleSystem.MinMaxCurve(0f);
        var tempPower = Instantiate(projectileExplosion, explosion, Quaternion.identity);
        tempPower.transform.parent = this.transform.parent;
        

        if (_GC.instance && _GC.instance.colorBlindMode)
        {
            var fireTemp = tempPower.GetComponentInChildren<ParticleSystem>();
            Renderer ParticleRenderer = fireTemp.GetComponent<Renderer>();
            ParticleRenderer.material = this._GC.CB_blackParticle;
        }

        // The sound shares the _AC.unlockAudioCount budget with the turrets; each sound adds 3, so
        // starting from zero five sounds fit under the cap of 15.
        if (_AC.unlockAudioCount < 15)
        {
            _AC.unlockAudioCount += 3;
            this._AC.playSound(this._AC.projectileExplode, Vector2.Distance(transform.position, playerObject.transform.position));
        }
        Destroy(tempPower, 2f);
        
        // The longer delay than the explosion's 2 s leaves time for the trail to fade after the
        // mesh is hidden.
        Destroy(gameObject, 4f);
    }
}
