/*
 * Builds a colored beam emitter in Start: rotation, ray direction, a child wave mesh, three
 * particle systems, a background tile, and materials and a loop sound chosen by beamColor.
 * GCFixedUpdate is not a Unity message and depends on the fields Start sets. It casts two parallel
 * rays straddling the beam and lets them pass through half-transparent colored hazard blocks. It
 * then sizes the mesh, particles and colorblind overlay to the nearer hit. When that hit is the
 * Player, it kills the player on a color mismatch; on first contact it starts a sound loop and
 * adds a push, with hittingPlayer carrying the contact across steps.
 */
using UnityEngine;

public class BeamController : MonoBehaviour
{
    private _GC _GC;
    private _AC _AC;

    /// <summary>
    /// Member names matter: beamColor.ToString() is compared as a string with the player's edge
    /// colors and with "black", so renaming a member changes behavior.
    /// </summary>
    public enum BeamColor { gray, red, blue, yellow, green, black };

    /// <summary>
    /// Start rotates the emitter from this value so that its local +y points along the beam, and
    /// later code relies on that.
    /// </summary>
    public enum BeamDirection { up, right, down, left };
    public BeamColor beamColor;
    public BeamDirection beamDirection;

    /// <summary>
    /// Cached name of beamColor, compared each contact step with playerScript.edgeColors and with
    /// "black" to skip the sound.
    /// </summary>
    private string beamColorString;

    public GameObject beamTileBG;
    public GameObject beamObject;
    private GameObject beamVisual;
    /// <summary>
    /// Unit vector along the beam, in world space; it is also used to place particleEnd and to push
    /// the player.
    /// </summary>
    private Vector3 raycastDirection;
    /// <summary>
    /// Perpendicular offset of 0.3, added for the first ray and subtracted for the second, so the
    /// two rays run 0.6 apart across the beam.
    /// </summary>
    private Vector3 raycastOffset;

    public GameObject beamColorblindOverlay;
    private MeshRenderer beamColorblindOverlayMesh;
    private Renderer beamColorblindOverlayRenderer;
    /// <summary>
    /// True for down and left, where the overlay extends along the negative axis and needs the
    /// extra one-unit shift in GCFixedUpdate.
    /// </summary>
    private bool colorblindMeshFlip;
    /// <summary>
    /// True for up and down, selecting the y-axis overlay layout in GCFixedUpdate; false selects
    /// the x-axis layout.
    /// </summary>
    private bool colorblindVertical;

    private MeshRenderer beamMesh;
    private Material beamMaterial;
    private Material particleMaterial;
    private WaveController beamScript;

    public GameObject beamParticleStart;
    private GameObject particleStart;

    public GameObject beamParticleMiddle;
    private GameObject particleMid;
    private ParticleSystem particleMidParticleSystem;

    public GameObject beamParticleEnd;
    private GameObject particleEnd;

    public LayerMask layerMask;

    /// <summary>
    /// True from the first step the nearer ray hits the Player until the first step it does not. It
    /// keeps the sound start and the velocity push to once per contact.
    /// </summary>
    private bool hittingPlayer = false;
    /// <summary>
    /// Remembered at contact start so hittingBeam can be cleared on that player when contact ends.
    /// </summary>
    private GameObject playerObject;

    private LevelController levelController;
    private AudioClip beamSound;
    /// <summary>
    /// Value returned by _AC.playSoundLoop, handed back to _AC.stopSoundLoop when contact ends or
    /// the player dies.
    /// </summary>
    private int beamSoundIndex;

