/*
 * Calls the achievements manager to list, force-unlock and resync achievements, and logs each
 * result through Achievement.ToString. The manager is fetched in Start, so the other methods work
 * only after Start has run.
 */
using UnityEngine;
using System.Text;

public class AchievementsTest : MonoBehaviour
{
    AchievementsManager am;

    void Start()
    {
        am = SocialServicesManager.Instance.GetAchievementsManager();
    }

    public void LoadAllAchievements()
    {
        Achievement[] achievements = am.GetAllAchievements();

        StringBuilder sb = new StringBuilder();
        foreach(Achievement a in achievements)
        {
            sb.AppendLine(a.ToString());
        }

        Debug.Log("Loading all achievements: \n" + sb.ToString());
    }

    public void GetAchievementsForLevel1()
    {
        // The level name is passed to the manager, which loads that level's prefab and reloads the
        // status of each of its achievements from disk.
        Achievement[] achievements = am.GetAchievementsForLevel("Level 1");

        StringBuilder sb = new StringBuilder();
        foreach (Achievement a in achievements)
        {
            sb.AppendLine(a.ToString());
        }

        Debug.Log("Loading all achievements: \n" + sb.ToString());
    }

    public void GetAchievementsForLevel2()
    {
        Achievement[] achievements = am.GetAchievementsForLevel("Level 2");

        StringBuilder sb = new StringBuilder();
        foreach (Achievement a in achievements)
        {
            sb.AppendLine(a.ToString());
        }

        Debug.Log("Loading all achievements: \n" + sb.ToString());
    }

    public void UnlockAchievement1()
    {
        Achievement[] achievements = am.GetAchievementsForLevel("Level 1");

        foreach (Achievement a in achievements)
        {
            // With the default argument, Reported is left unchanged, and the unlock, save and
            // report happen only for achievements that are not yet unlocked.
            a.ForceUnlockAchievement();
        }

        Debug.Log("All achievements for Level 1 unlocked.");
    }

    public void UnlockAchievement2()
    {
        Achievement[] achievements = am.GetAchievementsForLevel("Level 2");

        foreach (Achievement a in achievements)
        {
            a.ForceUnlockAchievement();
        }

        Debug.Log("All achievements for Level 2 unlocked.");
    }

    public void Resync()
    {
        Debug.Log("Before resync.");
        LoadAllAchievements();

        // "After resync" is logged only when the manager invokes this completion callback.
        am.SynchronizeWithRemote(delegate()
        {
            Debug.Log("After resync.");
            LoadAllAchievements();
        });
    }
}
