/*
 * Finds the player lazily and sets its jumpPower to 0 whenever it is looked up. After that, each
 * JUMP press while isTouchingWalls is true negates the player's gravity.
 */
using UnityEngine;

public class gravityFlipOnJump : MonoBehaviour
{
    private PlayerController playerController;

    void Update()
    {
        if (!playerController)
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
            playerController.jumpPower = 0;
        }

        if (_IN.InputPress["JUMP"])
        {
            if (playerController.isTouchingWalls())
            {
                playerController.gravity *= -1;
            }
        }
    }
}
