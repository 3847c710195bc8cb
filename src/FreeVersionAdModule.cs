/*
 * Runs the ad flow of the free edition, which it detects by the product name containing "Free". On
 * each Start it bumps a launch counter stored in PlayerPrefs and shows an interstitial every
 * showCount-th time; otherwise it hands over to the rate-me prompt. Interstitials and rewarded
 * videos each try a Chartboost ad first, then Unity Ads, then Chartboost's more-apps page. Coins
 * reach the wallet through the Chartboost callbacks subscribed in OnEnable and through the Unity
 * Ads result callback. FreeVersionAdModuleReset and FreeVersionAdSupress reset or lower the same
 * counter key.
 */
using UnityEngine;
using ChartboostSDK;


using UnityEngine.Advertisements;

public class FreeVersionAdModule : MonoBehaviour
{
    public GameObject purchaseBtn;
    public GameObject puchaseBtn2;

    public RateMeModule rateMe;
    public WalletManager wallet;

	public bool showAdTest = false;

	private bool isFreeVersion;

    public int counter = 0;
    public int showCount = 2;    //2 for free version

	/// <summary>
	/// Coin amounts passed to the wallet: rewardWatch for a closed or completed ad, rewardClick for
	/// a clicked one.
	/// </summary>
	private int rewardWatch = 1;
	private int rewardClick = 3;


	public void ShowInterstitial()
	{
		Debug.Log("FreeVersionAdModule::ShowInterstitial()");

        if (Chartboost.hasInterstitial(CBLocation.MainMenu)) 
		{

	            Chartboost.showInterstitial(CBLocation.MainMenu);

		} 
		else if(Advertisement.IsReady()) 
		{

            Advertisement.Show();

			// This path credits the pending reward as soon as Show is called, without waiting for
			// the ad's result.
			wallet.AddToWaitingReward(rewardWatch);

		} 
		else if (Chartboost.hasMoreApps(CBLocation.MainMenu)) 
		{
            // Last fallback; if none of the three sources is ready, the call does nothing.
            Chartboost.showMoreApps(CBLocation.MainMenu);
		}
	}


	public void ShowRewardedVideo()
	{
        Debug.Log("FreeVersionAdModule::ShowRewardedVideo()");

        // A Chartboost video pays out later through didCompleteRewardedVideo or
        // didClickRewardedVideo, not here.
        if (Chartboost.hasRewardedVideo(CBLocation.MainMenu)) 
		{
			Chartboost.showRewardedVideo(CBLocation.MainMenu);	
		} 
		else if (Advertisement.IsReady ("rewardedVideo")) 
		{
			// Unity Ads reports the outcome to HandleShowResult, and only a finished view earns
			// coins.
			var options = new ShowOptions {resultCallback = HandleShowResult};

            Advertisement.Show("rewardedVideo", options);
		} 
		else if (Chartboost.hasMoreApps(CBLocation.MainMenu)) 
		{
            Chartboost.showMoreApps(CBLocation.MainMenu);
		}
	}


	public void IWantToEarnCoins()
	{
        Debug.Log("FreeVersionAdModule::IWantToEarnCoins()");
		
		ShowRewardedVideo();
	}


	private bool ContainsAds() 
	{
		// Case-sensitive substring match on the product name; a name without "Free" counts as the
		// paid edition.
		if (Application.productName.Contains ("Free"))
			return true;
		return false;
	}


	void Start()
	{
		isFreeVersion = ContainsAds ();

		// Paid edition: no buttons and no counter, just the rate-me prompt.
		if (isFreeVersion == false) 
		{
			rateMe.OnStart (isFreeVersion);
			return;
		}


		Debug.Log ("FreeVersionAdModule::Start()");

		purchaseBtn.SetActive(isFreeVersion);
        puchaseBtn2.SetActive(isFreeVersion);

        // Test mode shows an ad on every start and leaves the stored counter untouched.
        if (showAdTest)
        {
            ShowInterstitial();
            return;
        }

        // Without a stored key, the count starts from the serialized counter field value.
        if (PlayerPrefs.HasKey("AdCounter"))
        {
            counter = PlayerPrefs.GetInt("AdCounter");
        }

        counter += 1;
        // With showCount 2 and a stored 0, this start makes 1 and skips; the next makes 2, shows
        // the ad and stores 0 again, so an ad appears on every second start.
        if (counter >= showCount)
        {
            Debug.Log("Advertisement counter == showCount - It is time to show an ad and reset the counter. ");

            counter = 0;

            ShowInterstitial();
        }
        else
        {
            Debug.Log("Advertisement counter < showCount - skip ad this time");

            // The rate-me prompt only gets a chance on starts without an ad.
            rateMe.OnStart(isFreeVersion);
        }

        // Saved on both branches so the count survives restarts.
        PlayerPrefs.SetInt("AdCounter", counter);
        PlayerPrefs.Save();
	}


