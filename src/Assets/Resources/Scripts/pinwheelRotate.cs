/*
 * Lowers the object's z Euler angle by 0.4 degrees on every physics step.
 */
using UnityEngine;

public class pinwheelRotate : MonoBehaviour
{
    void FixedUpdate()
    {
        transform.eulerAngles += new Vector3(0, 0, -0.4f);
    }
}
