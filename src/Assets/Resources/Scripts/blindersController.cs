/*
 * While the level is active, keeps this object on the player's position and the PlayerSprite's
 * rotation every frame, and mirrors playerAirborne into the Animator's "blinder" bool. The bool is
 * forced false whenever the level is inactive. Start expects a Player-tagged object with a
 * SpriteHolder/PlayerSprite child path and a GameController-tagged LevelController.
 */
using UnityEngine;

public class blindersController : MonoBehaviour
{
    private GameObject playerObject;
    private Transform playerSprite;

    private PlayerController playerScript;
    private LevelController levelScript;

    private Animator blinderAnimator;

    void Start()
    {
        playerObject = GameObject.FindGameObjectWithTag("Player");
        playerSprite = playerObject.transform.Find("SpriteHolder").Find("PlayerSprite");

        playerScript = playerObject.GetComponent<PlayerController>();
        levelScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelController>();

        blinderAnimator = GetComponent<Animator>();
        blinderAnimator.SetBool("blinder", false);
    }

    void Update()
    {
        if (levelScript.gameActive)
        {
            transform.position = playerObject.transform.position;
            transform.rotation = playerSprite.rotation;

            // Writes only when the Animator's value differs from the player's airborne state.
            if (blinderAnimator.GetBool("blinder") != playerScript.playerAirborne)
            {
                blinderAnimator.SetBool("blinder", playerScript.playerAirborne);
            }
        }
        else
        {
            blinderAnimator.SetBool("blinder", false);
        }
    }
}
