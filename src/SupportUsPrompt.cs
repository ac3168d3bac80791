/*
 * When a normal ad is due, decides between showing this animated support prompt and playing a
 * plain ad. It also runs the prompt's three states: the default offer, thanks after a rewarded ad,
 * and an error. Show and Hide drive the Animator's Shown flag, and Hide deactivates the object
 * half a second later. watchedAnAd and openedStore record what the player did, so Hide logs a
 * direct close only when neither happened.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupportUsPrompt : MonoBehaviour {

	// Link to Attrakt's store page.
	private const string ANDROID_STORE_LINK = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";
	private const string IOS_STORE_LINK = "https://itunes.apple.com/us/app/example-puzzle/id0000000000?ls=1&mt=8";

	/// <summary>
	/// Chance of picking the prompt over a plain ad until it has been shown once; after that, the
	/// smaller value below applies.
	/// </summary>
	private const float PROBABILITY_TO_SHOW_INITIALLY = .3f;
	private const float PROBABILITY_TO_SHOW_AGAIN = .2f;

	private const string SHOWN_BEFORE_PREFS_KEY = "SupportUsPrompt.shownbeforekey";

	// Texts for all situations
	private const string SUPPORT_US_TEXT = "Thank you for playing our game! Support our indie team by buying the ad-free version, or by watching an ad. You will get a reward for that. It is greatly appreciated.";
	private const string AFTER_REWARDED_TEXT_1 = "We greately appreciate your support. All ads have now been disabled for ";
	private const string AFTER_REWARDED_TEXT_2 = " minutes of in-game time.";
	private const string ERROR_TEXT = "An advertisement could not be played at this time.";

	private enum PromptConfiguration {
		Default,
		PostReward,
		ErrorWithRewardedAd
	}

	// Set this fellow is you want an early-level mishap to not pop a Support ad prompt
	public bool disableSupportUsPromptNextTime = false;


	[SerializeField]
	private Button storePageButton;
	[SerializeField]
	private Button rewardedAdButton;
	[SerializeField]
	private Button closeButton;
	[SerializeField]
	private Text textField;


	private Animator anim;

	private bool watchedAnAd;
	private bool openedStore;
	/// <summary>
	/// Stays false until the first Show, so the Hide called from Start logs nothing.
	/// </summary>
	private bool shown;

	void Awake() {
		anim = GetComponent<Animator> ();
		if (!anim) {
			throw new MissingReferenceException ("SupportUsPrompt doesn't have an animator attached.");
		}
	}

	void Start() {
		Hide ();
		storePageButton.onClick.AddListener (this.OpenGameStore);
		closeButton.onClick.AddListener (this.Hide);
		rewardedAdButton.onClick.AddListener (this.ShowRewardedAd);
	}

	public void ShowNormalAdOrSupportPrompt() {
		if (AdsManager.NormalAdsEnabled && AdsManager.RewardedAdsEnabled) {
			if (AdsManager.IsTimeForNormalAd ()) {
				// Example: with the key already saved, the chance is 0.2. A roll of 0.15 shows the
				// prompt, and 0.25 plays a plain ad.
				bool shownBefore = PlayerPrefs.HasKey (SHOWN_BEFORE_PREFS_KEY);
				float probability = shownBefore ? PROBABILITY_TO_SHOW_AGAIN : PROBABILITY_TO_SHOW_INITIALLY;
				// When the flag suppresses the prompt, the plain ad plays and the flag is cleared,
				// so it affects only one decision.
				if (!disableSupportUsPromptNextTime &&
					Random.Range (0f, 1f) < probability) {
					// Show advertisement prompt. It handles unity ads.
					Show ();
					// Set the shown before flag
					PlayerPrefs.SetInt (SHOWN_BEFORE_PREFS_KEY, 1);
				} else {
					// No prompt? Show a regular ad
					AdsManager.ShowUnityAd ();

					// Reset
					disableSupportUsPromptNextTime = false;
				}
			}
		} else if (AdsManager.NormalAdsEnabled) {
			AdsManager.ShowUnityAd ();
		}
	}

	private void ShowRewardedAd() {
		// Both outcomes set watchedAnAd, so closing after a failed ad is not logged as a direct
		// close. If the ad is not ready, this callback never runs and the prompt keeps its default
		// state.
		AdsManager.ShowRewardedAd((bool success)=>{
			if (success) {
				UpdateTextAndButtons(PromptConfiguration.PostReward);
				// Analytics
				AnalyticsManager.LogSupportUsDialog("RewardedAd");
				watchedAnAd = true;
			} else {
				// incase we get an issue in loading rewarded ad. Should NOT happen
				UpdateTextAndButtons(PromptConfiguration.ErrorWithRewardedAd);
				// Analytics
				AnalyticsManager.LogSupportUsDialog("FailedRewardedAd");
				watchedAnAd = true;
			}
		});
	}

	private void UpdateTextAndButtons(PromptConfiguration config) {
		// Default shows the store and rewarded-ad buttons with no close button; the two later
		// states show only close.
		switch (config) {
		case PromptConfiguration.Default:
			storePageButton.gameObject.SetActive (true);
			rewardedAdButton.gameObject.SetActive (true);
			closeButton.gameObject.SetActive (false);
			textField.text = SUPPORT_US_TEXT;
			break;
		case PromptConfiguration.PostReward:
			storePageButton.gameObject.SetActive (false);
			rewardedAdButton.gameObject.SetActive (false);
			closeButton.gameObject.SetActive (true);
			// 900 s / 60 = 15, which the #0 format prints as 15.
			textField.text = AFTER_REWARDED_TEXT_1 + (AdsManager.REWARDED_AD_FREE_TIME / 60f).ToString ("#0") + AFTER_REWARDED_TEXT_2;
			break;
		case PromptConfiguration.ErrorWithRewardedAd:
			storePageButton.gameObject.SetActive (false);
			rewardedAdButton.gameObject.SetActive (false);
			closeButton.gameObject.SetActive (true);
			textField.text = ERROR_TEXT;
			break;
		default:
			break;
		}
	}

	public void Hide() {
		anim.SetBool ("Shown", false);
		// The delay lets the hide animation play before the object is deactivated.
		UsefulCoroutines.DelayAction (0.5f, () => this.gameObject.SetActive (false), this);

		// Analytics, only for a prompt that was shown
		if (shown && !watchedAnAd && !openedStore) {
			AnalyticsManager.LogSupportUsDialog ("DirectClose");
		}
	}

	public void Show() {
		// Cancels a deactivation that a Hide less than 0.5 s ago left pending.
		StopAllCoroutines ();
		this.gameObject.SetActive (true);
		watchedAnAd = false;
		openedStore = false;
		shown = true;
		UpdateTextAndButtons (PromptConfiguration.Default);
		anim.SetBool ("Shown", true);
		// Showing the prompt counts as an ad, restarting the 200 s wait.
		AdsManager.ResetLastAdTime ();
	}

	public void ResetAdTime() {
		AdsManager.ResetLastAdTime ();
	}

	public void OpenGameStore() {
		OpenAttraktPage ();
		// Marked after opening, so a later Hide does not log DirectClose.
		openedStore = true;
	}

	/// <summary>
	/// Static, so it can be called without a prompt instance. It opens ANDROID_STORE_LINK and logs
	/// GameStore.
	/// </summary>
	public static void OpenAttraktPage() {
		Application.OpenURL (ANDROID_STORE_LINK);
		// Analytics
		AnalyticsManager.LogSupportUsDialog ("GameStore");
	}


}
