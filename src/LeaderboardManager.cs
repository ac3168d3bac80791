/*
 * Maps level names to online leaderboard identifiers and handles score posting and leaderboard
 * display through Unity's Social API and Google Play Games. Every path checks
 * SocialServicesManager.Instance.IsAuthenticated first. When not signed in, the two display
 * methods ask that manager to authenticate and call themselves again from its callback, while
 * PostScore logs a warning and returns.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
	/// <summary>
	/// Keys must match the level names callers pass exactly, including spaces, case and dashes; a
	/// name that differs in any character is treated as having no leaderboard.
	/// </summary>
	private Dictionary<string, string> leaderboardTags = new Dictionary<string, string>
	{
		{
			"Tutorial 1",
			"YOUR_LEADERBOARD_ID_01"
		},
		{
			"Tutorial 2",
			"YOUR_LEADERBOARD_ID_02"
		},
		{
			"Tutorial 3",
			"YOUR_LEADERBOARD_ID_03"
		},
		{
			"Level 1 - easy",
			"YOUR_LEADERBOARD_ID_04"
		},
		{
			"Level 1_1",
			"YOUR_LEADERBOARD_ID_05"
		},
		{
			"Level 1_2",
			"YOUR_LEADERBOARD_ID_06"
		},
		{
			"Level 1_3",
			"YOUR_LEADERBOARD_ID_07"
		},
		{
			"Level 1_4",
			"YOUR_LEADERBOARD_ID_08"
		},
		{
			"Level 1_5",
			"YOUR_LEADERBOARD_ID_09"
		},
		{
			"Level 1_6",
			"YOUR_LEADERBOARD_ID_10"
		},
		{
			"Level 1_7",
			"YOUR_LEADERBOARD_ID_11"
		},
		{
			"Level 1_8",
			"YOUR_LEADERBOARD_ID_12"
		},
		{
			"Level 2 - easy",
			"YOUR_LEADERBOARD_ID_13"
		},
		{
			"Level 3 - Easy to medium",
			"YOUR_LEADERBOARD_ID_14"
		},
		{
			"Level 4 - easy to medium",
			"YOUR_LEADERBOARD_ID_15"
		},
		{
			"Level 5 - easy to medium",
			"YOUR_LEADERBOARD_ID_16"
		},
		{
			"Level 5_1",
			"YOUR_LEADERBOARD_ID_17"
		},
		{
			"Level 6 - Medium",
			"YOUR_LEADERBOARD_ID_18"
		},
		{
			"Level 6_1 - Medium",
			"YOUR_LEADERBOARD_ID_19"
		},
		{
			"Level 7 - Medium",
			"YOUR_LEADERBOARD_ID_20"
		},
		{
			"Level 8 - Medium",
			"YOUR_LEADERBOARD_ID_21"
		},
		{
			"Level 9 - Medium",
			"YOUR_LEADERBOARD_ID_22"
		},
		{
			"Level 10 - Medium",
			"YOUR_LEADERBOARD_ID_23"
		},
		{
			"Level 11 - Medium",
			"YOUR_LEADERBOARD_ID_24"
		},
		{
			"Level 12 - Medium",
			"YOUR_LEADERBOARD_ID_25"
		},
		{
			"Level 13 - Medium to hard",
			"YOUR_LEADERBOARD_ID_26"
		},
		{
			"Level 14 - Hard",
			"YOUR_LEADERBOARD_ID_27"
		},
		{
			"Level 15 - Hard",
			"YOUR_LEADERBOARD_ID_28"
		},
		{
			"Level 16 - Hard",
			"YOUR_LEADERBOARD_ID_29"
		},
		{
			"Level 16_1",
			"YOUR_LEADERBOARD_ID_30"
		},
		{
			"Level 17 - Hard",
			"YOUR_LEADERBOARD_ID_31"
		},
		{
			"Level 18 - Hard",
			"YOUR_LEADERBOARD_ID_32"
		},
		{
			"Level 19 - Hard",
			"YOUR_LEADERBOARD_ID_33"
		},
		{
			"Level 20 - Hard",
			"YOUR_LEADERBOARD_ID_34"
		},
		{
			"Level 21 - Hard",
			"YOUR_LEADERBOARD_ID_35"
		},
		{
			"Level 22",
			"YOUR_LEADERBOARD_ID_36"
		}
	};

	/// <summary>
	/// Forwards the platform's success flag to onSuccess. When the user is unauthenticated it
	/// returns without invoking onSuccess, so callers get no callback in that case.
	/// </summary>
	public void PostScore(string levelName, float score, Action<bool> onSuccess)
	{
		if (!SocialServicesManager.Instance.IsAuthenticated)
		{
			Debug.LogWarning("Cannot publish score to online leaderboard because the user is not authenticated.");
			return;
		}
		if (leaderboardTags.ContainsKey(levelName))
		{
			// Scores are sent as floored hundredths: 12.345 becomes 1234, and -0.001 becomes -1
			// because flooring goes toward negative infinity.
			long value = Mathf.FloorToInt(score * 100f);
			Social.ReportScore(value, leaderboardTags[levelName], delegate(bool success)
			{
				if (onSuccess != null)
				{
					onSuccess(success);
				}
			});
		}
		else if (onSuccess != null)
		{
			// An unknown level name reports false only when a callback is supplied; with no
			// callback nothing is logged.
			Debug.LogError("Invalid level name for submission of score to online leaderboard.");
			onSuccess(false);
		}
	}

	/// <summary>
	/// Returns true only when the board UI opened immediately. Otherwise it starts sign-in and
	/// returns false, and a successful sign-in re-enters this method, which then opens the UI.
	/// </summary>
	public bool ShowLeaderboard(string levelName)
	{
		if (!leaderboardTags.ContainsKey(levelName))
		{
			return false;
		}
		if (leaderboardTags.ContainsKey(levelName) && SocialServicesManager.Instance.IsAuthenticated)
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardTags[levelName]);
			return true;
		}
		if (!SocialServicesManager.Instance.IsAuthenticated)
		{
			SocialServicesManager.Instance.AuthenticateUser(delegate(bool success)
			{
				if (success)
				{
					ShowLeaderboard(levelName);
				}
			});
			return false;
		}
		return false;
	}

	/// <summary>
	/// Opens the platform's list of all leaderboards, using the same authenticate-then-retry
	/// pattern; false means sign-in is pending or has failed.
	/// </summary>
	public bool ShowLeaderboardUI()
	{
		if (SocialServicesManager.Instance.IsAuthenticated)
		{
			Social.ShowLeaderboardUI();
			return true;
		}
		SocialServicesManager.Instance.AuthenticateUser(delegate(bool success)
		{
			if (success)
			{
				ShowLeaderboardUI();
			}
		});
		return false;
	}
}
