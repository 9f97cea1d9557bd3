/*
 * Rebuilds a wavy strip mesh on every physics step. The strip has meshDetail segments along x from
 * 0 to beamLength, and each edge is displaced by a travelling sine wave plus random jitter of up
 * to meshNoise. beamLength grows by 0.01 per step here, so a caller such as BeamController that
 * sets it must keep setting it.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class WaveController : MonoBehaviour
{
    public float beamWidth;
    public float beamLength;
    private int frameCounter;

    [Range(2, 30)]
    public int meshDetail;
    [Range(0.0f, 1.0f)]
    public float waveAmplitude;
    [Range(0, 5)]
    public float waveFrequency;
    [Range(0, 100)]
    public float waveSpeed;
    [Range(0, 1)]
    public float meshNoise;

    private MeshFilter beamMesh;

    void Start()
    {
        beamWidth = 0.7f;
        beamLength = 5.0f;
        frameCounter = 5;
        beamMesh = GetComponent<MeshFilter>();

    }

    void FixedUpdate()
    {
        beamLength += 0.01f;

        // meshDetail segments need meshDetail+1 top/bottom vertex pairs and 6 triangle indices
        // each. Example: meshDetail 2 gives 6 vertices and 12 indices.
        Vector3[] newVertices = new Vector3[meshDetail * 2 + 2];
        int[] newTriangles = new int[meshDetail * 6];


        for (int idx = 0; idx < newVertices.Length; idx += 2)
        {
            //Vertex Calculation
            float vRawX = (beamLength / meshDetail) * (idx / 2) - 0.01f;
            // The phase combines time and x, so the wave travels along the strip; waveAmplitude
            // bounds the offset in each direction.
            float yOffset = Mathf.Sin((Time.time * (waveSpeed) - vRawX) * waveFrequency) * waveAmplitude;

            newVertices[idx] = new Vector3(vRawX, beamWidth / 2 + Random.Range(-meshNoise / 2, meshNoise / 2) + yOffset);
            newVertices[idx + 1] = new Vector3(vRawX, -beamWidth / 2 + Random.Range(-meshNoise / 2, meshNoise / 2) + yOffset);

            //Triangle Calculation
            if (idx < newVertices.Length - 2)
            {
                // Splits the quad between pair idx and pair idx+2 into two triangles. idx*3 lands
                // on 6 fresh slots because idx steps by 2; the last pair is skipped since it has
                // no next pair.
                newTriangles[idx * 3] = idx;
                newTriangles[idx * 3 + 1] = idx + 2;
                newTriangles[idx * 3 + 2] = idx + 1;

                newTriangles[idx * 3 + 3] = idx + 2;
                newTriangles[idx * 3 + 4] = idx + 3;
                newTriangles[idx * 3 + 5] = idx + 1;
            }
        }


        Mesh mesh = new Mesh();

        mesh.vertices = newVertices;
        mesh.triangles = newTriangles;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        // For the first five steps the old mesh is left alone. From then on, the previously
        // assigned mesh is destroyed before the new one is assigned, so per-step meshes are not
        // left behind.
        if (frameCounter > 0)
        {
            frameCounter -= 1;
        }
        else
        {
            DestroyImmediate(beamMesh.sharedMesh);
        }
        beamMesh.mesh = mesh;
    }
}
