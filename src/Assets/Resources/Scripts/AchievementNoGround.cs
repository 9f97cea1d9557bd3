/*
 * Records whether the player was ever not airborne on any physics step since Start. When levelDone
 * is called, GRAVITY_WONT_KEEP_US_DOWN is unlocked only if that never happened.
 */
using UnityEngine;

public class AchievementNoGround : MonoBehaviour
{
    private PlayerController playerScript;
    private bool playerTouchGround;
    private _ACH _ACH;

    void Start()
    {
        _ACH = _ACH.instance;
        playerTouchGround = false;
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    void FixedUpdate()
    {
        if (!playerScript.playerAirborne && !playerTouchGround)
        {
            // Only Start sets this back to false, so one grounded step forfeits the unlock for the
            // rest of this object's life.
            playerTouchGround = true;
        }
    }

    public void levelDone()
    {
        if (!playerTouchGround)
        {
            _ACH.UnlockAchievement(_ACH.AchievementKey.GRAVITY_WONT_KEEP_US_DOWN);
        }
    }
}
