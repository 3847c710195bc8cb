/*
 * Opens a fixed store-page URL through Application.OpenURL, logging the click and the URL.
 */
using UnityEngine;

public class FreeVersionPurchaseAdFree : MonoBehaviour {

	public void PurchaseAdFree()
	{
		Debug.Log ("Purchase Ad Free button clicked");

		Application.OpenURL("market://details?id=com.talvivia.beachvolleyball2016");

		Debug.Log ("OpenURL - market://details?id=com.talvivia.beachvolleyball2016");
	}
}
