/*
 * Keeps one popup canvas alive across scenes and switches it between a plain OK message, a quit
 * confirmation and a rating prompt. Each mode enables only its own buttons before showing the
 * canvas. The static instance lets the first copy survive scene loads, while any later copy
 * destroys itself in Awake. The Never rating choice is saved to PlayerPrefs, and LevelManager
 * reads it before offering the prompt again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpManager : MonoBehaviour {

    public GameObject popUpCanvas;

    public Text popUpHeadingText;
    public Text popUpMessageText;
 
	public  Image okButton;
    public Image appQuitYesButton;
    public Image appQuitNoButton;
    public Image rateYesButton;
    public Image rateLaterButton;
    public Image rateNeverButton;

    private static PopUpManager instance = null;

    void Awake()
    {
        // A second copy, for example one from reloading a scene that contains this object, is
        // destroyed at once so only the first remains.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);                                
            instance = this;
        }
    }

    void Start () {

		DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        // Only the live instance clears the reference, so destroying a duplicate leaves the
        // original registered.
        if (instance == this)
        {
            instance = null;
        }
    }
    public void DisplayPopUp()
    {
        
        // The OK mode sets no text; callers such as MainGameUIManager fill in the heading and
        // message themselves.
        appQuitNoButton.gameObject.SetActive(false);
        appQuitYesButton.gameObject.SetActive(false);
        rateYesButton.gameObject.SetActive(false);
        rateLaterButton.gameObject.SetActive(false);
        rateNeverButton.gameObject.SetActive(false);

        okButton.gameObject.SetActive(true);
        popUpCanvas.gameObject.SetActive(true);
    }

    public void OKPressed()
    {
        popUpCanvas.gameObject.SetActive(false);
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
    }

    public void displayApplicationQuitPopup()
    {
        appQuitNoButton.gameObject.SetActive(true);
        appQuitYesButton.gameObject.SetActive(true);
        okButton.gameObject.SetActive(false);
        rateYesButton.gameObject.SetActive(false);
        rateLaterButton.gameObject.SetActive(false);
        rateNeverButton.gameObject.SetActive(false);
        popUpHeadingText.text = "Alert";
        popUpMessageText.text = "Are you sure you want to quit this game?";
        popUpCanvas.gameObject.SetActive(true);
    }

    public void quitGame()
    {
        Application.Quit();
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
    }

    public void showRatingPopup()
    {
        rateYesButton.gameObject.SetActive(true);
        rateLaterButton.gameObject.SetActive(true);
        rateNeverButton.gameObject.SetActive(true);
        appQuitNoButton.gameObject.SetActive(false);
        appQuitYesButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(false);
        popUpHeadingText.text = "RATE THIS GAME";
        popUpMessageText.text = "How do you like this game? Help others by rating it on the AppStore";
        popUpCanvas.gameObject.SetActive(true);
    }

    public void RatingYesPressed()
    {
        FindObjectOfType<AdsInappManager>().showRateUs();        
        popUpCanvas.gameObject.SetActive(false);
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
    }

    public void RatingNeverPressed()
    {
        // Stores NeverRate as 1 and saves at once, which stops LevelManager from showing this
        // prompt after later wins.
        PlayerPrefs.SetInt("NeverRate", 1);
        PlayerPrefs.Save();
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        popUpCanvas.gameObject.SetActive(false);
    }

}
