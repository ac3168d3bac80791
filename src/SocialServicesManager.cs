/*
 * Singleton that owns the online services. Awake creates the achievements and leaderboard
 * components on its own GameObject. Start configures and activates Google Play Games, requests
 * sign-in and resyncs achievements when that attempt succeeds. It also offers Facebook feed and
 * Twitter sharing. The static initialised flag is set in Awake and cleared when the owning
 * instance is destroyed, which lets coroutines wait until Instance is usable.
 */
using System;
using System.Collections;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class SocialServicesManager : MonoBehaviour
{
	private const string LINK_NAME = "Attrakt";

	private const string LINK_CAPTION = "Attrakt";

	private const string LINK_DESCRIPTION = "";

	private const string MEDIA_SOURCE = "";

	private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";

	private const string TWEET_LANGUAGE = "en";

	private const string DEFAULT_TEXT = "";

	public static SocialServicesManager Instance = null;

	private readonly Uri FEED_SHARE_LINK = new Uri("https://play.google.com/store/apps/details?id=com.TorvaDor.Attrakt");

	private readonly Uri FEED_SHARE_PICTURE = new Uri("https://lh3.googleusercontent.com/oMTRL8iXIIE1c_XIStWNZeU8wKvN9JmWxYoggPKkxATNkz_mXJ4yxXDG6xnFwnHKeZ_b=w300-rw");

	private AchievementsManager achievementsManager;

	private LeaderboardManager leaderboardsManager;

	private static bool initialised;

	public bool IsAuthenticated { get; internal set; }

	/// <summary>
	/// Ends at once when the flag is already set; otherwise it checks again every frame.
	/// </summary>
	public static IEnumerator WaitUntilInitialised()
	{
		while (!initialised)
		{
			yield return null;
		}
	}

	private void Awake()
	{
		// A second instance destroys its own GameObject before adding components, so only the
		// first one holds achievement and leaderboard managers.
		if (Instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		Instance = this;
		achievementsManager = base.gameObject.AddComponent<AndroidAchievementsManager>();
		leaderboardsManager = base.gameObject.AddComponent<LeaderboardManager>();
		initialised = true;
	}

	private void Start()
	{
		if (Instance == this)
		{
			PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().RequireGooglePlus().Build();
			PlayGamesPlatform.InitializeInstance(configuration);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			AuthenticateUser(delegate(bool success)
			{
				if (success)
				{
					ResyncAchievements();
					Debug.Log("Resyncing achievements.");
				}
			});
			UnityEngine.Object.DontDestroyOnLoad(this);
			initialised = true;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
			initialised = false;
		}
	}

	public void AuthenticateUser(Action<bool> onSuccess)
	{
		// Refreshes the cached flag from the platform first. When the user is already signed in,
		// onSuccess is not invoked, so callers' retry callbacks run only after an actual sign-in
		// attempt.
		IsAuthenticated = Social.localUser.authenticated;
		if (!IsAuthenticated)
		{
			Social.Active.localUser.Authenticate(delegate(bool success)
			{
				IsAuthenticated = success;
				if (onSuccess != null)
				{
					onSuccess(success);
				}
			});
		}
	}

	public void ResyncAchievements()
	{
		Debug.Log("Commencing ship resync.");
		achievementsManager.SynchronizeWithRemote(delegate
		{
			Debug.Log("Achievements resync completed.");
		});
	}

	public AchievementsManager GetAchievementsManager()
	{
		return achievementsManager;
	}

	public LeaderboardManager GetLeaderboardManager()
	{
		return leaderboardsManager;
	}

	public void ShareOnFacebook()
	{
		if (!FB.IsInitialized)
		{
			// FB.Init completes asynchronously, so the share is issued from its callback when the
			// SDK is not yet initialised.
			FB.Init(delegate
			{
				FB.FeedShare(string.Empty, FEED_SHARE_LINK, LINK_NAME, LINK_CAPTION, LINK_DESCRIPTION, FEED_SHARE_PICTURE, MEDIA_SOURCE);
			});
		}
		else
		{
			FB.FeedShare(string.Empty, FEED_SHARE_LINK, LINK_NAME, LINK_CAPTION, LINK_DESCRIPTION, FEED_SHARE_PICTURE, MEDIA_SOURCE);
		}
	}

	public void ShareOnTwitter()
	{
		// Both query values are URL-escaped before being appended to the tweet intent address.
		Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(DEFAULT_TEXT) + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
	}
}
