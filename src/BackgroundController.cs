/*
 * Builds a randomly tinted background and redraws it every frame as a grid of coloured triangles.
 * Start picks the palette, paints the flat backdrop and the tile, records the tile's size, and
 * adds one or two tinted gradient sprites at the corners as children. Update then gives the tile a
 * new triangle mesh covering that recorded area. In that mesh a slow diagonal sine wave brightens
 * some cells, and jiggleAmount, which other code can raise, scatters the triangles and drops back
 * to zero every frame.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {

    Color primary;
    Color secondary;
    Color tertiary;

    public GameObject whiteGradient;

    [HideInInspector]
    public float jiggleAmount;

    float timeOffset;

    GameObject backgroundTile;
    float fieldWidth;
    float fieldHeight;

    // Use this for initialization
    void Start () {
        timeOffset = Random.Range(-10, 20);
        jiggleAmount = 0.01f;
        //set primary color
        primary = new Color(Random.Range(0.2f, 0.5f), Random.Range(0.2f, 0.5f), Random.Range(0.2f, 0.5f), 1f);
        // Colour channels are added without clamping, and the three-argument Color has alpha 1, so
        // secondary and tertiary end up with alpha 2. Secondary stays within 0.05 of the base per
        // channel; tertiary may move up to 0.5 away.
        secondary = primary + new Color(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f));
        tertiary = primary + new Color(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        GameObject.Find("BackgroundFlat").GetComponent<Renderer>().material.color = primary;
        backgroundTile = GameObject.Find("BackgroundTile");
        backgroundTile.GetComponent<Renderer>().material.color = primary;

        // Bounds are read before the scale is reset to one, so fieldWidth and fieldHeight hold the
        // tile's size as it appeared in the scene, and Update builds the mesh to that extent in
        // unscaled units.
        fieldWidth = backgroundTile.GetComponent<MeshRenderer>().bounds.size.x;
        fieldHeight = backgroundTile.GetComponent<MeshRenderer>().bounds.size.y;
        backgroundTile.transform.localScale = Vector3.one;
        backgroundTile.transform.position -= new Vector3(fieldWidth / 2f, fieldHeight / 2f, 0f);

        //set secondary color
        GameObject gradient = Instantiate(whiteGradient, new Vector3(17.5f * (Random.Range(0f, 1f) > 0.5 ? 1f:-1f), 10 * (Random.Range(0f, 1f) > 0.5 ? 1 : -1), 30), Quaternion.identity);
        gradient.transform.parent = this.transform;
        gradient.GetComponent<SpriteRenderer>().color = secondary;

        if (Random.Range(0f, 1f) > 0.1f) {
            GameObject gradient2 = Instantiate(whiteGradient, new Vector3(17.5f * (Random.Range(0f, 1f) > 0.5 ? 1f : -1f), 10 * (Random.Range(0f, 1f) > 0.5 ? 1 : -1), 30), Quaternion.identity);
            // If the coin flips choose the first gradient's corner again, the second is moved to
            // the opposite corner, e.g. (17.5, 10) becomes (-17.5, -10).
            if (gradient.transform.position == gradient2.transform.position) {
                gradient2.transform.position = new Vector3(gradient.transform.position.x * -1f, gradient.transform.position.y * -1f, 30);
            }
            gradient2.transform.parent = this.transform;
            gradient2.GetComponent<SpriteRenderer>().color = tertiary;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(jiggleAmount > 0) {
            jiggleAmount -= 0.01f;
        } else {
            jiggleAmount = 0;
        }

        float hexHeight = 1;
        float hexWidth = 0.75f;

        // With cells 0.75 wide and 1 high, a 20 by 10 field gives ceil(10/1)=10 rows and
        // ceil(20/0.75)=27 columns, so 810 vertices.
        float rows = Mathf.Ceil(fieldHeight / hexHeight);
        float columns = Mathf.Ceil(fieldWidth / hexWidth);

        Vector3[] vertices = new Vector3[Mathf.RoundToInt(rows) * Mathf.RoundToInt(columns) * 3];
        int[] triangles = new int[vertices.Length * 3];
        Color[] colors = new Color[vertices.Length];

        for (int i = 0; i < rows; i++) {
            for (int j = 0; j < columns; j++) {
                int flip = (j%2==0?-1:1);
                // Each cell owns three consecutive vertex slots and no vertex is shared, so every
                // triangle gets its own flat colour and jitter; alternate columns point opposite
                // ways and span 1.5 units, so neighbours interlock.
                int index = (i * Mathf.RoundToInt(columns) + j) * 3;

                Vector3 origin = new Vector3(j * hexWidth, i * hexHeight, 0);
                origin += new Vector3(Random.Range(-jiggleAmount, jiggleAmount), Random.Range(-jiggleAmount, jiggleAmount), 0);

                vertices[index] = origin + new Vector3(0, hexHeight / 2f * flip, 0);
                vertices[index + 1] = origin + new Vector3(hexWidth, hexHeight / 2f * -flip, 0);
                vertices[index + 2] = origin + new Vector3(hexWidth * 2, hexHeight / 2f * flip, 0);

                Color color = primary;
                if (flip == 1) {
                    // The phase shifts with column and row, so bright bands drift diagonally
                    // across the grid. Only values above 0.7 brighten a cell, adding up to 0.3 per
                    // channel; for example, sinVal 0.9 adds 0.2.
                    float sinVal = Mathf.Sin(((Time.time + timeOffset) - (j / columns) * 20f + (i / rows) * 20f) / 10f);
                    if (sinVal > 0.7f) {
                        color.r += sinVal - 0.7f;
                        color.g += sinVal - 0.7f;
                        color.b += sinVal - 0.7f;
                    }
                } else {
                    color = secondary;
                }
                // Alpha is forced to 1 because secondary carries alpha 2 from its sum in Start.
                color.a = 1;
                colors[index] = color;
                colors[index + 1] = color;
                colors[index + 2] = color;

                triangles[index * 3] = index;
                triangles[index * 3 + 1] = index + 1;
                triangles[index * 3 + 2] = index + 2;
            }
        }

        Mesh msh = new Mesh();
        msh.vertices = vertices;
        msh.triangles = triangles;
        msh.colors = colors;
        msh.RecalculateBounds();
        msh.RecalculateNormals();
        Destroy(backgroundTile.GetComponent<MeshFilter>().mesh);
        backgroundTile.GetComponent<MeshFilter>().mesh = msh;
    }
}
