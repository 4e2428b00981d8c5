using UnityEngine;

/// <summary>
/// Background music from the first scene on. Like PopUpManager, one copy survives scene loads and
/// a second copy removes itself.
/// </summary>
public class MusicManager : MonoBehaviour {

	private static MusicManager instance = null;

	void Awake()
	{
		if (instance)
		{
			DestroyImmediate (gameObject);
		}
		else
		{
			DontDestroyOnLoad (gameObject);
			instance = this;
			GetComponent<AudioSource> ().Play ();
		}
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void pauseMusic()
	{
		GetComponent<AudioSource> ().Pause ();
	}

	public void resumeMusic()
	{
		GetComponent<AudioSource> ().UnPause ();
	}
}
