using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource on the same object.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip ButtonClip;
	public AudioClip StopWatch;

	public void ButtonSoundClip()
	{
		GetComponent<AudioSource> ().PlayOneShot (ButtonClip);
	}

	public void StopWatchClip()
	{
		GetComponent<AudioSource> ().clip = StopWatch;
		GetComponent<AudioSource> ().Play ();
	}
}
