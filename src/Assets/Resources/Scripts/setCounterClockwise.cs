/*
 * On the first physics step where the LevelController reports gameActive, sets the player's
 * rotateCounterclockwise; bTrigger prevents any repeat.
 */
using UnityEngine;

public class setCounterClockwise : MonoBehaviour
{
    private bool bTrigger;

    void FixedUpdate()
    {
        if (!bTrigger && FindObjectOfType<LevelController>().gameActive)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().rotateCounterclockwise = true;
            bTrigger = true;
        }
    }
}
