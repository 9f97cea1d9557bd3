/*
 * In Awake, lays chunkTotal randomly picked chunk prefabs end to end along x at y 1.5 under
 * chunkHolder. It then places levelEnd after the last chunk and moves the PlayerGoal object onto
 * that prefab's GoalLocation child.
 */
using UnityEngine;

public class infiniteParkour : MonoBehaviour
{
    private float startPoint;

    public int chunkTotal;
    public GameObject chunkHolder;
    public GameObject[] levelChunks;
    public GameObject levelEnd;

    void Awake()
    {
        // chunks
        startPoint = 0;
        int rng = -1;
        int lastRng = -1;

        for (int i = 0; i < chunkTotal; i++)
        {
            // Re-rolls until the pick differs from the previous one, so the same chunk never
            // appears twice in a row; levelChunks needs at least two entries.
            while (rng == lastRng)
            {
                rng = Random.Range(0, levelChunks.Length);
            }
            lastRng = rng;

            GameObject chunk = Instantiate(levelChunks[rng], new Vector3(startPoint - 0.01f, 1.5f, 0), Quaternion.identity);
            // Each chunk's BoxCollider2D width sets the next start, with a 0.01 overlap. Example:
            // a first chunk 10 wide spawns at -0.01, and the next start is 9.99.
            startPoint += chunk.GetComponent<BoxCollider2D>().bounds.size.x - 0.01f;
            chunk.transform.parent = chunkHolder.transform;
        }

        GameObject levelEndObj = Instantiate(levelEnd, new Vector3(startPoint, 1.5f, 0), Quaternion.identity);
        GameObject.Find("PlayerGoal").transform.position = levelEndObj.transform.Find("GoalLocation").transform.position;
        levelEndObj.transform.parent = chunkHolder.transform;
    }
}
