using System.Collections.Generic;
using UnityEngine;

public class LevelsManager : MonoBehaviour
{
    // Singleton instance
    public static LevelsManager Instance;
    
    // Construct a levels manager.
    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            // The manager persists across scene loads. Later duplicates destroy themselves, so the
            // first instance keeps the loaded levels.
            DontDestroyOnLoad(this);

            // Load all levels into memory.
            levels = LevelLoader.LoadAllLevelsFromDisk();

            if (!LevelIndexManager.TryLoadIndexFile(out lindex))
            {
                // Throws instead of continuing, because index lookups below would have no index to
                // use.
                throw new UnityException("Levels manager could not load level index!");
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Level prefabs
    private Level[] levels;

    // Level index
    private LevelIndex lindex;
    
    // Get a prefab of a level with given index.
    public Level GetPrefabForIndex(int index)
    {
        return GetPrefabForName(lindex.GetLevelForIndex(index));
    }

    // Get a prefab of a level with given level name.
    public Level GetPrefabForName(string levelName)
    {
        if (levelName == null || levelName.Length == 0)
        {
            return null;
        }

        foreach (Level l in levels)
        {
            if (l.levelName == levelName)
            {
                return l;
            }
        }
        return null;
    }

    public Level GetLevelPrefabForIndex(int index)
    {
        string levelName = lindex.GetLevelForIndex(index);
        foreach (Level l in levels)
        {
            if (l.levelName == levelName)
            {
                return l;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the level for achievement.
    /// </summary>
    /// <returns>The level for achievement.</returns>
    /// <param name="a">The achievement to find the level for.</param>
    public Level GetLevelForAchievement(Achievement a)
    {
        foreach(Level l in levels)
        {
            foreach(Achievement found in l.GetLevelAchievements())
            {
                if(found == a)
                {
                    return l;
                }
            }
        }

        return null;
    }

    public Level[] GetAllLevelPrefabs()
    {
        return levels;
    }

    public int GetIndexForLevel(string levelName)
    {
        return lindex.GetIndexForLevel(levelName);
    }

    public string GetLevelForIndex(int index)
    {
        return lindex.GetLevelForIndex(index);
    }

    public LevelIndex GetLevelIndex()
    {
        return lindex;
    }

    /// <summary>
    /// Level groups.
    /// </summary>
    public enum LevelGroup
    {
        Tutorials,
        Group1,
        Group2,
        Group3
    }

    public Level[] GetLevelsForGroup(LevelGroup group)
    {
        List<Level> levelsInGroup = new List<Level>();
        // The result keeps the ordinal order of levels, which LoadAllLevelsFromDisk sorted.
        foreach(Level l in levels)
        {
            if (l.levelGroup.Equals(group))
                levelsInGroup.Add(l);
        }

        return levelsInGroup.ToArray();
    }

    /// <summary>
    /// Return whether all levels in this group are completed with some score.
    /// </summary>
    /// <returns><c>true</c>, if levels in group are completed, <c>false</c> otherwise.</returns>
    /// <param name="group">Group.</param>
    public bool AllLevelsInGroupCompleted(LevelGroup group)
    {
        // An empty group counts as completed, because the loop never returns false.
        Level[] levelsInGroup = this.GetLevelsForGroup(group);
        foreach (Level l in levelsInGroup)
        {
            if (!ScoreManager.HasScore(l.levelName))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Determines whether the given group is unlocked.
    /// </summary>
    /// <returns><c>true</c> if the group unlocked; otherwise, <c>false</c>.</returns>
    /// <param name="levelGroup">The group.</param>
    public bool GroupUnlocked(LevelGroup levelGroup)
    {
        // Unlocking chains down: Group3 needs Tutorials, Group1 and Group2 all completed.
        switch (levelGroup)
        {
            case LevelGroup.Tutorials:
                return true;
            case LevelGroup.Group1:
                return AllLevelsInGroupCompleted(LevelGroup.Tutorials);
            case LevelGroup.Group2:
                return GroupUnlocked(LevelGroup.Group1) && AllLevelsInGroupCompleted(LevelGroup.Group1);
            case LevelGroup.Group3:
                return GroupUnlocked(LevelGroup.Group2) && AllLevelsInGroupCompleted(LevelGroup.Group2);
        }
        return false;
    }

    /// <summary>
    /// Get the total levels count.
    /// </summary>
    /// <returns>The levels count.</returns>
    public int LevelsCount()
    {
        return lindex.Count;
    }
}
