using UnityEngine;
using GooglePlayGames;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Mananges the state of achievements, and integrates with the social services for achievements.
/// </summary>
public abstract class AchievementsManager : MonoBehaviour
{
    public const string ACHIEVEMENTS_RESOURCE_FOLDER = "Achievements";
    
    #region PlayerPrefs key
    private const string NEW_ACHIEVEMENT_UNLOCKED_KEY = "AchievementsManager.newachievementunlocked";
    #endregion

    /// <summary>
    /// Attempts to request all unlocked achievements from the remote.
    /// Operates on a callback, as some remote services are asynchrnous. (Google play for example)
    /// </summary>
    /// <param name="callback"></param>
    abstract protected void GetAllAchievementsFromRemote(Action<IAchievement[]> callback);
    
    /// <summary>
    /// Tests every achievement it can find, and unlocks them if possible with the user's score.
    /// </summary>
    abstract public void SynchronizeWithRemote(Action onSyncCompleted);


    /// <summary>
    /// Returns the achievements linked to the given level, with their locked/unlocked status 
    /// reloaded from disk.
    /// </summary>
    public Achievement[] GetAchievementsForLevel(string levelName)
    {
        // Load the level prefab
        string levelPath = LevelLoader.GetPrefabResourcePath(levelName);
        Level l = Resources.Load<Level>(levelPath);
        // Assumes the level prefab exists; a missing resource makes l null and this line throws.
        Achievement[] a = l.GetLevelAchievements();

        // Reload achievement status from disk
        if (a != null)
        {
            // Reloads each achievement so its type and disk state are current before the caller
            // uses them.
            foreach (Achievement m in a)
            {
                m.ReloadAchievementData();
            }
        }

        return a;
    }

    /// <summary>
    /// Returns an array of all known achievements.
    /// </summary>
    /// <returns></returns>
    public Achievement[] GetAllAchievements()
    {
        // Load all achievements currently defined
        Achievement[] achievements = Resources.LoadAll<Achievement>(ACHIEVEMENTS_RESOURCE_FOLDER);
        // Each call reloads every achievement, so the unlock type and state are current.
        foreach (Achievement m in achievements)
        {
            // Reload achievement status from disk
            m.ReloadAchievementData();
        }

        return achievements;
    }

    /// <summary>
    /// Returns an array of achievements currently unlocked.
    /// </summary>
    /// <returns></returns>
    public Achievement[] GetAllUnlockedAchievements()
    {
        Achievement[] all = GetAllAchievements();

        List<Achievement> unlocked = new List<Achievement>();
        foreach(Achievement a in all)
        {
            if (a.Unlocked)
            {
                unlocked.Add(a);
            }
        }

        return unlocked.ToArray();
    }

    /// <summary>
    /// Sets the achievement as the new achievement unlocked (to mark achievement as 
    /// un-displayed)
    /// </summary>
    /// <param name="a"></param>
    public void SetNewAchievementUnlocked(Achievement a)
    {
        // Stores the unlock name, so only the last unlocked achievement is kept and names should
        // be unique.
        PlayerPrefs.SetString(NEW_ACHIEVEMENT_UNLOCKED_KEY, a.GetUnlockName());
    }

    /// <summary>
    /// Gets the achievement marked as the new achievement unlocked, or null if there is none.
    /// </summary>
    public Achievement GetNewAchievementUnlocked()
    {
        if (!PlayerPrefs.HasKey(NEW_ACHIEVEMENT_UNLOCKED_KEY))
        {
            return null;
        }

        string name = PlayerPrefs.GetString(NEW_ACHIEVEMENT_UNLOCKED_KEY);

        Achievement[] a = GetAllAchievements();
        foreach (Achievement m in a)
        {
            // Matches by unlock name; the first achievement with that name wins.
            if (m.GetUnlockName() == name)
            {
                // Found the achievement!
                return m;
            }
        }

        return null;
    }

    /// <summary>
    /// Clears the new achievement unlocked value.
    /// </summary>
    public void ClearNewAchievementsUnlocked()
    {
        PlayerPrefs.DeleteKey(NEW_ACHIEVEMENT_UNLOCKED_KEY);
    }

    /// <summary>
    /// Returns whether a new achievement has been unlocked (i.e. to synchronise with remote 
    /// or display)
    /// </summary>
    /// <returns></returns>
    public bool HasNewAchievementUnlocked()
    {
        return PlayerPrefs.HasKey(NEW_ACHIEVEMENT_UNLOCKED_KEY);
    }
}
