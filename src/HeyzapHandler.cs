using System;
using UnityEngine;
using Heyzap;

/// <summary>
/// 	Heyzap handler.
/// </summary>
public class HeyzapHandler : MonoBehaviour
{
	/// <summary>
	/// 	Banner position.
	/// </summary>
	public enum BannerPosition
	{
		Top,
		Bottom
	}

	/// <summary>
	/// Preload rewarded video.
	/// </summary>
	public bool PreloadRewardedVideo;

	#region  Inspector Vars

	[SerializeField]
	private bool _showMediationTestSuite;

	[SerializeField]
	private bool _showInternalDebugLogs;

	[SerializeField]
	private bool _showThirdPartyDebugLogs;

	#endregion

	#region  Private Const Vars

	// Your Heyzap Publisher Id which is used to initialize the SDK.
	private const string PublisherID = "YOUR_HEYZAP_PUBLISHER_ID";

	#endregion

	#region  Instance

	private static HeyzapHandler _instance = null;

	/// <summary>
	///  Instance of this class.
	/// </summary>
	public static HeyzapHandler Instance
	{
		get
		{
			return _instance;
		}
	}

	#endregion

	#region  Delegate Callbacks

	/// <summary>
	/// Occurs when interstitial ad available.
	/// </summary>
	public Action<string> OnInterstitialAdAvailable;

	/// <summary>
	/// Occurs when interstitial ad show.
	/// </summary>
	public Action<string> OnInterstitialAdShow;

	/// <summary>
	/// Occurs when interstitial ad hide.
	/// </summary>
	public Action<string> OnInterstitialAdHide;

	/// <summary>
	/// Occurs when interstitial ad show failed.
	/// </summary>
	public Action<string> OnInterstitialAdShowFailed;

	/// <summary>
	/// Occurs when interstitial ad fetch failed.
	/// </summary>
	public Action<string> OnInterstitialAdFetchFailed;

	/// <summary>
	/// Occurs when interstitial ad audio started.
	/// </summary>
	public Action<string> OnInterstitialAdAudioStarted;

	/// <summary>
	/// Occurs when interstitial ad audio finished.
	/// </summary>
	public Action<string> OnInterstitialAdAudioFinished;

	/// <summary>
	/// Occurs when banner ad loaded.
	/// </summary>
	public Action<string> OnBannerAdLoaded;

	/// <summary>
	/// Occurs when banner ad error.
	/// </summary>
	public Action<string> OnBannerAdError;

	/// <summary>
	/// Occurs when banner ad leave application.
	/// </summary>
	public Action<string> OnBannerAdLeaveApplication;

	/// <summary>
	/// Occurs when rewarded video ad available.
	/// </summary>
	public Action<string> OnRewardedVideoAdAvailable;

	/// <summary>
	/// Occurs when rewarded video ad show.
	/// </summary>
	public Action<string> OnRewardedVideoAdShow;

	/// <summary>
	/// Occurs when rewarded video ad hide.
	/// </summary>
	public Action<string> OnRewardedVideoAdHide;

	/// <summary>
	/// Occurs when rewarded video ad show failed.
	/// </summary>
	public Action<string> OnRewardedVideoAdShowFailed;

	/// <summary>
	/// Occurs when rewarded video ad fetch failed.
	/// </summary>
	public Action<string> OnRewardedVideoAdFetchFailed;

	/// <summary>
	/// Occurs when rewarded video ad audio started.
	/// </summary>
	public Action<string> OnRewardedVideoAdAudioStarted;

	/// <summary>
	/// Occurs when rewarded video ad audio finished.
	/// </summary>
	public Action<string> OnRewardedVideoAdAudioFinished;

	/// <summary>
	/// Occurs when rewarded video ad result complete.
	/// </summary>
	public Action<string> OnRewardedVideoAdResultComplete;

	/// <summary>
	/// Occurs when rewarded video ad result incomplete.
	/// </summary>
	public Action<string> OnRewardedVideoAdResultIncomplete;

	#endregion

	#region  Main Methods.

	/// <summary>
	///	Setting up instance of HeyzapHandler This class.
	/// </summary>
	private void Awake()
	{
		// A second handler, such as one in a reloaded scene, destroys its own game object so
		// Instance keeps pointing at the first; anything else on that object is destroyed with it.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		// The instance is kept across scenes only if the game object survives scene loads; nothing
		// here marks it to persist.
		_instance = this;
	}

