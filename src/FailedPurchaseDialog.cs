/*
 * Dialog buttons: OK hides the dialog, and Earn Coins first asks the ad module for a rewarded
 * video, then hides it.
 */
using UnityEngine;
using UnityEngine.UI;


public class FailedPurchaseDialog : MonoBehaviour
{
    public FreeVersionAdModule adModule;

	public void Btn_OK_Pressed()
	{
		this.gameObject.SetActive(false);
	}

	public void Btn_EarnCoinsNow_Pressed()
    {
        adModule.IWantToEarnCoins();
		this.gameObject.SetActive(false);
	}
}
