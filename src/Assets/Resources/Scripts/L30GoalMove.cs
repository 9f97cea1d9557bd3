/*
 * Moves the object 0.16 units along its negative local x on every physics step, but only while the
 * LevelController on "GameController" reports gameActive.
 */
using UnityEngine;

public class L30GoalMove : MonoBehaviour
{
    private LevelController levelController;

    void Start()
    {
        levelController = GameObject.Find("GameController").GetComponent<LevelController>();
    }

    void FixedUpdate()
    {
        if (levelController.gameActive)
        {
            transform.Translate(-0.16f, 0, 0);
        }
    }
}
