/*
 * Looks up the PlayerController lazily in LateUpdate. Each triggerRotation call decrements
 * jumpLimit and shows the new count at the player for one second; reaching zero colors it red,
 * enlarges it and kills the player.
 */
using UnityEngine;

public class jumpLimiter : MonoBehaviour
{
    public int jumpLimit;
    public GameObject countdownAlert;

    private GameObject playerObject;
    private PlayerController playerScript;

    void LateUpdate()
    {
        if (!playerScript)
        {
            playerScript = FindObjectOfType<PlayerController>();
        }
    }

    public void triggerRotation()
    {
        jumpLimit--;

        // create the countdown for user display
        GameObject cd = Instantiate(countdownAlert, playerScript.transform.position, Quaternion.identity);
        cd.GetComponent<TextMesh>().text = jumpLimit.ToString();
        Destroy(cd, 1f);

        // if player loses, color it red and bigger
        if (jumpLimit == 0)
        {
            // Only the call that lands exactly on zero kills; later calls take the count negative
            // without another kill.
            cd.GetComponent<TextMesh>().color = Color.red;
            cd.GetComponent<TextMesh>().fontSize = 300;

            playerScript.playerDie();
        }
    }
}
