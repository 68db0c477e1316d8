// Stand-in for Unity Ads (UnityEngine.Advertisements, a video ad service): ready once initialized; Show
// reports a finished ad on the next frame. Nothing is shown.
namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public System.Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool isInitialized;

		public static bool allowPrecache;

		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static bool isReady(string zoneId = null)
		{
			return isInitialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Engine.Later(() => {
				if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
			});
		}
	}
}
