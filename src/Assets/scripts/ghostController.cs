/*
 * Replays a recorded run on this object, applying one stored entry per FixedUpdate while the
 * LevelController found in Start reports the game active. Nothing moves until setGhostMovement
 * supplies entries, which restarts playback at the first one. Reaching the end or an empty entry
 * deactivates the object.
 */
using System.Globalization;
using UnityEngine;

public class ghostController : MonoBehaviour
{

    private string[] ghostFrames;   //"x|y|rotation" for each fixed step
    private int frameIndex;
    private LevelController levelController;

    void Start()
    {
        levelController = FindObjectOfType<LevelController>();
    }

    public void setGhostMovement(string[] frames)
    {
        ghostFrames = frames;
        frameIndex = 0;
    }

    void FixedUpdate()
    {
        if (ghostFrames == null || !levelController.gameActive) return;

        //recording over, hide
        if (frameIndex >= ghostFrames.Length || ghostFrames[frameIndex] == string.Empty) {
            gameObject.SetActive(false);
            return;
        }
        string[] frame = ghostFrames[frameIndex++].Split('|');
        // The invariant culture keeps "." as the decimal point whatever the machine's locale, and
        // the object's current z depth is kept.
        transform.position = new Vector3(float.Parse(frame[0], CultureInfo.InvariantCulture), float.Parse(frame[1], CultureInfo.InvariantCulture), transform.position.z);
        transform.eulerAngles = new Vector3(0, 0, float.Parse(frame[2], CultureInfo.InvariantCulture));
    }
}
