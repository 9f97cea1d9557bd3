/*
 * Counts kills reported through enemyDie for enemies named "EnemyPainbow", resetting on every
 * physics step where the player is not airborne. PAINBOW therefore needs four such kills within
 * one airborne stretch.
 */
using UnityEngine;

public class AchievementPainbow : MonoBehaviour
{
    private PlayerController playerScript;
    private int enemyCount;
    private _ACH _ACH;

    void Start()
    {
        _ACH = _ACH.instance;
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    void FixedUpdate()
    {
        if (!playerScript.playerAirborne)
            enemyCount = 0;
    }

    public void enemyDie(string enemyName)
    {
        if (enemyName == "EnemyPainbow")
        {
            enemyCount++;
            // Equality rather than >= makes the unlock fire once per streak, on the fourth kill;
            // later kills in the same streak skip it.
            if (enemyCount == 4)
            {
                _ACH.UnlockAchievement(_ACH.AchievementKey.PAINBOW);
            }
        }
    }
}
