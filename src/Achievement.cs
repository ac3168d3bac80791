using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class Achievement : MonoBehaviour
{
    public enum UnlockType
    {
        ShipBody,
        TrailMaterial,
        Undefined
    };


    #region Properties
    public UnlockType AchievementUnlockType { get; protected set; }

    public bool Unlocked { get; protected set; }

    public bool Reported { get; protected set; }
    #endregion

    // Achievement attributes used by both iOS and Android
    [SerializeField]
    private string unlockName;

    [SerializeField]
    private string androidID;

    [SerializeField]
    private string iosID;

    [SerializeField]
    private float scoreToUnlock;

    // Unlocked object data (only one set will have non-null values)
    [SerializeField]
    private GameObject shipBody;
    [SerializeField]
    private Sprite uiPreview;

    [SerializeField]
    private GameObject trailMaterial;

    /// <summary>
    /// Reads and reloads the unlocked objects referenced in achievement.
    /// 
    /// This allows us to avoid touching the state of this function
    /// when updating the internal state of the achievement, and to
    /// do so only on shared interface function calls.
    /// </summary>
    public void ReloadAchievementData()
    {
        DetermineUnlockType();
        LoadFromDisk();
    }

    /// <summary>
    /// Sets the AchievementUnlockType based on non-null values in the rest of the data.
    /// </summary>
    private void DetermineUnlockType()
    {
        if (shipBody)
        {
            AchievementUnlockType = UnlockType.ShipBody;
        }
        else if (trailMaterial)
        {
            AchievementUnlockType = UnlockType.TrailMaterial;
        }
        else
        {
            AchievementUnlockType = UnlockType.Undefined;
        }
    }

    /// <summary>
    /// Accessor for the achievement's unlock name
    /// </summary>
    /// <returns></returns>
    public string GetUnlockName()
    {
        return unlockName;
    }

    /// <summary>
    /// Accessor for the achievement's required score to unlock
    /// </summary>
    /// <returns></returns>
    public float GetScoreToUnlock()
    {
        return scoreToUnlock;
    }

    /// <summary>
    /// Accessor for the achievement's unlocked ship body
    /// </summary>
    /// <returns></returns>
    public GameObject GetShipBody()
    {
        if (AchievementUnlockType == UnlockType.ShipBody)
        {
            return shipBody;
        }

        return null;
    }

    /// <summary>
    /// Accessor for the achievement's ship body UI preview
    /// </summary>
    /// <returns></returns>
    public Sprite GetUIPreview()
    {
        // The preview is returned for either unlock type but not when neither object is set.
        if (AchievementUnlockType != UnlockType.Undefined && uiPreview)
        {
            return uiPreview;
        }

        return null;
    }

    /// <summary>
    /// Accessor for the achievement's ship trail material
    /// </summary>
    /// <returns></returns>
    public GameObject GetTrailMaterial()
    {
        if (AchievementUnlockType == UnlockType.TrailMaterial)
        {
            return trailMaterial;
        }

        return null;
    }

    /// <summary>
    /// Generates a unique achievement identifier.
    /// </summary>
    /// <returns></returns>
    public string GetAchievementHashCode()
    {
        // Concatenates both IDs to generate the hash
        return string.Format("{0}{1}", androidID, iosID);
    }

    /// <summary>
    /// Accessor for android identifier.
    /// </summary>
    /// <returns></returns>
    public string GetAndroidID()
    {
        return androidID;
    }

    /// <summary>
    /// Accessor for iOS identifier.
    /// </summary>
    /// <returns></returns>
    public string GetIOSID()
    {
        return iosID;
    }

    /// <summary>
    /// Saves this achievements state to disk. 
    /// </summary>
    public void SaveToDisk()
    {
        AchievementStateSerializer.Singleton.SaveState(this);
    }

    /// <summary>
    /// Loads this achievements state from disk.
    ///
    /// Sets reported and unlocked values based on disk.
    /// </summary>
    public void LoadFromDisk()
    {
        bool unlocked;
        bool reported;

        AchievementStateSerializer.Singleton.LoadState(this, out unlocked, out reported);

        // Both Unlocked and Reported properties should never have a setter outside of this class.
        // Since we use them through the frontend API.
        Unlocked = unlocked;
        Reported = reported;
    }

    /// <summary>
    /// Given a score, checks whether new unlocks need to occur. Also reports on unlock.
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    public bool UnlockAchievementWithScore(float score)
    {
        // Unlocks only once; a later higher score returns false and does not report again.
        if (score >= scoreToUnlock && !Unlocked)
        {
            // Sets as unlocked.
            Unlocked = true;
            Debug.Log("Achievement unlocked.");

            // Saved before reporting, so the unlock persists even if the report callback never
            // arrives.
            SaveToDisk();

            // Calls for achievements to be reported.
            Report();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Forces the achievement to be unlocked immediately, bypassing score checking. 
    /// </summary>
    /// <param name="setAsReported">Whether to set this achievement as reported. Only set to true if you
    /// are manually pushing achievement unlocks on run (i.e. for button press).</param>
    public void ForceUnlockAchievement(bool setAsReported = false)
    {
        if (setAsReported)
        {
            Reported = true;
        }

        // Passing its own threshold always meets the score test, so this unlocks unless the
        // achievement is already unlocked.
        UnlockAchievementWithScore(scoreToUnlock);
    }

    /// <summary>
    /// Sends an achievement progress report to the Google Play Game platform
    /// </summary>
    public void Report()
    {
        PlayGamesPlatform.Instance.ReportProgress(androidID, 100.0, delegate (bool success) {
            // Runs when the service responds, so Reported is saved a second time with the outcome;
            // failure sets it back to false.
            Reported = success;

            if (success)
            {
                Debug.Log("Achievement successfully reported.");
            }
            else
            {
                Debug.Log("Achievement failed to report.");
            }

            SaveToDisk();
        });
    }

    /// <summary>
    /// Mainly a debug function to output the internal parameters for an achievement.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return string.Format("{0}, {1}, {2}, {3}",
            unlockName,
            Unlocked,
            Reported,
            AchievementUnlockType
            );
    }
}