	/// <summary>
	///	 Preloads the rewarded video ad when enabled.
	/// </summary>
	public void Start()
	{
		// This fetch runs in Start, which Unity calls before Init unless the game calls Init from
		// Awake, so it may be requested before HeyzapAds.Start has run.
		if (PreloadRewardedVideo)
		{
			// preload rewarded video ad.
			PreloadRewardedVideoAd();
		}
	}

	/// <summary>
	/// 	Initilaize ad networks.
	/// </summary>
	public void Init()
	{
		// register delegate callback
		HZInterstitialAd.SetDisplayListener(InterstitialAdCallback);
		
		// register delegate callback
		HZIncentivizedAd.SetDisplayListener(RewardedVideoAdCallback);

		// register delegate callback
		HZBannerAd.SetDisplayListener(BannerAdCallback);

		// Heyzap SDK initialization.
		HeyzapAds.Start(PublisherID, HeyzapAds.FLAG_NO_OPTIONS);

		// The test suite is opened right after Start, so it must stay after the SDK call; with the
		// flag off in a release build it never appears.
		if (_showMediationTestSuite)
		{
			// Shows the Mediation test suite. 
			HeyzapAds.ShowMediationTestSuite();
		}

		// Both log settings are applied on every Init, so the inspector values override any
		// earlier call to InternalDebugLogs or ThirdPartyDebugLogs.
		InternalDebugLogs(_showInternalDebugLogs);

		// false = Production mode with maximum performance and no logs.
		// true = Enables various logs in console for debugging.
		ThirdPartyDebugLogs(_showThirdPartyDebugLogs);
	}

	/// <summary>
	/// 	Internal debug logs.
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
	public void InternalDebugLogs(bool isEnabled)
	{
		if (isEnabled)
		{
			HeyzapAds.ShowDebugLogs();
		}
		else
		{
			HeyzapAds.HideDebugLogs();
		}
	}

	/// <summary>
	/// 	Third party debug logs.
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
	public void ThirdPartyDebugLogs(bool isEnabled)
	{
		if (isEnabled)
		{
			HeyzapAds.ShowThirdPartyDebugLogs();
		}
		else
		{
			HeyzapAds.HideThirdPartyDebugLogs();
		}
	}

	/// <summary>
	/// 	Expensive work.
	/// </summary>
	/// <param name="isPaused">If set to <c>true</c> Callbacks from network SDKs are temporarily delayed to avoid simultaneous expensive work.</param>
	public void ExpensiveWork(bool isPaused)
	{
		// Each pause should be paired with a resume; while paused, callbacks from network SDKs are
		// delayed, so ad events may arrive late.
		if (isPaused)
		{
			// Pause background tasks
			HeyzapAds.PauseExpensiveWork();
		}
		else
		{
			// Resume background tasks
			HeyzapAds.ResumeExpensiveWork();
		}
	}

	#endregion

	#region  Heyzap Ads Implementation

	#region  Interstitial Ads

	/// <summary>
	/// 	Pre-caches interstitial ad media content and data.
	/// </summary>
	public void PreloadInterstitialAd()
	{
		HZInterstitialAd.Fetch();
	}

	/// <summary>
	/// 	Pre-caches interstitial ad media content and data.
	/// </summary>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public void PreloadInterstitialAd(string tag)
	{
		// Fetching with a tag caches an ad under that tag; later tagged availability checks and
		// shows must pass the same tag to find it.
		HZInterstitialAd.Fetch(tag);
	}

	/// <summary>
	/// 	Shows the interstitial ad.
	/// </summary>
	public void ShowInterstitialAd()
	{
		// Unlike the rewarded path, no availability check is made before showing; an empty cache
		// is reported by the SDK through the "failed" state.
		HZInterstitialAd.Show();
	}

	/// <summary>
	/// 	Shows the interstitial ad.
	/// </summary>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public void ShowInterstitialAd(string tag)
	{
		// HZShowOptions is custom option for tag.
		HZIncentivizedShowOptions showOptions = null;

		// check tag is null or not
		if (tag == null) {
			// Throw an Null Arguments Exception
			throw new ArgumentNullException ("tag");
		} else {
			// HZIncentivizedShowOptions is custom option for tag.
			showOptions = new HZIncentivizedShowOptions ();

			// Assing tag to HZIncentivizedShowOptions
			showOptions.Tag = tag;
		}
		// Show Interstitial Ad.
		HZInterstitialAd.ShowWithOptions (showOptions);
	}

	/// <summary>
	/// 	Determines whether an interstitial ad is available for presentation.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</returns>
	public bool IsInterstitialAvailable()
	{
		return HZInterstitialAd.IsAvailable();
	}

