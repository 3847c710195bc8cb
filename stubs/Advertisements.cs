// Stands in for the Unity Ads SDK (namespace UnityEngine.Advertisements): an ad is ready while
// Advertisement.adsReady is true, and Show reports Advertisement.nextResult to the result callback at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>Host/test switch: false means no ad is ready.</summary>
		public static bool adsReady = true;

		/// <summary>Host/test switch: the result the next shown ad reports.</summary>
		public static ShowResult nextResult = ShowResult.Finished;

		static Advertisement()
		{
			Engine.OnReset += () =>
			{
				adsReady = true;
				nextResult = ShowResult.Finished;
			};
		}

		public static bool IsReady()
		{
			return adsReady;
		}

		public static bool IsReady(string placementId)
		{
			return adsReady;
		}

		public static void Show()
		{
			Show(null, null);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (!adsReady)
			{
				showOptions?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			Console.WriteLine("[ad] Unity Ads " + (placementId ?? "video") + " shown");
			showOptions?.resultCallback?.Invoke(nextResult);
		}
	}
}
