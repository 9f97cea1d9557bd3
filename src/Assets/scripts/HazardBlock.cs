/*
 * Gives each level block its colour and optional motion. On Start it keeps the enum's name as the
 * string PlayerController compares its edge colours against, saves the renderer's starting colour,
 * and puts on the shared _GC material for that colour. While isMoving, each GCFixedUpdate call
 * shifts the block by currentVelocity, so the velocity is per fixed step, not per second.
 */
using System.Collections;
using UnityEngine;

public class HazardBlock : MonoBehaviour
{

    public enum HazardColor { gray, red, blue, yellow, green, black };
    public HazardColor hazardColor;
    [HideInInspector]
    public string hazardColorString;
    [HideInInspector]
    public Color blockAlpha;            //alpha 0.5: see-through, beams, turrets and shots pass
    public bool isMoving;
    public Vector3 currentVelocity;     //moved by this each fixed step while isMoving

    void Start()
    {
        // PlayerController matches this string against edge names such as "red" and treats "gray"
        // as harmless, so the enum names are the colour words the rest of the game uses.
        hazardColorString = hazardColor.ToString();
        SpriteRenderer blockRenderer = GetComponent<SpriteRenderer>();
        blockAlpha = blockRenderer.color;
        switch (hazardColor) {
            case HazardColor.gray: blockRenderer.material = _GC.grayMaterial; break;
            case HazardColor.red: blockRenderer.material = _GC.redMaterial; break;
            case HazardColor.blue: blockRenderer.material = _GC.blueMaterial; break;
            case HazardColor.yellow: blockRenderer.material = _GC.yellowMaterial; break;
            case HazardColor.green: blockRenderer.material = _GC.greenMaterial; break;
            case HazardColor.black: blockRenderer.material = _GC.blackMaterial; break;
        }
    }

    public void GCFixedUpdate()
    {
        if (isMoving) {
            transform.position += currentVelocity;
        }
    }

    IEnumerator removeCollider(int frames)
    {
        BoxCollider2D blockCollider = GetComponent<BoxCollider2D>();
        blockCollider.enabled = false;
        for (int i = 0; i < frames; i++) {
            yield return new WaitForFixedUpdate();
        }
        blockCollider.enabled = true;
    }
}
