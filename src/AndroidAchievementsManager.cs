using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Keeps the achievements in step with the Google Play Games service. SocialServicesManager adds it
/// to its own object.
/// </summary>
public class AndroidAchievementsManager : AchievementsManager
{
    /// <summary>
    /// Asks the active social platform (Play Games once activated) for the player's achievements and
    /// hands them on.
    /// </summary>
    protected override void GetAllAchievementsFromRemote(Action<IAchievement[]> callback)
    {
        Social.LoadAchievements(delegate (IAchievement[] remoteAchievements)
        {
            if (callback != null)
            {
                callback(remoteAchievements);
            }
        });
    }

    /// <summary>
    /// For each known achievement: one the service has completed is unlocked here as reported; one
    /// the best score of its level reaches is unlocked (and reported); one unlocked here but not yet
    /// reported is reported. onSyncCompleted is called once, after the service has answered.
    /// </summary>
    public override void SynchronizeWithRemote(Action onSyncCompleted)
    {
        GetAllAchievementsFromRemote(delegate (IAchievement[] remoteAchievements)
        {
            // The best scores are read from disk, as the menu may not have loaded them yet.
            ScoreManager.ReloadScores();

            foreach (Achievement a in GetAllAchievements())
            {
                if (!a.Unlocked && CompletedOnRemote(a, remoteAchievements))
                {
                    a.ForceUnlockAchievement(true);
                }

                Level level = LevelsManager.Instance ? LevelsManager.Instance.GetLevelForAchievement(a) : null;
                if (level != null)
                {
                    a.UnlockAchievementWithScore(ScoreManager.GetScore(level.levelName));
                }

                if (a.Unlocked && !a.Reported)
                {
                    a.Report();
                }
            }

            if (onSyncCompleted != null)
            {
                onSyncCompleted();
            }
        });
    }

    private static bool CompletedOnRemote(Achievement a, IAchievement[] remoteAchievements)
    {
        if (remoteAchievements == null)
        {
            return false;
        }

        foreach (IAchievement remote in remoteAchievements)
        {
            if (remote != null && remote.id == a.GetAndroidID() && remote.completed)
            {
                return true;
            }
        }

        return false;
    }
}
