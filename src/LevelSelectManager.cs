/*
 * Drives the level select screen, keeping each level's lock state in PlayerPrefs under
 * "Level{n}Locked", where 0 means playable and 1 means locked. Start seeds that state on first run
 * and clears every lock once "inAppPurchased" is 1. Update then recolours each button label from
 * the same keys every frame and routes Escape to the back action. A button press reads the key
 * again and either stores the choice in "LevelSelected" and fades away, or shows a locked popup.
 * Both paths request an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class LevelSelectManager : MonoBehaviour
{
    /// <summary>
    /// Labels in level order: element i is coloured from the key for level i + 1, so element 0
    /// follows level 1.
    /// </summary>
    public Text[] ButtonText;

	// Use this for initialization
	void Start()
    {
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject);
        // A new player has no stored progress: levels 2 to 10 start locked.
        if (!PlayerPrefs.HasKey("Level2Locked"))
        {
            // Level 1 is never written here, so its key stays absent and reads as 0, which leaves
            // it playable.
            for (int i = 2; i <= 10; i++)
            {
                PlayerPrefs.SetInt("Level" + i + "Locked", 1);
            }
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.GetInt("inAppPurchased") == 1)
        {
            for (int i = 0; i < 10; i++)
            {
                // Index i clears level i + 1, so indexes 0 to 9 cover levels 1 to 10, including
                // level 1, which gets a stored key this way.
                PlayerPrefs.SetInt("Level" + (i + 1) + "Locked", 0);
                PlayerPrefs.Save();
            }
        }
    }

	// Update is called once per frame
	void Update()
    {
        EscapeButtonPressed();
        TextColor();
    }

    public void SelectButtonPressed(int level)
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        // A missing key reads as 0, so a level that was never written counts as unlocked. A value
        // other than 0 or 1 matches neither branch, and the press only plays the sound.
        if (PlayerPrefs.GetInt("Level" + level + "Locked") == 0)
        {
            PlayerPrefs.SetInt("LevelSelected", level);
            PlayerPrefs.Save();
            GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject, 2);
            GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
        }
        else if (PlayerPrefs.GetInt("Level" + level + "Locked") == 1)
        {
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().DisplayPopUp();
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpHeadingText.text = "Level Locked";
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpMessageText.text = "Level, you are trying to select is locked. Please complete all previous levels to unlock this level.";
            GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
        }
    }

    public void BackButtonPressed()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject, 0);
        GameObject.Find("CrossPromotion").GetComponent<CrossPromotion>().showCPIcon();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showInterstitialAd();
    }

    void EscapeButtonPressed()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonPressed();
        }
    }

    void TextColor()
    {
        for (int i = 0; i < ButtonText.Length; i++)
        {
            if (PlayerPrefs.GetInt("Level" + (i + 1) + "Locked") == 0)
            {
                ButtonText[i].color = Color.yellow;
            }
            if (PlayerPrefs.GetInt("Level" + (i + 1) + "Locked") == 1)
            {
                ButtonText[i].color = Color.gray;
            }
        }
    }
}
