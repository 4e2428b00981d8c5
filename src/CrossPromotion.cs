using UnityEngine;

/// <summary>
/// Shows and hides the cross-promotion icon.
/// </summary>
public class CrossPromotion : MonoBehaviour {

	public GameObject CPIcon;

	public void showCPIcon()
	{
		CPIcon.SetActive (true);
	}

	public void hideCPIcon()
	{
		CPIcon.SetActive (false);
	}
}