	void OnEnable()
	{
		// Handlers are attached only in the free edition, and OnDisable checks the same condition
		// so each += has a matching -=.
		if (ContainsAds () )
		{
			Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
			Chartboost.didDismissInterstitial += didDismissInterstitial;
			Chartboost.didCloseInterstitial += didCloseInterstitial;
			Chartboost.didClickInterstitial += didClickInterstitial;
			Chartboost.didCacheInterstitial += didCacheInterstitial;
			Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
			Chartboost.didDisplayInterstitial += didDisplayInterstitial;
			Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
			Chartboost.didDismissMoreApps += didDismissMoreApps;
			Chartboost.didCloseMoreApps += didCloseMoreApps;
			Chartboost.didClickMoreApps += didClickMoreApps;
			Chartboost.didCacheMoreApps += didCacheMoreApps;
			Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
			Chartboost.didDisplayMoreApps += didDisplayMoreApps;
			Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
			Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
			Chartboost.didClickRewardedVideo += didClickRewardedVideo;
			Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
			Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
			Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
			Chartboost.willDisplayVideo += willDisplayVideo;
		}
	}

	void OnDisable()
	{
		// Mirrors OnEnable; the static SDK events would otherwise keep calling into this component
		// after it is disabled.
		if (ContainsAds () )
		{

			// Remove event handlers
			Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
			Chartboost.didDismissInterstitial -= didDismissInterstitial;
			Chartboost.didCloseInterstitial -= didCloseInterstitial;
			Chartboost.didClickInterstitial -= didClickInterstitial;
			Chartboost.didCacheInterstitial -= didCacheInterstitial;
			Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
			Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
			Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
			Chartboost.didDismissMoreApps -= didDismissMoreApps;
			Chartboost.didCloseMoreApps -= didCloseMoreApps;
			Chartboost.didClickMoreApps -= didClickMoreApps;
			Chartboost.didCacheMoreApps -= didCacheMoreApps;
			Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
			Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
			Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
			Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
			Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
			Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
			Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
			Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
			Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
			Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
			Chartboost.willDisplayVideo -= willDisplayVideo;
		}
	}


	private void HandleShowResult (ShowResult result)
	{
		// Skipped and failed views only log a warning and pay nothing.
		switch (result) 
		{
			case ShowResult.Finished:

			Debug.Log ("Rewarded Video Finished");

			wallet.EarnCoinsWithDialog (rewardWatch);

			break;
	            
			case ShowResult.Skipped:
			
			Debug.LogWarning ("Rewarded Video Skipped");

			break;

			case ShowResult.Failed:

			Debug.LogWarning ("Rewarded Video Failed");

			break;
		}
	}

	#region Interstitial delegate events

	/// <summary>
	/// Returning true lets the SDK show every interstitial it is asked to.
	/// </summary>
	bool shouldDisplayInterstitial( CBLocation location )
	{
		return true;
	}

	void didDisplayInterstitial( CBLocation location )
	{
	}

	void didCacheInterstitial( CBLocation location )
	{
	}

	void didFailToLoadInterstitial( CBLocation location, CBImpressionError error )
	{
	}
	
	void didDismissInterstitial( CBLocation location )
	{
	}

	void didCloseInterstitial( CBLocation location )
    {
		// Closing an interstitial queues rewardWatch, and clicking one queues rewardClick instead.
		wallet.AddToWaitingReward( rewardWatch);	
	}

	void didClickInterstitial( CBLocation location )
	{
		wallet.AddToWaitingReward( rewardClick );	
	}

	#endregion



	#region More Apps delegate events

	bool shouldDisplayMoreApps( CBLocation location )
	{
		return true;
	}

	void didDisplayMoreApps( CBLocation location )
	{
	}
	
	void didCacheMoreApps( CBLocation location )
	{
	}
	
	void didDismissMoreApps( CBLocation location )
	{
	}
	
	void didCloseMoreApps( CBLocation location )
	{
		// More-apps rewards follow the same queue-on-close, queue-on-click pattern as
		// interstitials.
		wallet.AddToWaitingReward( rewardWatch);	
	}
	
	void didClickMoreApps( CBLocation location )
	{
		wallet.AddToWaitingReward( rewardClick);	
	}

	void didFailToLoadMoreApps( CBLocation location, CBImpressionError error )
	{
	}

	#endregion
	

	#region Rewarded Video delegate events

	bool shouldDisplayRewardedVideo( CBLocation location )
	{
		return true;
	}
	
	void didDisplayRewardedVideo( CBLocation location )
	{
	}
	
	void didCacheRewardedVideo( CBLocation location )
	{
	}
	
	void didFailToLoadRewardedVideo( CBLocation location, CBImpressionError error )
    {
	}
	
	void didDismissRewardedVideo( CBLocation location )
	{
	}
	
	void didCloseRewardedVideo( CBLocation location )
	{
	}

	void didClickRewardedVideo( CBLocation location )
	{
		// Rewarded-video payouts go through EarnCoinsWithDialog instead of the waiting-reward
		// queue used by interstitials and more-apps.
		wallet.EarnCoinsWithDialog( rewardClick);	
	}

	void didCompleteRewardedVideo( CBLocation location, int reward )
	{
		// The reward amount supplied by the SDK is ignored, and the fixed rewardWatch is paid
		// instead.
		wallet.EarnCoinsWithDialog( rewardWatch);	
	}

	void willDisplayVideo( CBLocation location )
	{
	}

	#endregion
}
