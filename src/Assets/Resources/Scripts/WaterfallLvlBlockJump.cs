/*
 * When world y drops below -19, shifts the object 87 units along its own y axis.
 */
using UnityEngine;

public class WaterfallLvlBlockJump : MonoBehaviour
{
    void FixedUpdate()
    {
        if (transform.position.y < -19)
        {
            transform.Translate(new Vector3(0, 87, 0));
        }
    }
}
