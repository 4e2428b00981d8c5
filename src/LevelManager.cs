/*
 * Runs one level's countdown and outcome. Start reads the selected level from PlayerPrefs to set
 * the time limit, the task count, which car shows and whether the engine image appears. Update
 * ticks the timer and spins the arrow. An expired timer or TaskChecker starts a result coroutine
 * that waits, then loads a result scene. The Alert flag is shared by the timer and both
 * coroutines, so whichever outcome comes first sets it false and the later one is not started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class LevelManager : MonoBehaviour {

	public int NumberOfTask;
	public int TaskDone;

	public GameObject[] Car;
	public Material[] CarTexture;
	public Texture[] VinylTexture;

	public GameObject VinylImg;
	public GameObject VinylImg2;
	public GameObject EngineImg;
	public GameObject EngineImg2;
	public GameObject Arrow;

	bool Alert;

	float TimeLeft;

	void Start () {

		Alert = true;
        // The time limit is read per level, e.g. level 3 reads "Level3Time". A missing key gives
        // the default of 60 seconds.
        TimeLeft = PlayerPrefs.GetFloat("Level" + PlayerPrefs.GetInt("LevelSelected") + "Time", 60f);

        // The task count is the number of children under the level's group in Levels, indexed from
        // zero, so level 1 counts child 0.
        NumberOfTask = GameObject.Find("Levels").gameObject.transform.GetChild(PlayerPrefs.GetInt("LevelSelected") - 1).childCount;
        int i = PlayerPrefs.GetInt("LevelSelected");

        // Every level from 1 to 10 except 2 shows Car[0]; level 2 shows Car[1].
        if (i == 1 || i == 3 || i == 5 || i == 6 || i == 8 || i == 10 || i == 4 || i == 7 || i == 9)
        {
            Car[0].gameObject.SetActive(true);
            Car[1].gameObject.SetActive(false);
        }
        else if (i == 2)
        {
            Car[0].gameObject.SetActive(false);
            Car[1].gameObject.SetActive(true);
        }       
     

		if (i == 5) 
		{
			EngineImg.SetActive (true);
		}
		if (i == 7) 
		{
			EngineImg.SetActive (true);
			// Levels 7, 9 and 10 also tint the car body material held by MainGameUIManager.
			GameObject.Find ("ScriptManager").GetComponent<MainGameUIManager> ().CarBody.color = Color.blue;
		}
		if(i == 8)
		{
			EngineImg.SetActive (true);
		}
		if (i == 9) 
		{
			EngineImg.SetActive (true);
			GameObject.Find ("ScriptManager").GetComponent<MainGameUIManager> ().CarBody.color = Color.grey;
		}
		if (i == 10) 
		{
			EngineImg.SetActive (true);
			GameObject.Find ("ScriptManager").GetComponent<MainGameUIManager> ().CarBody.color = Color.yellow;
		}
	}

	void Update () {
	
		TimeManager ();

		Arrow.transform.Rotate(0f,Time.deltaTime*15f,0f);

	}

	void TimeManager()
	{
		GetComponent<MainGameUIManager>().TimerText.text = TimeLeft.ToString ("F0") + " Sec";
		// The timer drops 0.02 each frame, multiplied by timeScale, so it stands still while
		// timeScale is 0.
		TimeLeft -= (0.02f*Time.timeScale);

		if (TimeLeft <= 0.1f) 
		{
			TimeLeft = 0f;
			// Alert is false once a result coroutine has started, so only one is started.
			if (Alert == true)
			{
				StartCoroutine (MissionFailed());
			}
		}

		if (TimeLeft < 10f) 
		{
			GetComponent<MainGameUIManager> ().TimerText.color = Color.red;
			if (Alert == true)
			{
				// The warning clip restarts only once the SoundManager audio source has gone
				// quiet, so it repeats without overlapping.
				if (GameObject.Find ("SoundManager").GetComponent<AudioSource> ().isPlaying == false)
				{
					GameObject.Find ("SoundManager").GetComponent<SoundManager> ().StopWatchClip ();
				}
			}

		} 
		else 
		{
			GetComponent<MainGameUIManager> ().TimerText.color = Color.yellow;

		}
	}

	public IEnumerator MissionComplete()
	{
		Alert = false;
		// Unlocks the next level; for example, finishing level 3 writes 0 to "Level4Locked".
		PlayerPrefs.SetInt ("Level" + (PlayerPrefs.GetInt ("LevelSelected") + 1) + "Locked", 0);
		PlayerPrefs.Save ();
		if (PlayerPrefs.GetInt ("NeverRate") != 1)
		{
			GameObject.Find ("PopupCanvas").GetComponent<PopUpManager> ().showRatingPopup ();
		}
		yield return new WaitForSeconds (3.5f);
		SceneManager.LoadScene (5);
	}

	public IEnumerator MissionFailed()
	{
		Alert = false;
		yield return new WaitForSeconds (3.5f);
        SceneManager.LoadScene ( 6);
	}

	public void TaskChecker()
	{
		// Completion fires only when TaskDone equals NumberOfTask exactly, and Alert is false
		// afterwards, so a later timer expiry will not start MissionFailed.
		if (NumberOfTask == TaskDone) 
		{
			StartCoroutine (MissionComplete ());
		}
	}
}
