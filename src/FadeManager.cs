using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades a canvas in, or out and then loads a scene. It runs on unscaled time, so it also fades
/// while the game is paused (time scale 0).
/// </summary>
public class FadeManager : MonoBehaviour {

	public float FadeDuration = 1f;

	public void FadeTransition(GameObject canvas)
	{
		StopAllCoroutines ();
		StartCoroutine (Fade (canvas.GetComponent<CanvasGroup> (), 0f, 1f, -1));
	}

	public void FadeTransition(GameObject canvas, int scene)
	{
		StopAllCoroutines ();
		StartCoroutine (Fade (canvas.GetComponent<CanvasGroup> (), 1f, 0f, scene));
	}

	IEnumerator Fade(CanvasGroup group, float from, float to, int scene)
	{
		for (float t = 0f; t < FadeDuration; t += Time.unscaledDeltaTime)
		{
			group.alpha = from + (to - from) * t / FadeDuration;
			yield return null;
		}
		group.alpha = to;
		if (scene >= 0)
		{
			SceneManager.LoadScene (scene);
		}
	}
}
