/*
 * Runs rewarded video and interstitial ads through Chartboost and Unity Ads, and pays the player
 * when a rewarded video finishes. Awake stores the first instance as the one SharedManager returns
 * and initializes Unity Ads; OnEnable and OnDisable attach and detach the Chartboost callbacks in
 * matching pairs. ShowVideo prefers a ready Chartboost video and falls back to Unity Ads. Either
 * network's completion path ends in adding hearts or bananas, chosen by GameController's
 * isHeartsAd flag. isShowingRewardedVideo and the main camera's audio mute are set together when a
 * video starts and cleared together on the close and reward paths, followed by HideBananaGroup.
 */
using ChartboostSDK;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {

	public string iosUnityGameId = "YOUR_IOS_UNITY_GAME_ID";
	public string androidUnityGameId = "YOUR_ANDROID_UNITY_GAME_ID";

	public string unityAdsRewardVideoId = "rewardedVideoZone";

	/// <summary>
	/// Amounts added by AddHearts or AddBananas after a finished rewarded video; which one is used
	/// depends on GameController.isHeartsAd at reward time.
	/// </summary>
	public int rewardHearts = 20;
	public int rewardBananas = 30;

	/// <summary>
	/// Set true by ShowVideo when a video starts and reset on close, on reward, and in the Unity
	/// Ads result callback; hidden from the Inspector because only code drives it.
	/// </summary>
	[HideInInspector]
	public bool isShowingRewardedVideo = false;

	/// <summary>
	/// Static singleton slot; Awake fills it only while it is empty, so a later instance leaves the
	/// first one in place.
	/// </summary>
	private static AdManager sharedInstance;

 			
	void Awake()
	{
		if (sharedInstance == null)		sharedInstance = this;
		if(Advertisement.isSupported) {
			// Precaching is enabled before Initialize so videos can load ahead of a ShowVideo
			// call.
			Advertisement.allowPrecache = true;
			Advertisement.Initialize (androidUnityGameId, false);
		} else {
			Debug.Log ("Platform not supported");
		}
	}
	// Use this for initialization
	void Start () {
		// Keeps the ad object alive across scene loads so the callbacks registered in OnEnable
		// keep arriving between levels.
		DontDestroyOnLoad (this.gameObject);
		isShowingRewardedVideo = false;
	}
	
	/// <summary>
	/// Stops pending invokes and coroutines, then clears the static slot so SharedManager returns
	/// null afterwards.
	/// </summary>
	void OnDestroy() {
		CancelInvoke ();
		StopAllCoroutines ();
		if (sharedInstance != null) {
			Destroy (sharedInstance);
			sharedInstance = null;
		}
	}
	
	/// <summary>
	/// Every handler added here is removed by the matching line in OnDisable; keeping the two lists
	/// in step stops callbacks from reaching a disabled component and avoids double subscription
	/// when it is re-enabled.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impression-related events
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
	}
	
	void OnDisable()
	{
		// Remove event handlers
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
	}
	
	/// <summary>
	/// Returns whatever Awake stored, or null before Awake runs or after OnDestroy clears it.
	/// </summary>
	public static AdManager SharedManager(){
		
		return sharedInstance;
	}

	#region Chartboost Delegate methods
	
	private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
		 
		print ("reward video failed to Load= " + error.ToString());
	}
	
	private void didDismissRewardedVideo(CBLocation location) {
	}
	
	/// <summary>
	/// Closing a rewarded video unmutes the game and hides the banana group whether or not the
	/// reward was granted; the payout itself comes from didCompleteRewardedVideo.
	/// </summary>
	private void didCloseRewardedVideo(CBLocation location) {
		isShowingRewardedVideo = false;
		Camera.main.audio.mute = false;

		CheckDuringGameplay ();
	}
	
	private void didClickRewardedVideo(CBLocation location) {
	}

	
	private void didCacheRewardedVideo(CBLocation location) {
		print ("reward video cached");
	}
	
	private bool shouldDisplayRewardedVideo(CBLocation location) {
		return true;
	}

	// Called when an interstitial has failed to come back from the server
	private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		Debug.Log (string.Format("didFailToLoadInterstitial Chartboost: {0} at location {1}", error, location));
	}
	
	// Called when the user dismisses the interstitial
	private void didDismissInterstitial(CBLocation location) {
		Debug.Log("didDismissInterstitial: " + location);
	}
	
	// Called when the user closes the interstitial
	private void didCloseInterstitial(CBLocation location) {
		Debug.Log("didCloseInterstitial: " + location);
	}
	
	// Called when the user clicks on the interstitial
	private void didClickInterstitial(CBLocation location) {
		Debug.Log("didClickInterstitial: " + location);
	}
	
	// Called when an interstitial has been received, before it is presented on screen
	private void didCacheInterstitial(CBLocation location) {
		Debug.Log(string.Format("didCacheInterstitial Chartboost: {0}", location));
	}
	
	// Return true if the interstitial can be displayed.
	private bool shouldDisplayInterstitial(CBLocation location) {
		Debug.Log("shouldDisplayInterstitial: " + location);
		return true;
	}
	
	// Called when an interstitial has been displayed on the screen
	private void didDisplayInterstitial(CBLocation location) {
		Debug.Log("didDisplayInterstitial: " + location);
	}

	// Called after a video has completed and the user should be rewarded
	private void didCompleteRewardedVideo(CBLocation location, int reward) {
		Debug.Log(string.Format("reward video complete: reward {0} at location {1}", reward, location));
		CacheVideo ();
		RewardAward ();
		
	}
	
	private void didDisplayRewardedVideo(CBLocation location) {
	} 
	#endregion
	
	#region UNity Ads
	
	private void DidFailToShowAd (string adBuddizError){
		
		print ("didFailToLoadInterstitial AdBuddiz");
	}
	
	private void DidCacheAd (){
		print ("didCacheInterstitial AdBuddiz");
	}
	
	private void DidShowAd (){
	
	}
	
	private void DidClick (){
	}
	
	private void DidHideAd (){
		
	}

	private void OnVideoFinished (bool ad_was_shown) {
		Debug.Log("On Video Finished");
	}

	/// <summary>
	/// On success the reward goes through RewardAward; on failure it performs the same reset
	/// RewardAward does, without adding anything.
	/// </summary>
	private void OnV4VCResult(bool success, string name, int amount) {
		if (success)
		{
			Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			RewardAward();
		}
		else
		{
			Debug.LogWarning("V4VC FAILED!");
			isShowingRewardedVideo = false;
			Camera.main.audio.mute = false;
			CheckDuringGameplay();
		}
	}

	
	#endregion
	
	
	public void CacheVideo (){
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		print ("start cache reward video"); 
	}

	public void CacheInterstial (){

		Chartboost.cacheInterstitial (CBLocation.Default);
		print ("start cache Interstitials");
	}
	
	/// <summary>
	/// Alternates the stored IsChartboost preference between 0 and 1 on each call (a missing key
	/// reads as 0, so the first call stores 1); both branches show an interstitial and immediately
	/// cache the next one.
	/// </summary>
	public void ShowInterstial (){
		var isChartboost = PlayerPrefs.GetInt("IsChartboost");
		
		if (isChartboost == 0) {
			Chartboost.showInterstitial(CBLocation.Default);
			Chartboost.cacheInterstitial(CBLocation.Default);
			
			isChartboost = 1;
		} else {
			print ("show chartboost Interstitials");
			Chartboost.showInterstitial (CBLocation.Default);
			Chartboost.cacheInterstitial (CBLocation.Default);
			isChartboost = 0;
		}
		

		// Saving right away persists the toggle even if the app closes while the ad is on screen.
		PlayerPrefs.SetInt("IsChartboost", isChartboost);
		PlayerPrefs.Save();
	}

	
	/// <summary>
	/// Reports whether a Chartboost rewarded video is cached; when none is, it starts a cache
	/// request as a side effect so a later check may succeed.
	/// </summary>
	bool CanShowChartboost(){
		bool isAvailable = Chartboost.hasRewardedVideo (CBLocation.Default);
		if (!isAvailable) {
			Chartboost.cacheRewardedVideo (CBLocation.Default);
		}
		return isAvailable;
	}
	
	/// <summary>
	/// Readiness is checked for the unityAdsRewardVideoId placement; when it is not ready, the
	/// method only re-enables precaching.
	/// </summary>
	bool CanShowUnityAds (){
		bool isAvailable = Advertisement.isReady(unityAdsRewardVideoId);
		if (!isAvailable) {
			Advertisement.allowPrecache = true;
		}
		return isAvailable;
	}
	
	/// <summary>
	/// Both helpers run before the OR, so a missing Chartboost video is still requested even when
	/// Unity Ads is ready.
	/// </summary>
	public bool canShowVideoAd () {
		bool chartboostResult = CanShowChartboost();
		bool unityAdsResult = CanShowUnityAds();
		
		return chartboostResult || unityAdsResult;
	}
	
	/// <summary>
	/// Returns true when a video was started. Example: Chartboost has no video and Unity Ads is
	/// ready, so CanShowChartboost requests a cache, audio is muted, the flag is set and
	/// Advertisement.Show runs; its callback pays out later on a Finished result. When neither
	/// network is ready, CacheVideo runs and false is returned.
	/// </summary>
	public bool ShowVideo () {
		
		bool chartboostResult = CanShowChartboost();
		bool unityAdsResult = CanShowUnityAds();
		
		if (chartboostResult || unityAdsResult) {
			Camera.main.audio.mute = true;
			
			isShowingRewardedVideo = true;
			
			if (chartboostResult){
				Chartboost.showRewardedVideo (CBLocation.Default);
			}else if (unityAdsResult){

				Advertisement.Show (unityAdsRewardVideoId, new ShowOptions {
					pause = false,
					resultCallback = result => {
						Debug.Log("unity ad result= " + result.ToString());
						// Only a Finished result pays out; other results fall through to the same
						// reset of precache, flag, mute and banana group.
						if (result.ToString().Equals("Finished")){
							if (GameController.SharedController().isHeartsAd)
								AddHearts(rewardHearts);
							else AddBananas(rewardBananas);
						}

						Advertisement.allowPrecache = true;
						isShowingRewardedVideo = false;
						Camera.main.audio.mute = false;

						
						CheckDuringGameplay();
					}
				});
			}
			
			print ("show reward video");
		} else {
			print("reward video not loaded");
			CacheVideo();
		}
		
		return chartboostResult || unityAdsResult;
	}
	
	/// <summary>
	/// Shared tail of the close and reward paths; hides the banana group in GameController.
	/// </summary>
	private void CheckDuringGameplay (){
		GameController.SharedController().HideBananaGroup();
	}
	
	/// <summary>
	/// Reads isHeartsAd at payout time, so the reward type follows the GameController state at that
	/// moment rather than when the video was requested.
	/// </summary>
	private void RewardAward (){
		if (GameController.SharedController().isHeartsAd)
			AddHearts(rewardHearts);
		else AddBananas(rewardBananas);

		
		isShowingRewardedVideo = false;
		Camera.main.audio.mute = false;
		CheckDuringGameplay();
	}

	/// <summary>
	/// Adds to the stored count through Controller and shows the new total on the hearts label; for
	/// example, 5 stored hearts with rewardHearts 20 writes and displays 25.
	/// </summary>
	void AddHearts(int val){
		int newHearts = Controller.GetHearts() + val;
		Controller.SetHearts(newHearts);
			GameController.SharedController().heartsLabel.text = newHearts.ToString();
	}

	/// <summary>
	/// Same pattern as AddHearts for bananas: 10 stored plus rewardBananas 30 writes and displays
	/// 40.
	/// </summary>
	void AddBananas(int val){
		int newBananas = Controller.GetBananas() + val;
		Controller.SetBananas(newBananas);
		GameController.SharedController().bananaLabel.text = newBananas.ToString();
	}
	
	
	/// <summary>
	/// Asks Chartboost only; isShowingRewardedVideo is the flag that tracks rewarded videos from
	/// both networks.
	/// </summary>
	public bool isAdShowing(){
		return Chartboost.isImpressionVisible();
	}
}
