/*
 * Spins its object clockwise each physics tick and, on wake, shows one randomly picked hint line
 * in the controllerText object.
 */
using UnityEngine;

public class loadingRotate : MonoBehaviour
{
    string[] introText = {"You might need one of these","This might be helpful","Good luck!","You got this","Controller recommended, but not necessary","Hardcore parkour!","Keyboard or controller... the war rages","RGBY"};
    void Awake()
    {
        // Int Random.Range excludes the upper bound, so every index stays in range.
        GameObject.Find("controllerText").GetComponent<TextMesh>().text = introText[Random.Range(0, introText.Length)];
    }

    void FixedUpdate()
    {
        transform.eulerAngles -= new Vector3(0, 0, 0.8f);
    }
}
