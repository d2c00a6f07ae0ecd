/*
 * After timeBeforeFade seconds, lowers fadeImage alpha by fadeSpeed per second each frame, then
 * destroys the image's parent object. For example, speed 0.5 starting from alpha 1 takes about two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FadeOut : MonoBehaviour
{
	[SerializeField]
	private Image fadeImage = null;

	[SerializeField]
	private float fadeSpeed = 0.5f;

	[SerializeField]
	private float timeBeforeFade = 1.0f;

	private void Awake()
	{
		Invoke("StartFade", timeBeforeFade);
	}

	private void StartFade()
	{
		StartCoroutine(Fade(fadeSpeed));
	}

	private IEnumerator Fade(float speed)
	{
		while (fadeImage.color.a > 0.0f)
		{
			fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, fadeImage.color.a - Time.deltaTime * speed);

			yield return null;
		}

		// done
		Destroy(fadeImage.transform.parent.gameObject);
	}
}
