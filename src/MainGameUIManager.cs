/*
 * Drives the in-level screen. Start resets the car color, enables the selected level's group,
 * fades the canvas in, logs the level start and runs a timed instruction panel that hides
 * screenObjects for five seconds. UI buttons call its public methods for pause, resume, menu,
 * replay, wrong tool and the instruction panel, and each one plays a click through SoundManager.
 * The pause and instruction views set Time.timeScale to 0, and their closing counterparts set it
 * back to 1, which also stops and restarts the LevelManager countdown. LevelManager writes to
 * TimerText and CarBody as well.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainGameUIManager : MonoBehaviour {

	public GameObject ToolBox;
	public Transform TargetIn;
	public Transform TargetOut;

	public GameObject ToolArea;

	public GameObject WorkingButton;
	public GameObject WrongButton;

	public GameObject ProgressBarContainer;
	public Image progressBar;

	public Text ProgressText;
	public Text TimerText;

	public GameObject PauseContainer;
	public GameObject Fader;

	public GameObject InstructionalContainer;
	public Text InstructionText;

	public GameObject[] screenObjects;

	public Material CarBody;
	public GameObject[] HeadLight;

	void Start () {

		Fader.gameObject.SetActive (false);

		// Green is the default body color; LevelManager sets a different one for levels 7, 9 and
		// 10.
		CarBody.color = Color.green;

		WorkingButton.gameObject.SetActive (false);
		WrongButton.gameObject.SetActive (false);
		// LevelSelected is one-based, so level n enables child n-1 of Levels, the same group
		// LevelManager counts tasks from.
		GameObject.Find ("Levels").transform.GetChild( PlayerPrefs.GetInt("LevelSelected") - 1).gameObject.SetActive (true);
		ProgressBarContainer.gameObject.SetActive (false);

        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject);

        StartCoroutine(StartInstruction());

        KHD.SingletonCrossSceneAutoCreate<KHD.FlurryAnalytics>.Instance.LogEvent("Level " + PlayerPrefs.GetInt("LevelSelected") + " Started");
    }
	
	// Update is called once per frame
	void Update () {

		EscapeButtonPressed ();
	
	}

	public void ToolBoxShow()
	{
		// Moves at most 1000 units per second per call, so it has to be called every frame until
		// the toolbox reaches TargetIn.
		ToolBox.transform.position = Vector2.MoveTowards (ToolBox.transform.position, TargetIn.transform.position, 1000f * Time.deltaTime);

    }

	public void ToolBoxHide()
	{
		// Hiding snaps the toolbox straight back to a fixed local position instead of animating
		// it.
		ToolBox.transform.localPosition = new Vector2 (708f,-3.840027f);
	}

	public void PauseButtonPressed()
	{
		// A timeScale of 0 freezes the level timer and any scaled waits until resume sets it back
		// to 1.
		Time.timeScale = 0f;
		PauseContainer.gameObject.SetActive (true);
		GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
		GameObject.Find ("MusicManager").GetComponent<MusicManager> ().resumeMusic ();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
    }

	public void ResumeButonPressed()
	{
		Time.timeScale = 1f;
		PauseContainer.gameObject.SetActive (false);
		GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
		GameObject.Find ("MusicManager").GetComponent<MusicManager> ().pauseMusic ();
	}

	public void MainMenuButtonPressed()
	{
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject, 0);

        GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();

    }

	public void ReplayButtonPressed()
	{
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject, 3);
        GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();      
    }

	void EscapeButtonPressed()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			PauseButtonPressed ();
		}
	}

	public void WrongPickUpButtonPressed()
	{
		// DisplayPopUp sets up the buttons but leaves the texts alone, so the heading and message
		// are written after it.
		GameObject.Find ("PopupCanvas").GetComponent<PopUpManager> ().DisplayPopUp ();
		GameObject.Find ("PopupCanvas").GetComponent<PopUpManager> ().popUpHeadingText.text = "Wrong Tool";
		GameObject.Find ("PopupCanvas").GetComponent<PopUpManager> ().popUpMessageText.text = "Please Choose a right tool to fix the problem.";

		GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
	}

	public void InstructionPanelClicked()
	{
		GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
		InstructionalContainer.gameObject.SetActive (false);

		foreach (GameObject p in screenObjects) 
		{
			p.gameObject.SetActive (true);
		}
		Time.timeScale = 1f;

	}

	public void InstructionButtonPressed()
	{	
		GameObject.Find ("SoundManager").GetComponent<SoundManager> ().ButtonSoundClip ();
		InstructionalContainer.gameObject.SetActive (true);
		foreach(GameObject p in screenObjects)
		{
			p.gameObject.SetActive (false);
		}
		// The game stays paused until InstructionPanelClicked sets timeScale back to 1.
		Time.timeScale = 0f;
	}

	IEnumerator StartInstruction()
	{
		foreach(GameObject p in screenObjects)
		{
			p.gameObject.SetActive (false);
		}

		// Levels outside 1 to 10 keep whatever text the panel already had.
		switch (PlayerPrefs.GetInt ("LevelSelected")) 
		{
		case 1:
			InstructionText.text = "1) Recolor Car. \n2) Apply Vinyl on Car.";
			break;
		case 2:
			InstructionText.text = "1) Repair Head Lights. \n 2) Apply Vinvl on Car.";
			break;		
		case 3:
			InstructionText.text = "1) Repair tire. \n2) Apply Vinvl on Car. \n3) Repair Head Lights.";
			break;
		case 4:
			InstructionText.text = "1) Apply Vinvl on Car. \n2) Repair tire.";
			break;
		case 5:
			InstructionText.text = "1) Repair Engine. \n2) Repair Head Lights.";
			break;
		case 6:
			InstructionText.text = "1) Recolor Car. \n2) Repair Head Lights. \n3) Apply Vinvl on Car.";
			break;
		case 7:
			InstructionText.text = "1) Repair Engine. \n2) Apply Vinvl on Car. \n3) Repair tire.";
			break;
		case 8:
			InstructionText.text = "1) Repair Engine. \n2) Repair Head Lights.";
			break;
		case 9:
			InstructionText.text = "1) Repair tire. \n2) Repair Head Lights. \n3) Apply Vinvl on Car. \n4) Repair Engine.";
			break;
		case 10:
			InstructionText.text = "1) Repair Engine. \n2) Repair Head Lights. \n3) Recolor Car. \n4) Apply Vinyl on Car. \n5) Repair tire.";
			break;
		}
		// WaitForSeconds uses scaled time, so pausing or opening the instruction view during these
		// five seconds delays the reveal.
		yield return new WaitForSeconds (5f);

		foreach(GameObject p in screenObjects)
		{
			p.gameObject.SetActive (true);
		}
		InstructionalContainer.gameObject.SetActive (false);
	}
}