	/// <summary>
	/// 	Determines whether an interstitial ad is available for presentation.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</returns>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public bool IsInterstitialAvailable(string tag)
	{
		// check Tag is Null or not
		if (tag == null) {
			// Throw an Null Arguments Exception
			throw new ArgumentNullException ("tag");
		}
		// A null tag throws instead of falling back to the untagged check, so callers without a
		// tag must use the overload with no argument.
		return HZInterstitialAd.IsAvailable (tag);
	}

	#endregion

	#region  Banner Ads

	/// <summary>
	/// 	Shows the banner ad.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public void ShowBannerAd(BannerPosition position,string tag=null)
	{
		// HZBannerShowOptions is custom option for tag.
		HZBannerShowOptions showBanner = new HZBannerShowOptions();

		// set banner position.
		showBanner.Position = (position == BannerPosition.Top) ? HZBannerShowOptions.POSITION_TOP : HZBannerShowOptions.POSITION_BOTTOM;

		// set banner size.
		showBanner.SelectedAdMobSize = HZBannerShowOptions.AdMobSize.MEDIUM_RECTANGLE;

		// set banner size.
		showBanner.SelectedFacebookSize = HZBannerShowOptions.FacebookSize.BANNER_HEIGHT_50;

		// Check Tag is null or not
		if (tag != null) {
			//  Assing tag to HZBannerShowOption
			showBanner.Tag = tag;
		}

		// Show Banner Ad.
		HZBannerAd.ShowWithOptions(showBanner);
	}

	/// <summary>
	/// Hide the banner ad.
	/// </summary>
	public void HideBannerAd()
	{
		// Hide leaves the banner in place to be shown again, while Destroy removes it; a later
		// ShowBannerAd is needed after either.
		HZBannerAd.Hide();
	}

	/// <summary>
	/// Destroy the banner ad.
	/// </summary>
	public void DestroyBannerAd()
	{
		HZBannerAd.Destroy();
	}

	#endregion

	#region  Rewarded Video Ads

	/// <summary>
	/// 	Pre-caches rewared video ad media content and data.
	/// </summary>
	public void PreloadRewardedVideoAd()
	{
		HZIncentivizedAd.Fetch();
	}

	/// <summary>
	/// 	Pre-caches rewarded video ad media content and data.
	/// </summary>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public void PreloadRewardedVideoAd(string tag)
	{
		HZIncentivizedAd.Fetch(tag);
	}

	/// <summary>
	/// Shows the rewarded video ad.
	/// </summary>
	public void ShowRewardedVideoAds()
	{
		// Only shows when the untagged check passes; if nothing is cached the call is silently
		// skipped, so callers get no show, failed or result callback and must not wait for one to
		// grant a reward.
		if (HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Show();
		}
	}

	/// <summary>
	/// Shows the rewarded video ad.
	/// </summary>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public void ShowRewardedVideoAds(string tag)
	{
		// HZShowOptions is custom option for tag.
		HZIncentivizedShowOptions showOptions = null;

		// check tag is null or not
		if (tag == null) {
			// Throw an Null Arguments Exception
			throw new ArgumentNullException ("tag");
		} else {
			// HZIncentivizedShowOptions is custom option for tag.
			showOptions = new HZIncentivizedShowOptions ();

			// Assing tag to HZIncentivizedShowOptions
			showOptions.Tag = tag;
		}
		// Availability is checked for this tag specifically, so an ad fetched under a different
		// tag or without a tag does not count; nothing is shown and no event fires when this
		// returns false.
		if (HZIncentivizedAd.IsAvailable(tag))
		{
			HZIncentivizedAd.ShowWithOptions(showOptions);
		}
	}

	/// <summary>
	/// Determines whether an rewarded video ad is available for presentation.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</returns>
	public bool IsRewardedVideoAvailable()
	{
		return HZIncentivizedAd.IsAvailable();
	}

	/// <summary>
	/// Determines whether an rewarded video ad is available for presentation.
	/// </summary>
	/// <returns><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</returns>
	/// <param name="tag">Provide tag for more information about ad network.</param>
	public bool IsRewardedVideoAvailable(string tag)
	{
		// check Tag is Null or not
		if (tag == null) {
			// Throw an Null Arguments Exception
			throw new ArgumentNullException ("tag");
		}
		return HZIncentivizedAd.IsAvailable (tag);
	}

	#endregion

	#endregion
	#region  Callbacks

