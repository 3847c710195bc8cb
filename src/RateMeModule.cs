using UnityEngine;

/// <summary>
/// Asks the player to rate the game on every showCount-th launch, counted in PlayerPrefs under
/// "RateMeCounter", until the player has rated or declined.
/// </summary>
public class RateMeModule : MonoBehaviour
{
    public const string COUNTER_KEY = "RateMeCounter";
    public const string DONE_KEY = "RateMeDone";

    public GameObject panel;        // the prompt, with Rate and No thanks buttons
    public int showCount = 3;
    public string rateUrlFree = "";
    public string rateUrlPaid = "";

    protected bool isFree = false;

    public void OnStart(bool _isFree)
    {
        isFree = _isFree;

        if (PlayerPrefs.GetInt(DONE_KEY) == 1)
        {
            return;
        }

        int counter = PlayerPrefs.GetInt(COUNTER_KEY) + 1;
        if (counter >= showCount)
        {
            counter = 0;
            panel.SetActive(true);
        }

        PlayerPrefs.SetInt(COUNTER_KEY, counter);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rate button: opens the store page of this edition and stops asking.
    /// </summary>
    public void Rate()
    {
        Application.OpenURL(isFree ? rateUrlFree : rateUrlPaid);
        Done();
    }

    /// <summary>
    /// No thanks button: stops asking.
    /// </summary>
    public void Decline()
    {
        Done();
    }

    void Done()
    {
        PlayerPrefs.SetInt(DONE_KEY, 1);
        PlayerPrefs.Save();
        panel.SetActive(false);
    }
}
