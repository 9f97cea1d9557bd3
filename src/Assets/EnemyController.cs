/*
 * Drives a walking enemy with a colored sprite on each of its four sides. Start counts the enemy,
 * caches its collider and builds the side sprites. After that, the enemy moves only when an
 * outside caller invokes GCFixedUpdate, which walks it, turns it at ledges and walls, applies
 * gravity and lets it ride moving hazard blocks. enemyDeath is a coroutine: it swaps the sprites
 * for particle clouds tinted from the side colors that loadEnemySprites stored, and it halts
 * movement through isAlive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{

    public LayerMask collisionMask;
    public EnemyColor topColor, rightColor, bottomColor, leftColor;
    public GameObject redSprite, CBredSprite;
    public GameObject blueSprite, CBblueSprite;
    public GameObject yellowSprite, CByellowSprite;
    public GameObject greenSprite, CBgreenSprite;
    public GameObject blackSprite, whiteSprite;
    public GameObject deathParticleSystem;
    private _AC _AC;
    private _GC _GC;

    private BoxCollider2D objectCollider;
    private Vector3 velocity;
    public float enemySpeed = 0.25f;
    public float gravity = 0.9f;

    private GameObject[] enemySprites = new GameObject[4];
    private GameObject[] deathParticles = new GameObject[4];
    /// <summary>
    /// Side color names, clockwise from the top (0 top, 1 right, 2 bottom, 3 left); enemyDeath
    /// reads them by the same index it gives its particle clouds.
    /// </summary>
    private string[] sideColors = new string[4];
    private bool facingRight = true;
    private bool isAlive = true;
    /// <summary>
    /// Stays true until the first ground contact, so a freshly placed enemy that is still falling
    /// does not flip direction every step for lack of ground under its leading edge.
    /// </summary>
    private bool justSpawned = true;
    /// <summary>
    /// Shared by every enemy; each Start adds one.
    /// </summary>
    public static int enemyCount = 0;

    public enum EnemyColor {
        red,
        blue,
        yellow,
        green,
        black
    }
    
    void Start()
    {
        _GC = FindObjectOfType<_GC>();
        _AC = _AC.instance;
        enemyCount++;
        objectCollider = GetComponent<BoxCollider2D>();
        loadEnemySprites();
    }

    public void GCFixedUpdate() {
        // Horizontal speed is rebuilt from zero each step, while vertical speed carries over so
        // that gravity accumulates.
        velocity.x = 0;
        if (isAlive) {
            // Probes 1.1 units down from just past the leading edge, so the enemy turns back at a
            // ledge instead of walking off it.
            Vector3 raycastOffsetLeft = new Vector3((objectCollider.bounds.size.x / 2) + 0.05f, 0, 0) * ((facingRight) ? 1 : -1);
            RaycastHit2D groundCheckRaycast = Physics2D.Raycast(transform.position+raycastOffsetLeft, Vector2.down, 1.1f, collisionMask);
            if (!groundCheckRaycast && !justSpawned) {
                facingRight = !facingRight;
            }


            Vector3 raycastOffsetRight = new Vector3((objectCollider.bounds.size.x / 2) + 0.001f, 0, 0) * ((facingRight) ? 1 : -1);
            // Looks ahead in the facing direction only as far as one step of enemySpeed, so a wall
            // is caught before the move would reach it.
            RaycastHit2D wallCastRight = Physics2D.Raycast(transform.position + raycastOffsetRight, Vector2.right * ((facingRight) ? 1 : -1), enemySpeed, collisionMask);

            if (wallCastRight) {
                velocity.x = wallCastRight.distance;
                facingRight = !facingRight;
            }

        
            velocity.y -= gravity * Time.deltaTime;

            Vector3 raycastOffsetBottom = new Vector3(0, (objectCollider.bounds.size.y / 2) + 0.001f, 0);
            // The ray starts just below the collider and is only as long as this step's fall, so
            // ground is found only if it would be reached during this step.
            RaycastHit2D groundCastBottom = Physics2D.Raycast(transform.position - raycastOffsetBottom, Vector2.down, Mathf.Abs(velocity.y), collisionMask);

            if (groundCastBottom) {
                justSpawned = false;
                // Any result under 0.001, negative ones included, becomes zero. With a 1-unit-tall
                // collider the offset is 0.501, so a hit at 0.1 gives -0.401, which is clamped to
                // 0 and ends the fall.
                velocity.y = groundCastBottom.distance - raycastOffsetBottom.y;
                if (velocity.y < 0.001f) {
                    velocity.y = 0;
                }
                //check for floating blocks
                HazardBlock hazardBlock = groundCastBottom.transform.GetComponent<HazardBlock>();
                if (hazardBlock.isMoving) {
                    // Replaces the whole velocity with the block's, so the enemy is carried along
                    // and then walks on top of that motion.
                    velocity = hazardBlock.currentVelocity;
                }
            }

            velocity.x += enemySpeed * ((facingRight) ? 1 : -1);

            transform.position += velocity;
        }
       

    }


    void loadEnemySprites() {
        // Reads the sides in the order top, left, bottom, right. Sprite i is turned i*90 degrees,
        // and the stored color lands at its clockwise index in sideColors.
        for(int i=0;i<4;i++) {
            string side;
            switch (i) {
                case 0:
                    side = topColor.ToString();
                    sideColors[0] = side;
                    break;
                case 1:
                    side = leftColor.ToString();
                    sideColors[3] = side;
                    break;
                case 2:
                    side = bottomColor.ToString();
                    sideColors[2] = side;
                    break;
                case 3:
                    side = rightColor.ToString();
                    sideColors[1] = side;
                    break;
                default:
                    side = "black";
                    break;
            }
            GameObject tempGO;
            // Matches on the enum name. Each named color uses its color-blind variant only when a
            // _GC was found and its colorBlindMode is on.
            switch (side) {
                case "black":
                    tempGO = blackSprite;
                    break;
                case "red":
                    if ((_GC) && _GC.colorBlindMode) {
                        tempGO = CBredSprite;
                    } else {
                        tempGO = redSprite;
                    }
                    break;
                case "green":
                    if ((_GC) && _GC.colorBlindMode) {
                        tempGO = CBgreenSprite;
                    } else {
                        tempGO = greenSprite;
                    }
                    break;
                case "blue":
                    if ((_GC) && _GC.colorBlindMode) {
                        tempGO = CBblueSprite;
                    } else {
                        tempGO = blueSprite;
                    }
                    break;
                case "yellow":
                    if ((_GC) && _GC.colorBlindMode) {
                        tempGO = CByellowSprite;
                    } else {
                        tempGO = yellowSprite;
                    }
                    break;
                default:
                    tempGO = blackSprite;
                    break;
            }
            enemySprites[i] = Instantiate(tempGO);
            enemySprites[i].transform.parent = transform;
            // Parented and placed 0.02 below the enemy's center, so the sprite follows the enemy
            // from then on.
            enemySprites[i].transform.position = transform.position + (Vector3.down * 0.02f);
            enemySprites[i].transform.eulerAngles = new Vector3(0, 0, i * 90);
        }
    }

    public IEnumerator enemyDeath() {
        _AC.playEnemyDie();
        // A white flash placed 0.1 nearer on z than the enemy; it is removed two physics steps
        // later.
        GameObject tempGO = Instantiate(whiteSprite, transform.position-new Vector3(0,0,0.1f), Quaternion.identity);


        for(int i = 0;i < 4;i++) {
            deathParticles[i] = Instantiate(deathParticleSystem, transform.position, Quaternion.identity);
            deathParticles[i].transform.parent = transform;
            // Cloud i points along (i-1)*90 degrees and is tinted by sideColors[i], so each burst
            // takes the color of the side it faces.
            deathParticles[i].transform.eulerAngles = new Vector3((i-1)*90,90,0);
            Renderer tempRender = deathParticles[i].GetComponent<Renderer>();
            switch (sideColors[i]) {
                case "red":
                    tempRender.material = _GC.redParticle;
                    break;
                case "blue":
                    tempRender.material = _GC.blueParticle;
                    break;
                case "green":
                    tempRender.material = _GC.greenParticle;
                    break;
                case "yellow":
                    tempRender.material = _GC.yellowParticle;
                    break;
                case "black":
                    tempRender.material = _GC.blackParticle;
                    break;
                default:
                    tempRender.material = _GC.redParticle;
                    break;
            }
            Destroy(enemySprites[i]);
        }
        Destroy(GetComponent<BoxCollider2D>());
        // Without the collider and with isAlive false, GCFixedUpdate no longer moves the body, and
        // other colliders stop meeting it.
        isAlive = false;
        
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        Destroy(tempGO);

        for (int i = 0; i < 4; i++) {
            ParticleSystem tempPS = deathParticles[i].GetComponent<ParticleSystem>();
            var tempEmission = tempPS.emission;
            // Zero emission stops new particles while the ones already emitted live on.
            tempEmission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
        }

        float currentTime = Time.time;
        while(Time.time < currentTime + 2f) {
            foreach(GameObject particleCloud in deathParticles) {
                particleCloud.transform.position += velocity;
            }
            // The clouds drift by the last movement step, slowed by 5% each physics step; after 50
            // steps about 7.7% of it remains.
            velocity *= 0.95f;
            yield return new WaitForFixedUpdate();
        }

        foreach(GameObject particleCloud in deathParticles) {
            Destroy(particleCloud);
        }
        // Destroys only this component; the GameObject and its flash are not destroyed here.
        Destroy(this);


    }
}
