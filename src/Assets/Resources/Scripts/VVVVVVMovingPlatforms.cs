/*
 * When world x passes 92.5, shifts the object 54 units back along its own x axis.
 */
using UnityEngine;

public class VVVVVVMovingPlatforms : MonoBehaviour
{
    void FixedUpdate()
    {
        if (transform.position.x > 92.5f)
        {
            transform.Translate(-54, 0, 0);
        }
    }
}
