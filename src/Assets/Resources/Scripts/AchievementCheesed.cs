/*
 * Counts consecutive physics steps on which the player's ground object is named "beamTileCheese",
 * and calls _ACH.UnlockAchievement with CHEESED once that streak passes 200. Standing on anything
 * else resets the count.
 */
using UnityEngine;

public class AchievementCheesed : MonoBehaviour
{
    private PlayerController playerScript;
    private int cheeseCount;
    private _ACH _ACH;

    void Start()
    {
        _ACH = _ACH.instance;
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    void FixedUpdate()
    {
        if (playerScript.playerGroundObjectName() == "beamTileCheese")
        {
            cheeseCount++;
            // Step 201 of a streak is the first to unlock, and the call repeats on every later
            // step of the same streak.
            if (cheeseCount > 200)
            {
                _ACH.UnlockAchievement(_ACH.AchievementKey.CHEESED);
            }
        }
        else
        {
            cheeseCount = 0;
        }
    }
}
