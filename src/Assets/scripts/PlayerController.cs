/*
 * Moves the player one fixed step per GCFixedUpdate call. It first rides a moving block it stands
 * on, then jumps and turns if asked, and adds input, gravity and any beam push. It moves along x
 * and then y, casting rays from the leading edge so that solids stop it at their faces. Short
 * casts from all four edges then find what each edge touches. touchObject judges every touched
 * object by the colour of the edge it meets. A jump turns the edge colours a quarter turn, so the
 * same block can be safe or deadly depending on how the player has turned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    [System.Serializable]
    public struct EdgeColors
    {
        public string top, right, bottom, left;
    }

    public LayerMask collisionMask;
    /// <summary>
    /// These strings are compared with HazardBlock.hazardColorString and with the enemies' colour
    /// values through ToString, so they must be the same colour words.
    /// </summary>
    public EdgeColors edgeColors = new EdgeColors { top = "red", right = "blue", bottom = "yellow", left = "green" };
    public float moveSpeed = 0.15f;     //units per fixed step
    public float gravity = 1f;          //its sign is the way down: below 0 the player falls up
    public float jumpPower = 0.35f;     //0: no leap, only the turn
    public bool rotateCounterclockwise;
    [HideInInspector]
    public bool hittingBeam;            //set by BeamController
    [HideInInspector]
    public Vector3 beamVelocity;        //the beam's push, set by BeamController
    [HideInInspector]
    public bool playerAirborne = true;  //until it is first found standing

    private _AC _AC;
    private _GC _GC;
    private LevelController levelController;
    private BoxCollider2D objectCollider;
    private Animator playerAnimator;
    private Transform playerSprite;
    private Vector3 velocity;
    private float playerRotation;
    /// <summary>
    /// Indexed 0 top, 1 right, 2 bottom, 3 left, the same order as sideDirections, sideNames and
    /// the array that edges() returns.
    /// </summary>
    private Transform[] touching;           //solid touching each edge: top, right, bottom, left
    /// <summary>
    /// Separates a fresh touch from one held since the last step, so wall sounds, enemy kills and
    /// boss hits fire once per touch rather than every step.
    /// </summary>
    private List<Transform> lastContacts;   //everything touched last step

    private static readonly Vector2[] sideDirections = { Vector2.up, Vector2.right, Vector2.down, Vector2.left };
    private static readonly string[] sideNames = { "top", "right", "bottom", "left" };
    /// <summary>
    /// skin: the casts start this far outside the edge. contactDistance: how far an edge looks for
    /// things it touches. maxFallSpeed: the cap on the size of velocity.y per step, before a beam's
    /// push is added.
    /// </summary>
    private const float skin = 0.001f, contactDistance = 0.05f, maxFallSpeed = 0.6f;

    void Start()
    {
        _AC = _AC.instance;
        _GC = _GC.instance;
        levelController = FindObjectOfType<LevelController>();
        objectCollider = GetComponent<BoxCollider2D>();
        playerAnimator = GetComponent<Animator>();
        playerSprite = transform.Find("SpriteHolder/PlayerSprite");
        touching = new Transform[4];
        lastContacts = new List<Transform>();
    }

    public void GCFixedUpdate()
    {
        // With gravity -1, down is +1 and groundSide is 0, so the top edge becomes the ground. Any
        // gravity of 0 or more keeps the bottom edge (2) as the ground.
        float down = (gravity < 0) ? 1 : -1;
        int groundSide = (down < 0) ? 2 : 0;

        //ride a moving block
        HazardBlock groundBlock = touching[groundSide] ? touching[groundSide].GetComponent<HazardBlock>() : null;
        // touching still holds the previous step's contacts here, so the ride uses the block found
        // standing under the player last step.
        if (groundBlock && groundBlock.isMoving) {
            moveAlong(true, groundBlock.currentVelocity.x);
            moveAlong(false, groundBlock.currentVelocity.y);
        }

        // Jumping is allowed only when the last step found ground, and it uses InputPress, so
        // holding the key does not repeat the jump.
        if (_IN.InputPress["JUMP"] && !playerAirborne) {
            playerJump(down);
        }

        // Horizontal speed is rebuilt every step, so there is no sideways momentum. Pressing both
        // keys gives 0.
        velocity.x = 0;
        if (_IN.InputDown["LEFT"]) velocity.x -= moveSpeed;
        if (_IN.InputDown["RIGHT"]) velocity.x += moveSpeed;
        // For example, with gravity 1 and fixedDeltaTime 0.02, velocity.y drops by 0.02 each step
        // until it reaches -0.6.
        velocity.y = Mathf.Clamp(velocity.y + down * Mathf.Abs(gravity) * Time.fixedDeltaTime, -maxFallSpeed, maxFallSpeed);
        if (!hittingBeam) {
            beamVelocity = Vector3.zero;   //the beam let go
        }
        // The x part of the push is overwritten next step, but the y part stays in velocity.y and
        // builds up from step to step until a solid zeroes it.
        velocity += beamVelocity;

        //move sideways, then up or down, stopped by solids
        moveAlong(true, velocity.x);
        if (velocity.y != 0) {
            int side = (velocity.y > 0) ? 0 : 2;
            // A stop on the ground side while airborne counts as a landing. A stop on the far side
            // counts as a bonk only if that edge was not already touching, so pressing against a
            // ceiling does not bonk every step. Either way the vertical speed resets.
            if (moveAlong(false, velocity.y)) {
                if (side == groundSide && playerAirborne) {
                    _AC.playSound(_AC.playerLand);
                } else if (side != groundSide && !touching[side]) {
                    _AC.playSound(_AC.playerBonk);
                }
                velocity.y = 0;
            }
        }

        //contacts, judged by the edge that touches
        List<Transform> contacts = new List<Transform>();
        // A transform seen from several edges is handled once, by the first side in top, right,
        // bottom, left order. Nothing is handled once gameActive is false, which also leaves
        // lastContacts empty.
        for (int side = 0; side < 4; side++) {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            RaycastHit2D solidCast = castSide(side, contactDistance, hits);
            touching[side] = solidCast ? solidCast.transform : null;
            foreach (RaycastHit2D hit in hits) {
                if (levelController.gameActive && !contacts.Contains(hit.transform)) {
                    contacts.Add(hit.transform);
                    touchObject(hit.transform, side, !lastContacts.Contains(hit.transform));
                }
            }
        }
        lastContacts = contacts;
        // The new ground state is what the next step uses for jumping and for the landing sound.
        playerAirborne = !touching[groundSide];
        playerAnimator.SetBool("playerLeftWall", touching[3] != null);
        playerAnimator.SetBool("playerRightWall", touching[1] != null);
    }

    void playerJump(float down)
    {
        // The jump goes against gravity: with normal gravity, velocity.y becomes +jumpPower.
        velocity.y = -down * jumpPower;

        //turn 90 degrees, the edges' colours turn with the player
        playerRotation += rotateCounterclockwise ? 90 : -90;
        playerSprite.eulerAngles = new Vector3(0, 0, playerRotation);
        string[] e = edges();
        int turn = rotateCounterclockwise ? 1 : 3;
        // With edges red, blue, yellow, green (top, right, bottom, left), a clockwise turn (turn
        // 3) takes top from the old left: green, red, blue, yellow. A counterclockwise turn (turn
        // 1) takes top from the old right: blue, yellow, green, red.
        edgeColors = new EdgeColors { top = e[turn], right = e[(turn + 1) % 4], bottom = e[(turn + 2) % 4], left = e[(turn + 3) % 4] };

        _GC.addRotation();
        foreach (jumpLimiter limiter in FindObjectsOfType<jumpLimiter>()) {
            limiter.triggerRotation();
        }
        _AC.playSound(_AC.playerJump);
        _AC.playSound(_AC.playerRotate);
    }

    //what an edge does to what it touches
    void touchObject(Transform t, int side, bool newContact)
    {
        // side is the index of the player's edge that found t.
        string edgeColor = edges()[side];

        HazardBlock block = t.GetComponent<HazardBlock>();
        if (block) {
            // Gray never harms and never plays a sound. A block of any other colour kills unless
            // the touching edge has the same colour, and a match plays a sound only on first
            // contact.
            if (block.hazardColorString == "gray") return;
            if (block.hazardColorString != edgeColor) {
                playerDie();
            } else if (newContact) {
                playWallSound(edgeColor);
            }
            return;
        }

        //enemies and bosses: the side facing the edge must match it
        string[] colors = null;
        System.Action<string> bossHit = null;
        EnemyController enemy = t.GetComponent<EnemyController>();
        Boss1Controller boss1 = t.GetComponent<Boss1Controller>();
        Boss2Controller boss2 = t.GetComponent<Boss2Controller>();
        Boss3Controller boss3 = t.GetComponent<Boss3Controller>();
        Boss4Controller boss4 = t.GetComponent<Boss4Controller>();
        if (enemy) colors = sideColors(enemy.topColor, enemy.rightColor, enemy.bottomColor, enemy.leftColor);
        if (boss1) { colors = sideColors(boss1.topColor, boss1.rightColor, boss1.bottomColor, boss1.leftColor); bossHit = boss1.bossHit; }
        if (boss2) { colors = sideColors(boss2.topColor, boss2.rightColor, boss2.bottomColor, boss2.leftColor); bossHit = boss2.bossHit; }
        if (boss3) { colors = sideColors(boss3.topColor, boss3.rightColor, boss3.bottomColor, boss3.leftColor); bossHit = boss3.bossHit; }
        if (boss4) { colors = sideColors(boss4.topColor, boss4.rightColor, boss4.bottomColor, boss4.leftColor); bossHit = boss4.bossHit; }
        if (colors != null) {
            // The enemy's side that faces the player's edge is the opposite one. The player's
            // bottom edge (2) meets the enemy's top (0).
            int facing = (side + 2) % 4;
            // A mismatch kills on every step of contact. A match on a new contact hits a boss on
            // the named side, or otherwise kills a plain enemy.
            if (colors[facing] != edgeColor) {
                playerDie();
            } else if (newContact && bossHit != null) {
                bossHit(sideNames[facing]);
            } else if (newContact) {
                enemy.StartCoroutine("enemyDeath");
                // enemyCount is static and lowered before the check, so checkIfAllEnemiesDefeated
                // sees this enemy as gone.
                EnemyController.enemyCount--;
                levelController.checkIfAllEnemiesDefeated();
                AchievementPainbow painbow = FindObjectOfType<AchievementPainbow>();
                if (painbow) {
                    painbow.enemyDie(t.name);
                }
            }
            return;
        }

        // The handlers below do not return, so one object carrying several of these components
        // triggers each of them.
        KeyController key = t.GetComponent<KeyController>();
        if (key) {
            key.destroyObject();
            // A key opens every lock whose lockInt matches, not just the first.
            foreach (LockController lockScript in FindObjectsOfType<LockController>()) {
                if (lockScript.lockInt == key.keyInt) {
                    lockScript.unlock();
                }
            }
            _AC.playSound(_AC.getKey);
        }

        CollectibleController collectible = t.GetComponent<CollectibleController>();
        if (collectible) {
            _GC.collectibleObtained(collectible.collectIndex);
            collectible.destroyObject();
            _AC.playSound(_AC.getCollectible);
        }

        teleporterController teleporter = t.GetComponent<teleporterController>();
        if (teleporter) {
            // The player goes to the first teleporter whose teleportIndex equals
            // teleportDestination and keeps its own z. If none matches, nothing happens.
            foreach (teleporterController destination in FindObjectsOfType<teleporterController>()) {
                if (destination.teleportIndex == teleporter.teleportDestination) {
                    transform.position = new Vector3(destination.transform.position.x, destination.transform.position.y, transform.position.z);
                    destination.disableCollider();
                    _AC.playSound(_AC.portal);
                    break;
                }
            }
        }

        GoalController goal = t.GetComponent<GoalController>();
        // A closed goal does nothing. It is not solid, so the player passes through it.
        if (goal && goal.gateOpen) {
            _AC.playSound(_AC.levelWin);
            levelController.winLevel();
        }

        if (t.gameObject.tag == "Projectile") {
            playerDie();
        }
    }

    //pickups, teleporters, the goal and shots are passed through
    bool isSolid(Transform t)
    {
        // castSide looks through these. Any other collider on collisionMask, blocks and enemies
        // included, stops movement.
        return !(t.GetComponent<KeyController>() || t.GetComponent<CollectibleController>() || t.GetComponent<teleporterController>()
            || t.GetComponent<GoalController>() || t.gameObject.tag == "Projectile");
    }

    //moves along one axis until a solid stops it at its face; returns that solid
    RaycastHit2D moveAlong(bool sideways, float amount)
    {
        // A zero move needs no cast and returns an empty hit, which counts as false.
        if (amount == 0) return new RaycastHit2D();
        RaycastHit2D cast = castSide(sideways ? (amount > 0 ? 1 : 3) : (amount > 0 ? 0 : 2), Mathf.Abs(amount), null);
        if (cast) {
            // The distance is measured from the cast origin, skin beyond the edge, so the player
            // stops with a 0.001 gap. The next contact cast, reaching 0.05, still finds that face.
            amount = cast.distance * Mathf.Sign(amount);
        }
        transform.position += sideways ? new Vector3(amount, 0, 0) : new Vector3(0, amount, 0);
        return cast;
    }

    //rays no more than 0.1 apart from just outside one edge of the player; returns the closest solid, hits gets everything on the way
    RaycastHit2D castSide(int side, float distance, List<RaycastHit2D> hits)
    {
        Vector2 dir = sideDirections[side];
        Vector2 along = new Vector2(dir.y, -dir.x);
        Vector2 size = objectCollider.bounds.size;
        float reach = (side % 2 == 0) ? size.y / 2 : size.x / 2;
        // The rays are pulled in 0.05 from each corner, so casts from one edge do not graze a
        // solid lying flush against the neighbouring edge. For a 1-wide edge the rays run from
        // 0.45 left of the middle to 0.45 right of it, about 0.1 apart.
        float spread = ((side % 2 == 0) ? size.x / 2 : size.y / 2) - 0.05f;
        int gaps = Mathf.Max(1, Mathf.CeilToInt(spread * 2 / 0.1f));
        RaycastHit2D closest = new RaycastHit2D();
        for (int i = 0; i <= gaps; i++) {
            Vector2 origin = (Vector2)objectCollider.bounds.center + dir * (reach + skin) + along * (spread * (2f * i / gaps - 1));
            List<Collider2D> passed = new List<Collider2D>();
            RaycastHit2D hit;
            // Each passable hit is recorded and its collider switched off, so the next raycast
            // reports what lies behind it. The loop ends at the first solid or when nothing more
            // is hit. The loop below switches every passed collider back on before the next ray.
            // One passable object can appear in hits once per ray, and the contact pass removes
            // the duplicates.
            while ((hit = Physics2D.Raycast(origin, dir, distance, collisionMask)) && !isSolid(hit.transform)) {
                if (hits != null) hits.Add(hit);
                hit.collider.enabled = false;   //look through it, on again below
                passed.Add(hit.collider);
            }
            foreach (Collider2D c in passed) {
                c.enabled = true;
            }
            if (hit) {
                // The stopping solid also goes into hits, so touchObject still judges blocks and
                // enemies.
                if (hits != null) hits.Add(hit);
                if (!closest || hit.distance < closest.distance) closest = hit;
            }
        }
        return closest;
    }

    string[] edges()
    {
        return new string[] { edgeColors.top, edgeColors.right, edgeColors.bottom, edgeColors.left };
    }

    string[] sideColors(object top, object right, object bottom, object left)
    {
        // Enemy colours arrive as whatever type the enemy uses and are compared by their ToString
        // names.
        return new string[] { top.ToString(), right.ToString(), bottom.ToString(), left.ToString() };
    }

    void playWallSound(string color)
    {
        AudioClip clip = null;
        switch (color) {
            case "red": clip = levelController.redWallSFX; break;
            case "blue": clip = levelController.blueWallSFX; break;
            case "yellow": clip = levelController.yellowWallSFX; break;
            case "green": clip = levelController.greenWallSFX; break;
        }
        if (clip) {
            _AC.playSound(clip);
        }
    }

    public float getPlayerRotation()
    {
        return playerRotation;
    }

    public string playerGroundObjectName()
    {
        // Picks the ground edge by the same rule as groundSide in GCFixedUpdate.
        Transform ground = touching[(gravity < 0) ? 0 : 2];
        return ground ? ground.name : "";
    }

    public bool isTouchingWalls()
    {
        foreach (Transform t in touching) {
            if (t) return true;
        }
        return false;
    }

    public void playerDie()
    {
        // Setting gameActive false also stops the contact pass, so later contacts in the same step
        // cannot kill or win again.
        if (!levelController.gameActive) return;    //once a life
        levelController.gameActive = false;
        _AC.playPlayerDie();
        levelController.loseLevel();
    }
}
