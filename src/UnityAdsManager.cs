using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;

public class UnityAdsManager : MonoBehaviour {


	// Unity Ads integration IDs
	// These will be generally one for type of ad
	private static string SKIPPABLE_AD_INTEGRATION_ID = "video";
	private static string REWARDED_AD_INTEGRATION_ID = "rewardedVideo";

	public bool IsInitialized { get { return Advertisement.isInitialized; } }

	// Wait for the unity ads manager to be initialized.
	IEnumerator Start() {
		// Polls every 0.5 seconds until the SDK is initialised and has an ad ready. This only
		// logs; it does not block the show calls.
		while (!Advertisement.isInitialized || !Advertisement.IsReady()) {
			yield return new WaitForSeconds (0.5f);
		}
		Debug.Log ("Unity ads have been initialised.");
	}
	
	public bool ShowNormalAd() {
		if (!Advertisement.isInitialized || !Advertisement.IsReady(SKIPPABLE_AD_INTEGRATION_ID))
			return false;

		Advertisement.Show (SKIPPABLE_AD_INTEGRATION_ID);
		return true;
	}

	/// <summary>
	/// Only Finished counts as watched. Skipped, Failed and any other result report false. If no
	/// callback is given, the result is dropped.
	/// </summary>
	private static void HandleRewardedAdResult(ShowResult result, Action<bool> onRewardedAdWatched) {
		if (onRewardedAdWatched == null) {
			return;
		}

		switch (result) {
		case ShowResult.Finished:
			// Rewarded ad was properly finished. Return that the ad was witnessed
			onRewardedAdWatched (true);
			break;
		default:
			// In any other case, return that ad show was unsuccessful
			onRewardedAdWatched (false);
			break;
		}
	}

	public bool ShowRewardedAd(Action<bool> OnRewardedAdWatched) {
		// Returns false before showing when not ready. In that case the callback is never called,
		// so the caller gets no result.
		if (!Advertisement.isInitialized || !Advertisement.IsReady (REWARDED_AD_INTEGRATION_ID))
			return false;

		ShowOptions options = new ShowOptions ();
		options.resultCallback = (ShowResult result) => {
			// handle the rewarded result
			UnityAdsManager.HandleRewardedAdResult(result, OnRewardedAdWatched);
		};
		Advertisement.Show (REWARDED_AD_INTEGRATION_ID, options);

		return true;
	}

}
