/*
 * Rotates the object about Z in 90-degree steps: a coroutine lowers the target angle twice every
 * 7.75 seconds, and each physics step eases toward it.
 */
using System.Collections;
using UnityEngine;

public class LogoBoxFlip : MonoBehaviour
{
	private float targetRotation;

	private float rotationSmoothing;

	private void Start()
	{
		StartCoroutine("LogoAnimation");
	}

	private void FixedUpdate()
	{
		transform.eulerAngles = new Vector3(0f, 0f, Mathf.SmoothDamp(transform.eulerAngles.z, targetRotation, ref rotationSmoothing, 0.05f));
	}

	private IEnumerator LogoAnimation()
	{
		do
		{
			yield return new WaitForSeconds(7.5f);
			rotateSprite();
			yield return new WaitForSeconds(0.25f);
			rotateSprite();
		}
		while (true);
	}

	private void rotateSprite()
	{
		targetRotation -= 90f;
		if (targetRotation < 0f)
		{
			targetRotation += 360f;
			// When the target wraps from -90 to 270, jumping to just under 360 makes the ease turn
			// 90 degrees downward instead of 270 degrees up from 0.
			transform.eulerAngles = new Vector3(0f, 0f, 359.99f);
		}
	}
}
