/*
 * When world x reaches maxX, shifts the object by transformX along its own x axis; a negative
 * transformX wraps it back.
 */
using UnityEngine;

public class movingPlatformScript : MonoBehaviour
{
    public float maxX;
    public float transformX;

    void FixedUpdate()
    {
        if (transform.position.x >= maxX)
        {
            transform.Translate(new Vector3(transformX, 0, 0));
        }
    }
}
