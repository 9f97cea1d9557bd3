/*
 * When world x reaches -18 or less, shifts the object 84 units along its own x axis.
 */
using UnityEngine;

public class LevelSkippingPlatform : MonoBehaviour
{
    void FixedUpdate()
    {
        if (transform.position.x <= -18)
        {
            transform.Translate(new Vector3(84, 0, 0));
        }
    }
}
