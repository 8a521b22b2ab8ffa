using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades a full-screen image to black and back through its colour's alpha.
/// </summary>
public class ScreenFade : MonoBehaviour {

	public Image fadeImage;
	public float fadeTime = 1.0f;

	public void FadeIn()
	{
		StartCoroutine(Fade(1.0f));
	}

	public void FadeOut()
	{
		StartCoroutine(Fade(0.0f));
	}

	IEnumerator Fade(float alpha)
	{
		Color color = fadeImage.color;

		while(color.a != alpha)
		{
			color.a = Mathf.MoveTowards(color.a, alpha, Time.deltaTime / fadeTime);
			fadeImage.color = color;
			yield return null;
		}
	}
}
