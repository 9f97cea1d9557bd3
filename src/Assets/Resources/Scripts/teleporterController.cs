/*
 * Exposes teleportIndex and teleportDestination and looks the player up lazily. disableCollider
 * turns this object's BoxCollider2D off for half a second, then back on.
 */
using UnityEngine;
using System.Collections;

public class teleporterController : MonoBehaviour
{
    public int teleportIndex;
    public int teleportDestination;

    private PlayerController playerController;

    void Update()
    {
        if (!playerController)
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
    }

    public void disableCollider()
    {
        // Started by name, so the string must match the coroutine's method name. A second call
        // during the wait runs its own timer, and WaitForSeconds follows scaled time.
        StartCoroutine("turnOffCollider");
    }

    IEnumerator turnOffCollider()
    {
        BoxCollider2D teleCollider = transform.GetComponent<BoxCollider2D>();

        teleCollider.enabled = false;

        yield return new WaitForSeconds(0.5f);

        teleCollider.enabled = true;
    }

}
