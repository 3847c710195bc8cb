using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's coins, saved in PlayerPrefs under "Coins". Rewards earned while an ad is on screen
/// are queued and paid on the next frame, once the game is running again.
/// </summary>
public class WalletManager : MonoBehaviour
{
    public const string COINS_KEY = "Coins";

    public GameObject dialog;       // "You earned N coins!" dialog
    public Text dialogText;
    public Text coinsText;          // the balance

    protected int waitingReward = 0;

    void Start()
    {
        ShowCoins();
    }

    void Update()
    {
        if (waitingReward > 0)
        {
            int reward = waitingReward;
            waitingReward = 0;
            EarnCoinsWithDialog(reward);
        }
    }

    public void AddToWaitingReward(int _coins)
    {
        waitingReward += _coins;
    }

    public void EarnCoinsWithDialog(int _coins)
    {
        PlayerPrefs.SetInt(COINS_KEY, PlayerPrefs.GetInt(COINS_KEY) + _coins);
        PlayerPrefs.Save();
        ShowCoins();

        dialogText.text = "You earned " + _coins + " coins!";
        dialog.SetActive(true);
    }

    /// <summary>
    /// For the dialog's OK button.
    /// </summary>
    public void CloseDialog()
    {
        dialog.SetActive(false);
    }

    void ShowCoins()
    {
        coinsText.text = PlayerPrefs.GetInt(COINS_KEY).ToString();
    }
}
