/*
 * Lowers the stored ad counter by one on start, so a stored 0 becomes -1 and delays the next
 * interstitial.
 */
using UnityEngine;

public class FreeVersionAdSupress : MonoBehaviour
{

	// Use this for initialization
	void Start () 
    {
        if (PlayerPrefs.HasKey("AdCounter"))
        {
            int count = PlayerPrefs.GetInt("AdCounter") - 1;
            PlayerPrefs.SetInt("AdCounter", count);
        }
	}
}
