/*
 * Sends Unity Analytics custom events for level loads, completions, skips and support-dialog
 * choices. Each static method builds a fresh parameter dictionary under a fixed event name and
 * keeps no state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {

	private const string LEVEL_LOADED = "LevelLoaded";
	private const string LEVEL_COMPLETED = "LevelCompleted";
	private const string LEVEL_SKIPPED = "LevelSkipped";
	private const string SUPPORT_DIALOG = "SupportDialogOpened";

	public static void LogLevelLoaded(string levelName) {
		Analytics.CustomEvent(LEVEL_LOADED, new Dictionary<string, object>{
			{ "LevelName", levelName }
		});
	}

	/// <summary>
	/// The star count is not passed in; it is derived from the score by asking the level itself.
	/// </summary>
	public static void LogLevelCompleted(Level level, float score, float timeSpentSolving, float numberOfAttemptsToComplete) {
		Analytics.CustomEvent(LEVEL_COMPLETED, new Dictionary<string, object> {
			{ "LevelName", level.levelName}, 
			{ "Score", score },
			{ "Stars", level.GetStarsForScore(score) },
			{ "TimeSpentSolving", timeSpentSolving },
			{ "NumberOfAttempts", numberOfAttemptsToComplete }

		});
	}


	public static void LogLevelSkipped(string levelName, float timeSpentSolving, float numberOfAttempts) {
		Analytics.CustomEvent(LEVEL_SKIPPED, new Dictionary<string, object> {
			{ "LevelName", levelName },
			{ "TimeSpentSolving", timeSpentSolving },
			{ "NumberOfAttempts", numberOfAttempts }
		});
	}

	/// <summary>
	/// buttonPressed carries the support prompt's outcome tag, such as RewardedAd or DirectClose.
	/// </summary>
	public static void LogSupportUsDialog(string buttonPressed) {
		Analytics.CustomEvent(SUPPORT_DIALOG, new Dictionary<string, object> {
			{ "ButtonPressed", buttonPressed }
		});
	}
}
