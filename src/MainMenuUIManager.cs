/*
 * Runs the main menu: on start it fades the canvas in and shows the banner ad and the
 * cross-promotion icon, and each button plays the click sound before handing off to the fade, ad
 * or store helpers. It also handles the remove-ads purchase through the billing binding. Handlers
 * are attached in OnEnable and detached in OnDisable, so callbacks reach this object only while it
 * is enabled. The buy and restore actions raise showPurchaseMessage, which makes OnGUI draw a
 * dimming overlay until a completion handler clears it. A verified purchase sets "inAppPurchased"
 * to 1, the flag the level select screen reads to unlock every level.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class MainMenuUIManager : MonoBehaviour
{
    public GameObject SettingIcon;
    /// <summary>
    /// Set by removeAdsClicked and restorePurchaseClicked and cleared by their completion handlers
    /// whatever the result. While it is true, OnGUI covers the screen every frame.
    /// </summary>
    private bool showPurchaseMessage = false;
    /// <summary>
    /// Created lazily by InitStyles and then reused, so the overlay texture is built only once.
    /// </summary>
    private GUIStyle currentStyle = null;

    // Use this for initialization
    void Start ()
    {
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject);
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showBannerAd();
        GameObject.Find("CrossPromotion").GetComponent<CrossPromotion>().showCPIcon();
    }
	
	// Update is called once per frame
	void Update()
    {
        EscapeButtonPressed();
        // Turns the icon at 15 degrees per second about z; scaling by deltaTime keeps the rate
        // independent of frame rate.
        SettingIcon.transform.Rotate(new Vector3(0, 0, Time.deltaTime * -15));
    }

    public void PlayButtonPressed()
    {
        GameObject.Find("FadeManager").GetComponent<FadeManager>().FadeTransition(GameObject.Find("Canvas").gameObject, 1);
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        GameObject.Find("CrossPromotion").GetComponent<CrossPromotion>().hideCPIcon();
    }

    public void RateUsButtonPressed()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showRateUs();
    }

    public void MoreGamesButtonPressed()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().showMoreApps();
    }

    public void PrivacyPolicyButtonPressed()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().ButtonSoundClip();
        GameObject.Find("AdsInAppManager").GetComponent<AdsInappManager>().ShowPrivacyPolicy();
    }

    void EscapeButtonPressed()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().displayApplicationQuitPopup();
        }
    }

    // ---------------------------------- in app purchas


    void OnEnable()
    {
        // Request for billing products
        NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);

        // Register for callbacks
        Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishRequestForBillingProducts;
        Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
    }

    void OnDisable()
    {
        // Un-register for callbacks.
        Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishRequestForBillingProducts;
        Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
        Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
    }

    #region Event handlers
    /// <summary>
    /// Only logs the result and does not store the product list. A null array skips the loop.
    /// </summary>
    private void OnDidFinishRequestForBillingProducts(BillingProduct[] _products, string _error)
    {
        Debug.Log(string.Format("Billing products request finished. Error = {0}.", _error));

        if (_products != null)
        {
            Debug.Log(string.Format("Totally {0} billing products information were received.", _products.Length));

            // Sample : Printing all the billing product information.
            foreach (BillingProduct _product in _products)
            {
                Debug.Log(_product.ToString());
            }
        }
    }
    private void OnDidFinishTransaction(BillingTransaction _transaction)
    {
        // Checking availability of local receipt and its verification state
        showPurchaseMessage = false;
        // Both checks must pass; a purchased state without a successful verification only clears
        // the overlay.
        if (_transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS && _transaction.TransactionState == eBillingTransactionState.PURCHASED)
        {
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpHeadingText.text = "Success";
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpMessageText.text = "Removed Ads Successfully!";
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().DisplayPopUp();
            FindObjectOfType<AdsInappManager>().hideBannerAd();
            PlayerPrefs.SetInt("inAppPurchased",1);
            PlayerPrefs.Save();
        }
    }

    private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error)
    {
        // Checking availability of local receipt and its verification state
        showPurchaseMessage = false;
        // Only the first restored transaction is checked. A null or empty array leaves the flag
        // unchanged.
        if (transactions != null && transactions.Length > 0 && transactions[0].VerificationState == eBillingTransactionVerificationState.SUCCESS && transactions[0].TransactionState == eBillingTransactionState.PURCHASED)
        {
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpHeadingText.text = "Success";
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().popUpMessageText.text = "Removed Ads Successfully!";
            GameObject.Find("PopupCanvas").GetComponent<PopUpManager>().DisplayPopUp();
            FindObjectOfType<AdsInappManager>().hideBannerAd();
            PlayerPrefs.SetInt("inAppPurchased", 1);
            PlayerPrefs.Save();
        }
    }

    #endregion

    public void removeAdsClicked()
    {
        showPurchaseMessage = true;
        // Buys the first product in the billing settings. The result arrives later through
        // OnDidFinishTransaction.
        NPBinding.Billing.BuyProduct(NPSettings.Billing.Products[0]);
    }

    public void restorePurchaseClicked()
    {
        showPurchaseMessage = true;
        NPBinding.Billing.RestorePurchases();
    }

    void OnGUI()
    {
        if (showPurchaseMessage)
        {
            InitStyles();
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, currentStyle);
            string message = "Please wait while processing your purchase...";
            // Scales the font from a 768-pixel reference height: at 1080 pixels, 1080 / 768 * 42
            // is about 59.06, which rounds to 59.
            GUI.skin.label.fontSize = Mathf.RoundToInt((Screen.height / 768f) * 42);
            GUI.Label(new Rect(10, 500, Screen.width, Screen.height), message);

        }
    }

    void InitStyles()
    {
        if(currentStyle == null)
        {
            // Built inside OnGUI because GUI.skin can only be read during a GUI call; the null
            // check keeps it to one texture.
            currentStyle = new GUIStyle(GUI.skin.box);
            // Black at 0.75 alpha, so the menu stays faintly visible under the overlay.
            currentStyle.normal.background = MakeTex(10, 10, new Color(0f, 0f, 0f, 0.75f));
        }
    }

    Texture2D MakeTex(int width, int height, Color col)
    {
        // A 10 by 10 call fills 100 pixels with the same colour. Apply then uploads the pixel data
        // so the texture can be drawn.
        Color[] pix = new Color[width * height];
        for(int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;
        }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;

    }

}
