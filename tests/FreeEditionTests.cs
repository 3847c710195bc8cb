/*
 * Checks how the free edition behaves at launch, using the console text each launch prints. Launch
 * either starts a fresh world or resets the engine while keeping saved values. It sets
 * Application.productName to pick the free or paid edition, runs an optional setup for the ad
 * readiness flags and opens a scene for three frames inside Shown. Coins and AdCounter are read
 * from PlayerPrefs, so they carry from one launch to the next.
 */
using System;
using System.IO;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class FreeEditionTests
{
	/// <summary>
	/// Any other product name, such as "Volley Example", is the paid edition in these tests.
	/// </summary>
	const string Free = "Volley Example Free";

	// One launch of the menu: the last launch ends, a new world starts with the saved values kept.
	// Returns what the screen (console) showed.
	static string Launch(Action setup = null, string scene = "Menu", bool fresh = false, string product = Free)
	{
		if (fresh) Play.Fresh(); else Engine.Reset();
		Application.productName = product;
		// Setup runs after the reset and before the scene opens, so the flags it sets are in place
		// when the menu starts.
		if (setup != null) setup();
		return Shown(() => { Play.Open(scene); Play.Frames(3); });
	}

	static string Shown(Action run)
	{
		TextWriter old = Console.Out;
		StringWriter screen = new StringWriter();
		Console.SetOut(screen);
		// The old writer is restored in finally, so a failing run does not leave the console
		// captured.
		try { run(); } finally { Console.SetOut(old); }
		return screen.ToString();
	}

	static int Coins { get { return PlayerPrefs.GetInt(WalletManager.COINS_KEY); } }

	[Fact]
	public void SecondLaunchShowsAnAdAndPaysItsCoinsFirstAsksForARating()
	{
		// A fresh world's first launch asks for a rating and shows no ad; the second launch shows
		// an interstitial and pays 1 coin.
		string first = Launch(fresh: true);
		Assert.Contains("[RateMeText]", first);
		Assert.DoesNotContain("[ad]", first);
		Assert.Equal(0, Coins);

		string second = Launch();
		Assert.Contains("[ad] Chartboost interstitial", second);
		Assert.Contains("[Earned] You earned 1 coins!", second);
		Assert.Contains("[Coins] 1", second);
		Assert.DoesNotContain("[RateMeText]", second);
		Assert.Equal(1, Coins);
	}

	[Fact]
	public void PaidEditionShowsNoAdAndKeepsItsScreen()
	{
		Launch(fresh: true, product: "Volley Example");
		string second = Launch(product: "Volley Example");
		Assert.DoesNotContain("[ad]", second);
		Assert.Contains("[RateMeText]", second);
		Assert.Null(GameObject.Find("Purchase"));
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void RewardedVideoPaysOnlyWhenFinished()
	{
		Launch(fresh: true);
		int[] paid = { 1, 2, 2 };
		ShowResult[] results = { ShowResult.Finished, ShowResult.Finished, ShowResult.Skipped };
		for (int i = 0; i < results.Length; i++)
		{
			// Round 0 has Chartboost ready. Rounds 1 and 2 fall back to Unity Ads; the first video
			// finishes and the second is skipped, so coins go 1, 2, 2.
			Chartboost.adsReady = i == 0;
			Advertisement.nextResult = results[i];
			Assert.True(Scenes.Click("Purchase"));
			string shown = Shown(() => { Assert.True(Scenes.Click("EarnCoinsNow")); Play.Frames(2); });
			Assert.Contains(i == 0 ? "Chartboost rewarded" : "Unity Ads rewardedVideo", shown);
			Assert.Equal(paid[i], Coins);
		}
	}

	[Fact]
	public void BackFromAMatchOrTheCustomizationScreenIsNoLaunch()
	{
		Launch(fresh: true);
		// a match (FreeVersionAdSupress), then back to the menu
		Assert.DoesNotContain("[ad]", Shown(() => { Play.Open("Game"); Play.Frames(3); Play.Open("Menu"); Play.Frames(3); }));
		// AdCounter stays at 1 through both returns, so the ad still comes on the next real
		// launch, which sets it back to 0.
		Assert.Equal(1, PlayerPrefs.GetInt("AdCounter"));
		// the customization screen (FreeVersionAdModuleReset), then back to the menu
		Assert.DoesNotContain("[ad]", Shown(() => { Play.Open("Customization"); Play.Frames(3); Play.Open("Menu"); Play.Frames(3); }));
		Assert.Equal(1, PlayerPrefs.GetInt("AdCounter"));
		Assert.Contains("[ad]", Launch());
		Assert.Equal(0, PlayerPrefs.GetInt("AdCounter"));
	}

	[Fact]
	public void ChartboostThenUnityAdsThenMoreAppsAndNothingWhenNoneIsReady()
	{
		// Each pair of launches is one plain launch and one ad launch. Every ad shown pays 1 coin,
		// so coins go 1, 2, 3 and stay at 3 when no ad is ready.
		Launch(fresh: true);
		string both = Launch();
		Assert.Contains("[ad] Chartboost interstitial", both);
		Assert.DoesNotContain("Unity Ads", both);

		Launch();
		Assert.Contains("[ad] Unity Ads video", Launch(() => Chartboost.adsReady = false));
		Assert.Equal(2, Coins);

		Launch();
		Assert.Contains("[ad] Chartboost more apps", Launch(() => Chartboost.adsReady = Advertisement.adsReady = false));
		Assert.Equal(3, Coins);

		Launch();
		Assert.DoesNotContain("[ad]", Launch(() => Chartboost.adsReady = Chartboost.moreAppsReady = Advertisement.adsReady = false));
		Assert.Equal(3, Coins);
	}
}
