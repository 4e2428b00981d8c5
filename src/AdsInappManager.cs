using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Banner and interstitial ads, none once the remove-ads purchase has set "inAppPurchased" to 1,
/// and the store pages.
/// </summary>
public class AdsInappManager : MonoBehaviour {

	public string RateUsURL;
	public string MoreAppsURL;
	public string PrivacyPolicyURL;

	public void showBannerAd()
	{
		if (PlayerPrefs.GetInt ("inAppPurchased") != 1)
		{
			Advertisement.ShowBanner ();
		}
	}

	public void hideBannerAd()
	{
		Advertisement.HideBanner ();
	}

	public void showInterstitialAd()
	{
		if (PlayerPrefs.GetInt ("inAppPurchased") != 1)
		{
			Advertisement.ShowInterstitial ();
		}
	}

	public void showRateUs()
	{
		Application.OpenURL (RateUsURL);
	}

	public void showMoreApps()
	{
		Application.OpenURL (MoreAppsURL);
	}

	public void ShowPrivacyPolicy()
	{
		Application.OpenURL (PrivacyPolicyURL);
	}
}
