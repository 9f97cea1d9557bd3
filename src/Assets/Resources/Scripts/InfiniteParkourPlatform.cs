/*
 * Once local x exceeds 56.5, shifts the object 47.5 units back along its own x axis.
 */
using UnityEngine;

public class InfiniteParkourPlatform : MonoBehaviour
{
    void Update()
    {
        if (transform.localPosition.x > 56.5f)
        {
            transform.Translate(new Vector3(-47.5f, 0, 0));
        }
    }
}
