/*
 * Zeroes the stored ad counter on start, but only if the key already exists.
 */
using UnityEngine;

public class FreeVersionAdModuleReset : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        if (PlayerPrefs.HasKey("AdCounter"))
        {
            PlayerPrefs.SetInt("AdCounter", 0);
            PlayerPrefs.Save();
        }
	}
}
