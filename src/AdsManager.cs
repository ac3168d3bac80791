/*
 * Keeps one persistent instance that counts wall-clock seconds since the last normal ad and
 * decides when another is due. On destroy, the live instance writes the elapsed time to
 * PlayerPrefs, and Start reads it back as a negative lastAdTime, so the count carries on across
 * sessions. Rewarded ads go through UnityAdsManager. A successful one pushes lastAdTime forward to
 * grant ad-free time.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UnityAdsManager))]
public class AdsManager : MonoBehaviour {

	private const float TIME_BETWEEN_NORMAL_ADS = 200f;
	private const string TIME_WITHOUT_AD_PREFS_KEY = "AdsManager.timewithoutads";

	// How much time we will remove after someone watches a rewarded ad.
	public const float REWARDED_AD_FREE_TIME = 15 * 60f;

	private UnityAdsManager unityAds;
	private float lastAdTime;

	// To account for in-game pausing, instead of using Unity's Time.realtimeSinceStartup
	private static DateTime m_StartTime = DateTime.Now;

	public static AdsManager Instance { get; private set;}

	public static bool NormalAdsEnabled { get { return false; } }
	public static bool RewardedAdsEnabled {  get { return false; } }

	public static float RealtimeSinceStartup
	{
		get {
			var elapsed = DateTime.Now.Subtract (m_StartTime);
			return (float)elapsed.TotalSeconds;
		}
	}

	void Awake() {
		// A second copy destroys its whole GameObject, so Instance keeps the first one.
		if (Instance) {
			Destroy (this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (this);
		unityAds = GetComponent<UnityAdsManager> ();
	}

	void OnDestroy() {
		if (Instance == this) {
			PlayerPrefs.SetFloat (TIME_WITHOUT_AD_PREFS_KEY, TimeSinceLastNormalAd ());
			Instance = null;
		}
	}

	void Start() {
		// Example: 120 s saved gives lastAdTime -120. At 90 s into this session,
		// TimeSinceLastNormalAd is 210, which is above the 200 s limit.
		lastAdTime = -PlayerPrefs.GetFloat(TIME_WITHOUT_AD_PREFS_KEY, 0f);
	}

	public static float TimeSinceLastNormalAd() {
		if (!Instance) {
			return 0f;
		}

		return RealtimeSinceStartup - Instance.lastAdTime;
	}

	public static bool IsTimeForNormalAd() {
		if (!Instance) {
			return false;
		}

		return TimeSinceLastNormalAd() > TIME_BETWEEN_NORMAL_ADS;
	}

	public static void ResetLastAdTime() {
		if (Instance) {
			Instance.lastAdTime = RealtimeSinceStartup;
		}
	}

	public static void ShowUnityAd() {
	}

	private static void HandleRewardedAdResult(bool success, Action<bool> onRewardedAdSuccess, bool reward) {
		if (reward && success && Instance) {
			// Example: after a reset at 50 s, a rewarded success moves lastAdTime to 950, so the
			// next normal ad is due after 1150 s.
			Instance.lastAdTime += REWARDED_AD_FREE_TIME;
		}
		if (onRewardedAdSuccess != null) {
			onRewardedAdSuccess (success);
		}
	}


	// Show rewarded ad and award extra time.
	public static void ShowRewardedAd(Action<bool> OnRewardedAdSuccess, bool rewardAdFreeTime = true) {
		if (Instance) {
			// The timer is reset before the ad. If UnityAdsManager is not ready, it returns false,
			// the callback never runs, and only the reset remains.
			ResetLastAdTime ();
			Instance.unityAds.ShowRewardedAd ((bool success) => {
				HandleRewardedAdResult(success, OnRewardedAdSuccess, rewardAdFreeTime);
			});
		}
	}

}