    void Start()
    {
        _GC = _GC.instance;
        _AC = _AC.instance;
        // Requires an object named "GameController" with a LevelController; its beam sound clips
        // and gameActive flag are read later.
        levelController = GameObject.Find("GameController").GetComponent<LevelController>();

        // Example: "right" rotates 270 degrees about z, casts along +x and offsets the rays by 0.3
        // in y.
        switch (beamDirection.ToString())
        {
            case "up":
                transform.Rotate(new Vector3(0, 0, 0));
                raycastDirection = new Vector3(0, 1, 0);
                raycastOffset = new Vector3(0.3f, 0, 0);
                colorblindMeshFlip = false;
                colorblindVertical = true;
                break;
            case "right":
                transform.Rotate(new Vector3(0, 0, 270));
                raycastDirection = new Vector3(1, 0, 0);
                raycastOffset = new Vector3(0, 0.3f, 0);
                colorblindMeshFlip = false;
                colorblindVertical = false;
                break;
            case "down":
                transform.Rotate(new Vector3(0, 0, 180));
                raycastDirection = new Vector3(0, -1, 0);
                raycastOffset = new Vector3(0.3f, 0, 0);
                colorblindMeshFlip = true;
                colorblindVertical = true;
                break;
            case "left":
                transform.Rotate(new Vector3(0, 0, 90));
                raycastDirection = new Vector3(-1, 0, 0);
                raycastOffset = new Vector3(0, 0.3f, 0);
                colorblindMeshFlip = true;
                colorblindVertical = false;
                break;
            // No defined enum value reaches this branch. It matches "up" except that both
            // colorblind flags keep their default false.
            default:
                transform.Rotate(new Vector3(0, 0, 0));
                raycastDirection = new Vector3(0, 1, 0);
                raycastOffset = new Vector3(0.3f, 0, 0);
                break;
        }
        beamColorString = beamColor.ToString();

        //Beam mesh generation
        Vector3 beamVisualSpawn;
        Quaternion beamVisualRotation;
        Quaternion particleRotation;
        // Places the wave mesh 0.51 units out from the emitter center along the firing direction.
        // Separate rotations are chosen for the mesh, whose strip runs along its own x, and for
        // the particle prefabs.
        switch (beamDirection.ToString())
        {
            case "up":
                beamVisualSpawn = new Vector3(0, 0.51f, 0);
                beamVisualRotation = Quaternion.Euler(0, 0, 90);
                particleRotation = Quaternion.Euler(0, 0, 0);
                break;
            case "right":
                beamVisualSpawn = new Vector3(0.51f, 0, 0);
                beamVisualRotation = Quaternion.Euler(0, 0, 0);
                particleRotation = Quaternion.Euler(0, 0, 270);
                break;
            case "down":
                beamVisualSpawn = new Vector3(0, -0.51f, 0);
                beamVisualRotation = Quaternion.Euler(0, 0, 270);
                particleRotation = Quaternion.Euler(0, 0, 180);
                break;
            case "left":
                beamVisualSpawn = new Vector3(-0.51f, 0, 0);
                beamVisualRotation = Quaternion.Euler(0, 0, 180);
                particleRotation = Quaternion.Euler(0, 0, 90);
                break;
            default:
                beamVisualSpawn = new Vector3(0, 0.51f, 0);
                beamVisualRotation = Quaternion.Euler(0, 0, 90);
                particleRotation = Quaternion.Euler(0, 0, 0);
                break;
        }

        // Parented so it moves with the emitter; GCFixedUpdate later reads this object's position
        // as the ray origin.
        beamVisual = Instantiate(beamObject, transform.position + beamVisualSpawn, beamVisualRotation);
        beamVisual.transform.parent = transform;

        beamMesh = beamVisual.GetComponent<MeshRenderer>();
        beamScript = beamVisual.GetComponent<WaveController>();
        // Stays hidden until GCFixedUpdate finds a hit.
        beamMesh.enabled = false;

        //particles
        particleStart = Instantiate(beamParticleStart, transform.position + beamVisualSpawn - new Vector3(0, 0, 4), particleRotation);
        // particleStart sits at the beam's base shifted -4 on z. The middle and end systems start
        // at the emitter center, and GCFixedUpdate moves them every step.
        particleMid = Instantiate(beamParticleMiddle, transform.position, particleRotation);
        particleEnd = Instantiate(beamParticleEnd, transform.position, particleRotation);

        // All three become children, so their later localPosition values are in the emitter's
        // rotated space.
        particleStart.transform.parent = transform;
        particleMid.transform.parent = transform;
        particleEnd.transform.parent = transform;

        //colorblind overlay
        beamColorblindOverlayMesh = beamColorblindOverlay.GetComponent<MeshRenderer>();
        beamColorblindOverlayRenderer = beamColorblindOverlay.GetComponent<Renderer>();

        // The overlay renderer is only switched on here. A colorBlindMode change after Start does
        // not show it from this class, although GCFixedUpdate still lays it out.
        if (_GC && _GC.colorBlindMode)
        {
            beamColorblindOverlayMesh.enabled = true;
        }


        // Picks the beam and particle materials and the overlay texture by color, and the loop
        // sound from levelController. Gray has no case, so it takes the default black materials;
        // neither black nor gray gets a beamSound.
        switch (beamColorString)
        {
            case "black":
                beamMaterial = _GC.blackTexture;
                particleMaterial = _GC.blackParticle;

                if (_GC && _GC.colorBlindMode)
                {
                    beamColorblindOverlayMesh.material = _GC.CB_blackTexture;
                }

                break;
            case "blue":
                {
                    beamMaterial = _GC.blueTexture;
                    particleMaterial = _GC.blueParticle;

                    if (_GC && _GC.colorBlindMode)
                    {
                        beamColorblindOverlayMesh.material = _GC.CB_blueTexture;
                    }

                    beamSound = levelController.blueBeamSFX;
                    break;
                }
            case "green":
                beamMaterial = _GC.greenTexture;
                particleMaterial = _GC.greenParticle;

                if (_GC && _GC.colorBlindMode)
                {
                    beamColorblindOverlayMesh.material = _GC.CB_greenTexture;
                }

                beamSound = levelController.greenBeamSFX;
                break;
            case "red":
                beamMaterial = _GC.redTexture;
                particleMaterial = _GC.redParticle;

                if (_GC && _GC.colorBlindMode)
                {
                    beamColorblindOverlayMesh.material = _GC.CB_redTexture;
                }

                beamSound = levelController.redBeamSFX;
                break;
            case "yellow":
                beamMaterial = _GC.yellowTexture;
                particleMaterial = _GC.yellowParticle;

                if (_GC && _GC.colorBlindMode)
                {
                    beamColorblindOverlayMesh.material = _GC.CB_yellowTexture;
                }

                beamSound = levelController.yellowBeamSFX;
                break;
            default:
                beamMaterial = _GC.blackTexture;
                particleMaterial = _GC.blackParticle;

                if (_GC && _GC.colorBlindMode)
                {
                    beamColorblindOverlayMesh.material = _GC.CB_blackTexture;
                }

                break;
        }

        // A background tile is spawned at the emitter, 0.1 further along z, and gets the same beam
        // material so the tile and the beam share a color.
        GameObject curTile = Instantiate(beamTileBG, transform.position + new Vector3(0, 0, 0.1f), Quaternion.identity);
        curTile.transform.parent = transform;

        MeshRenderer curTileMesh;
        curTileMesh = curTile.GetComponent<MeshRenderer>();
        curTileMesh.material = beamMaterial;
        beamMesh.material = beamMaterial;

        ParticleSystem curParticle;
        curParticle = particleStart.GetComponent<ParticleSystem>();
        curParticle.GetComponent<Renderer>().material = particleMaterial;
        // The int overload of Random.Range gives 0 to 499, max excluded. Each system is
        // pre-simulated that many seconds with restart, so emitters start at different points of
        // their particle cycle.
        curParticle.Simulate(Random.Range(0, 500), true, true);
        curParticle.Play();

        curParticle = particleMid.GetComponent<ParticleSystem>();
        curParticle.GetComponent<Renderer>().material = particleMaterial;
        curParticle.Simulate(Random.Range(0, 500), true, true);
        curParticle.Play();

        curParticle = particleEnd.GetComponent<ParticleSystem>();
        curParticle.GetComponent<Renderer>().material = particleMaterial;
        curParticle.Simulate(Random.Range(0, 500), true, true);
        curParticle.Play();

        // Cached so GCFixedUpdate can resize the middle system's emission shape every step without
        // another lookup.
        particleMidParticleSystem = particleMid.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Does nothing while this component or its object is inactive, so hittingPlayer and any
    /// running sound loop keep their last state.
    /// </summary>
    public void GCFixedUpdate()
    {
        if (isActiveAndEnabled)
        {
            //Check loop
            int loopCounter;

            RaycastHit2D rHit1 = new RaycastHit2D();
            // Each pass casts 200 units from one side of the beam. A hit on a HazardBlock that is
            // not gray or black, with blockAlpha.a exactly 0.5, starts its removeCollider
            // coroutine and the ray is cast again. The player, names starting with "Enemy",
            // zero-distance hits, non-hazard colliders, gray or black hazards and other alpha
            // values end the loop. rHit1 keeps the blocking hit, and at most 20 passes run.
            for (loopCounter = 0; loopCounter < 20; loopCounter++)
            {
                rHit1 = Physics2D.Raycast(beamVisual.transform.position + raycastOffset, raycastDirection, 200, layerMask);

                if (!rHit1) break;
                // Instantiated objects carry the "(Clone)" suffix, so this name test matches a
                // spawned player prefab.
                if (rHit1.transform.name == "PlayerObject(Clone)") break;
                else if (rHit1.transform.name.StartsWith("Enemy")) break;
                else if (rHit1.distance == 0) { break; }

                HazardBlock hazardScript = rHit1.transform.GetComponent<HazardBlock>();
                if (hazardScript != null)
                {
                    if (hazardScript.hazardColorString == "gray" || hazardScript.hazardColorString == "black")
                    {
                        break;
                    }
                    else
                    {
                        // This is an exact float comparison, so only an alpha stored as exactly
                        // 0.5 lets the ray pass through.
                        if (hazardScript.blockAlpha.a == 0.5f)
                        {
                            hazardScript.StartCoroutine("removeCollider", 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            // More than 10 passes in one step is reported with Debug.LogError.
            if (loopCounter > 10)
            {
                Debug.LogError(transform.name + " hit1 says: You messed up");
            }

            // Same pass-through rules as the first ray, cast from the other side of the beam.
            RaycastHit2D rHit2 = new RaycastHit2D();
            for (loopCounter = 0; loopCounter < 20; loopCounter++)
            {
                rHit2 = Physics2D.Raycast(beamVisual.transform.position - raycastOffset, raycastDirection, 200, layerMask);

                if (!rHit2) break;
                if (rHit2.transform.name == "PlayerObject(Clone)") break;
                else if (rHit2.transform.name.StartsWith("Enemy")) break;
                else if (rHit2.distance == 0) { break; }

                HazardBlock hazardScript = rHit2.transform.GetComponent<HazardBlock>();
                if (hazardScript != null)
                {
                    if (hazardScript.hazardColorString == "gray" || hazardScript.hazardColorString == "black")
                    {
                        break;
                    }
                    else
                    {
                        if (hazardScript.blockAlpha.a == 0.5f)
                        {
                            hazardScript.StartCoroutine("removeCollider", 1);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            if (loopCounter > 10)
            {
                Debug.LogError(transform.name + " hit2 says: You messed up");
            }

            //BEAM VISUAL
            bool visibility = true;
            // When neither ray hits within 200 units, the mesh is hidden below, while the beam
            // length, particles and overlay keep their last values.
            if (!rHit1 && !rHit2)
            {
                visibility = false;
            }
            else
            {
                float measureDistance;

                // Takes the shorter hit, and a missing hit never wins; && binds tighter than ||.
                // Example: rHit1 at 3.2 and rHit2 at 2.7 gives 2.7, and a missing rHit1 gives
                // rHit2's distance.
                if (!rHit1 || rHit2 && rHit1.distance >= rHit2.distance)
                {
                    measureDistance = rHit2.distance;
                }
                else
                {
                    measureDistance = rHit1.distance;
                }

                beamVisual.GetComponent<MeshRenderer>().enabled = true;

                //Wave Beam
                beamScript.beamLength = measureDistance;
                // Frequency tracks the distance, so longer beams pack their waves tighter.
                // WaveController's [Range] attribute limits only the Inspector, so values above 5
                // still pass through.
                beamScript.waveFrequency = measureDistance;

                //Wave Particles
                particleEnd.transform.position = transform.position + (measureDistance * raycastDirection) - new Vector3(0, 0, 4);

                //Colorblind overlay
                if (_GC && _GC.colorBlindMode)
                {
                    // The overlay is 0.5 wide and as long as the distance, centered half the
                    // distance plus 0.5 out; flipped directions negate the half distance and then
                    // shift one more unit back. Example: up at 4 centers it at +2.5, and down at 4
                    // gives -2 + 0.5 - 1 = -2.5. The texture tiles 2.4 times per unit of length.
                    switch (colorblindVertical)
                    {
                        case true:
                            beamColorblindOverlay.transform.localScale = new Vector3(0.5f, measureDistance, 1);
                            beamColorblindOverlay.transform.position = new Vector3(0, ((colorblindMeshFlip ? -1 : 1) * measureDistance / 2) + 0.5f, -0.5f) + transform.position;
                            beamColorblindOverlayRenderer.material.mainTextureScale = new Vector2(1, measureDistance * 2.4f);

                            if (colorblindMeshFlip)
                            {
                                beamColorblindOverlay.transform.position += new Vector3(0, -1, 0);
                            }
                            break;
                        case false:
                            beamColorblindOverlay.transform.localScale = new Vector3(0.5f, measureDistance, 1);
                            beamColorblindOverlay.transform.position = new Vector3(((colorblindMeshFlip ? -1 : 1) * measureDistance / 2) + 0.5f, 0, -0.5f) + transform.position;
                            beamColorblindOverlayRenderer.material.mainTextureScale = new Vector2(1, measureDistance * 2.4f);

                            if (colorblindMeshFlip)
                            {
                                beamColorblindOverlay.transform.position += new Vector3(-1, 0, 0);
                            }
                            break;
                    }
                }

                // localPosition works for every direction because Start rotated the emitter so
                // local +y runs along the beam. Example: distance 4 puts the middle system 2.5
                // units out.
                particleMid.transform.localPosition = new Vector3(0, measureDistance / 2 + 0.5f, -4);

                ParticleSystem.ShapeModule psm;
                psm = particleMidParticleSystem.shape;
                // Stretches the emission shape to 0.8 across and the full distance along, so
                // particles cover the whole beam.
                psm.scale = new Vector3(0.8f, measureDistance, 0.1f);
            }

            if (!visibility)
            {
                beamVisual.GetComponent<MeshRenderer>().enabled = false;
            }

            //BEAM HIT MECHANICS
            RaycastHit2D nearerHit;
            // Same choice as above, repeated here because measureDistance exists only in the hit
            // branch. When both rays miss, nearerHit is the empty rHit2 and the Player test fails.
            if (!rHit1 || rHit2 && rHit1.distance >= rHit2.distance)
            {
                nearerHit = rHit2;
            }
            else
            {
                nearerHit = rHit1;
            }

            // This test uses the "Player" tag, while the ray loops stop on the object name
            // "PlayerObject(Clone)".
            if (nearerHit && nearerHit.transform.gameObject.tag == "Player")
            {
                PlayerController playerScript = nearerHit.transform.gameObject.GetComponent<PlayerController>();

                // While the Animator reports the player against either wall, the visual beam is
                // drawn 0.1 past the hit point.
                if (playerScript.GetComponent<Animator>().GetBool("playerLeftWall") || playerScript.GetComponent<Animator>().GetBool("playerRightWall"))
                {
                    beamScript.beamLength += 0.1f;
                }

                if (playerScript && isActiveAndEnabled)
                {

                    // Compares the beam color with the player's edge that faces the beam: up meets
                    // bottom, right meets left, down meets top and left meets right. A mismatch
                    // stops this emitter's loop if one is playing and kills the player, and the
                    // check runs on every contact step.
                    switch (beamDirection.ToString())
                    {
                        case "up":
                            if (beamColorString != playerScript.edgeColors.bottom)
                            {
                                if (hittingPlayer) _AC.stopSoundLoop(beamSoundIndex);
                                playerScript.playerDie();
                            }
                            break;
                        case "right":
                            if (beamColorString != playerScript.edgeColors.left)
                            {
                                if (hittingPlayer) _AC.stopSoundLoop(beamSoundIndex);
                                playerScript.playerDie();
                            }
                            break;
                        case "down":
                            if (beamColorString != playerScript.edgeColors.top)
                            {
                                if (hittingPlayer) _AC.stopSoundLoop(beamSoundIndex);
                                playerScript.playerDie();
                            }
                            break;
                        case "left":
                            if (beamColorString != playerScript.edgeColors.right)
                            {
                                if (hittingPlayer) _AC.stopSoundLoop(beamSoundIndex);
                                playerScript.playerDie();
                            }
                            break;
                    }
                }


                // Runs only on the first contact step during active play; while the level is
                // inactive no contact is recorded, so the block retries on the next step.
                if (!hittingPlayer && levelController.gameActive)
                {
                    playerScript.hittingBeam = true;

                    // sfx
                    if (beamColorString != "black")
                    {
                        beamSoundIndex = _AC.playSoundLoop(beamSound);
                    }

                    switch (beamDirection.ToString())
                    {
                        case "up":
                        case "down":
                            // The push is added once per contact: 0.025 along vertical beams and
                            // 0.1 along horizontal ones. Example: a left beam adds (-0.1, 0, 0).
                            playerScript.beamVelocity += 0.025f * raycastDirection;
                            break;
                        case "right":
                        case "left":
                            playerScript.beamVelocity += 0.1f * raycastDirection;
                            break;
                        default:
                            playerScript.beamVelocity += 0.025f * raycastDirection;
                            break;
                    }


                    playerObject = nearerHit.transform.gameObject;
                    hittingPlayer = true;
                }

            }
            else if (hittingPlayer)
            {
                // Contact has ended, so both flags are cleared and the loop is stopped by its
                // stored index.
                hittingPlayer = false;

                playerObject.GetComponent<PlayerController>().hittingBeam = false;
                _AC.stopSoundLoop(beamSoundIndex);
            }
        }
    }

}
