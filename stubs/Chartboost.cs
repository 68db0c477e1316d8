// Stand-in for the Chartboost SDK (interstitial and rewarded video ads): cache* fetches an ad by the
// next frame; show* asks shouldDisplay*, then reports the display (and the reward) on the next frame
// and the close one frame later, the impression being visible in between. Nothing is shown.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError { Internal, InternetUnavailable, NetworkFailure, NoAdFound }

#pragma warning disable 67 // dismiss and click are never reported here
	public static class Chartboost
	{
		/// <summary>
		/// The reward passed to didCompleteRewardedVideo is fixed at 1 in this stub, while
		/// Chartboost reports the amount configured for the rewarded video.
		/// </summary>
		const int reward = 1;

		static List<CBLocation> interstitials = new List<CBLocation>();
		static List<CBLocation> rewardedVideos = new List<CBLocation>();
		static bool isShowing;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			UnityEngine.Engine.Later(() => {
				if (!interstitials.Contains(location)) interstitials.Add(location);
				didCacheInterstitial?.Invoke(location);
			});
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			UnityEngine.Engine.Later(() => {
				if (!rewardedVideos.Contains(location)) rewardedVideos.Add(location);
				didCacheRewardedVideo?.Invoke(location);
			});
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return rewardedVideos.Contains(location);
		}

		public static bool isImpressionVisible()
		{
			return isShowing;
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!interstitials.Contains(location))
			{
				UnityEngine.Engine.Later(() => didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound));
				return;
			}
			if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;

			interstitials.Remove(location);
			isShowing = true;
			UnityEngine.Engine.Later(() => {
				didDisplayInterstitial?.Invoke(location);
				UnityEngine.Engine.Later(() => {
					isShowing = false;
					didCloseInterstitial?.Invoke(location);
				});
			});
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!rewardedVideos.Contains(location))
			{
				UnityEngine.Engine.Later(() => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound));
				return;
			}
			if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;

			rewardedVideos.Remove(location);
			isShowing = true;
			UnityEngine.Engine.Later(() => {
				didDisplayRewardedVideo?.Invoke(location);
				didCompleteRewardedVideo?.Invoke(location, reward);
				UnityEngine.Engine.Later(() => {
					isShowing = false;
					didCloseRewardedVideo?.Invoke(location);
				});
			});
		}
	}
}
