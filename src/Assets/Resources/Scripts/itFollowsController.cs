/*
 * On every physics step, moves the object 10% of the way toward the player's x, clamped to
 * xClampMin..xClampMax, with y and z unchanged. Example: from 0 toward a player at 10 gives 1.
 */
using UnityEngine;

public class itFollowsController : MonoBehaviour
{
    public float xClampMin;
    public float xClampMax;

    private GameObject playerObject;

    void Start()
    {
        playerObject = GameObject.FindGameObjectWithTag("Player");

    }

    void FixedUpdate()
    {
        transform.position = new Vector3(Mathf.Clamp(Mathf.Lerp(transform.position.x, playerObject.transform.position.x, 0.1f), xClampMin, xClampMax), transform.position.y, transform.position.z);
    }
}