	/// <summary>
	/// 	Banners the ad callback.
	/// </summary> 
	/// <param name="adState">Ad state.</param>
	/// <param name="adTag">Ad tag.</param>
	private void BannerAdCallback(string adState, string adTag)
	{
		Debug.Log("BannerAdCallback AdState : " + adState + " - AdTag : " + adTag);

		// States are matched by exact, case-sensitive comparison; a state not listed here is only
		// logged and raises no event.
		if (string.Equals(adState, "loaded")) {
			// Each event is checked for null before it is raised so states with no subscriber are
			// skipped; a subscriber that throws stops the rest of this callback.
			if (OnBannerAdLoaded != null)
			OnBannerAdLoaded(adTag);
		}

		if (string.Equals(adState, "error")) {
			if (OnBannerAdError != null)
			OnBannerAdError(adTag);
		}

		if (string.Equals(adState, "leave_application")) {
			if (OnBannerAdLeaveApplication != null)
			OnBannerAdLeaveApplication(adTag);
		}
	}

	/// <summary>
	/// 	Interstitials the ad callback.
	/// </summary>
	/// <param name="adState">Ad state.</param>
	/// <param name="adTag">Ad tag.</param>
	private void InterstitialAdCallback(string adState, string adTag)
	{
		Debug.Log("InterstitialAdCallback AdState : " + adState + " - AdTag : " + adTag);

		// The checks are independent ifs rather than else-ifs, but since each state string is
		// distinct at most one event fires per call.
		if (string.Equals(adState, "show")) {
			if (OnInterstitialAdShow != null)
			OnInterstitialAdShow(adTag);
		}

		if (string.Equals(adState, "available")) {
			if (OnInterstitialAdAvailable != null)
			OnInterstitialAdAvailable(adTag);
		}

		if (string.Equals(adState, "hide")) {
			if (OnInterstitialAdHide != null)
			OnInterstitialAdHide(adTag);
		}

		// "failed" is reported as a show failure; a failed fetch comes through separately as
		// "fetch_failed".
		if (string.Equals(adState, "failed")) {
			if (OnInterstitialAdShowFailed != null)
			OnInterstitialAdShowFailed(adTag);
		}

		if (string.Equals(adState, "fetch_failed")) {
			if (OnInterstitialAdFetchFailed != null)
			OnInterstitialAdFetchFailed(adTag);
		}

		if (string.Equals(adState, "audio_starting")) {
			if (OnInterstitialAdAudioStarted != null)
			OnInterstitialAdAudioStarted(adTag);
		}

		if (string.Equals(adState, "audio_finished")) {
			if (OnInterstitialAdAudioFinished != null)
			OnInterstitialAdAudioFinished(adTag);
		}
	}

	/// <summary>
	/// Rewardeds the video ad callback.
	/// </summary>
	/// <param name="adState">Ad state.</param>
	/// <param name="adTag">Ad tag.</param>
	private void RewardedVideoAdCallback(string adState, string adTag)
	{
		Debug.Log("RewardedVideoAdCallback AdState : " + adState + " - AdTag : " + adTag);

		// Interstitial and rewarded callbacks share state names, so the same string maps to a
		// different event depending on which listener received it.
		if (string.Equals(adState, "show")) {
			if ( OnRewardedVideoAdShow != null)
				OnRewardedVideoAdShow(adTag);
		}

		if (string.Equals(adState, "available")) {
			if ( OnRewardedVideoAdAvailable != null)
				OnRewardedVideoAdAvailable(adTag);
		}

		if (string.Equals(adState, "hide")) {
			if ( OnRewardedVideoAdHide != null)
				OnRewardedVideoAdHide(adTag);
		}

		if (string.Equals(adState, "failed")) {
			if ( OnRewardedVideoAdShowFailed != null)
				OnRewardedVideoAdShowFailed(adTag);
		}

		if (string.Equals(adState, "fetch_failed")) {
			if ( OnRewardedVideoAdFetchFailed != null)
				OnRewardedVideoAdFetchFailed(adTag);
		}

		if (string.Equals(adState, "audio_starting")) {
			if ( OnRewardedVideoAdAudioStarted != null)
				OnRewardedVideoAdAudioStarted(adTag);
		}

		if (string.Equals(adState, "audio_finished")) {
			if ( OnRewardedVideoAdAudioFinished != null)
				OnRewardedVideoAdAudioFinished(adTag);
		}

		// Rewards should be granted here, not on hide: hide fires for both complete and incomplete
		// views, and incomplete views arrive as a separate state.
		if (string.Equals(adState, "incentivized_result_complete")) {
			if ( OnRewardedVideoAdResultComplete != null)
				OnRewardedVideoAdResultComplete(adTag);
		}

		if (string.Equals(adState, "incentivized_result_incomplete")) {
			if ( OnRewardedVideoAdResultIncomplete != null)
				OnRewardedVideoAdResultIncomplete(adTag);
		}
	}

	#endregion
}
