/*
 * When world x passes 11, shifts the object 52.5 units back along its own x axis.
 */
using UnityEngine;

public class levelColorJumperPlatform : MonoBehaviour
{
    void FixedUpdate()
    {
        if (transform.position.x > 11)
        {
            transform.Translate(new Vector3(-52.5f, 0, 0));
        }
    }
}
