using System.Collections.Generic;
using UnityEngine;

public class LevelLoader : MonoBehaviour {

    // Constants
    public const string LEVEL_ON_START_PREFS_KEY = "LevelLoader.levelOnStart";

    // Inspector
    [SerializeField]
    protected Transform levelContainer;

    protected LevelIndex levelIndex;

    // Members
    public Level CurrentLevel { get; protected set; }

    /// <summary>
    /// Current index of a level that is loaded from the level set. If no level is loaded, it is -1.
    /// </summary>
    public int CurrentLevelIndex { get; protected set; }

    // Events
    public delegate void LevelLoadedDelegate(Level loadedLevel);

    public event LevelLoadedDelegate OnLevelLoaded;
    
    // Public methods

    public void Init()
    {
        if (!LevelIndexManager.TryLoadIndexFile(out levelIndex))
        {
            Debug.LogError("Failed to load levels index. Discontinuing init.");
            return;
        }

        if (PlayerPrefs.HasKey(LEVEL_ON_START_PREFS_KEY))
        {
            // The start level preference is consumed once: it is deleted after use, so later
            // starts fall back to level 0.
            LoadLevel(PlayerPrefs.GetInt(LEVEL_ON_START_PREFS_KEY));
            PlayerPrefs.DeleteKey(LEVEL_ON_START_PREFS_KEY);
        }
        else
        {
            LoadLevel(0);
        }
    }

    /// <summary>
    /// Get the next level's name. If this level is the last one, the current level's name is returned.
    /// This value may be overriden as the beginning levels are tutorials.
    /// </summary>
    /// <returns>Name of the next level.</returns>
    public string GetNextLevelName()
    {
        int index = CurrentLevelIndex + 1;
        // The upper bound is Count - 1, so the last level maps to itself.
        index = Mathf.Clamp(index, 0, levelIndex.Count - 1);
        return levelIndex.GetLevelForIndex(index);
    }

    /// <summary>
    /// Resets level flags to initial state.
    /// </summary>
    public void ResetLevelFlags()
    {
        Flag[] flags = CurrentLevel.GetFlags();
        foreach (Flag f in flags)
        {
            f.Reset();
        }
    }
    
    // Static methods

    /// <summary>
    /// Attempt to load the level prefab with the file name equal to the given name,
    /// </summary>
    /// <param name="levelName">Level prefab file name.</param>
    /// <returns>Level if loaded, otherwise null.</returns>
    protected static Level LoadLevelPrefab(string levelName)
    {
        string path = GetPrefabResourcePath(levelName);
        GameObject levelObj = Resources.Load(path) as GameObject;
        if (levelObj == null)
        {
            Debug.LogError("Could not find prefab at path: " + path);
            return null;
        }
        return levelObj.GetComponent<Level>();
    }

    /// <summary>
    /// Get all levels from disk, by using resources references to level prefabs.
    /// </summary>
    /// <returns>Array of levels.</returns>
    public static Level[] LoadAllLevelsFromDisk()
    {
        List<Level> l = new List<Level>();
        l.AddRange(Resources.LoadAll<Level>("Levels"));
        l.Sort(delegate(Level x, Level y)
        {
            // Sorts ascending by levelOrdinal, e.g. ordinals 5, 2, 9 become 2, 5, 9.
            return x.levelOrdinal - y.levelOrdinal;
        });
        return l.ToArray();
    }

    /// <summary>
    /// Construct a destination file path for a level prefab, given its name only.
    /// </summary>
    /// <param name="prefabName">Level file name.</param>
    /// <returns>Path for a destination level prefab file in the editor asset database.</returns>
    public static string GetPrefabSavePath(string prefabName)
    {
        return string.Format("Assets/Resources/Levels/{0}.prefab", prefabName);
    }

    /// <summary>
    /// Construct an relative path to the resources directory for a level prefab in the asset database, given the file name only.
    /// </summary>
    /// <param name="prefabName">Level file name.</param>
    /// <returns>Relative path to a resources directory.</returns>
    public static string GetPrefabResourcePath(string prefabName)
    {
        return string.Format("Levels/{0}", prefabName);
    }

    public static void SetLevelToLoadOnStart(int levelIndex)
    {
        PlayerPrefs.SetInt(LEVEL_ON_START_PREFS_KEY, levelIndex);
    }

    /// <summary>
    /// Destroys current level, if exists.
    /// </summary>
    public void UnloadLevel()
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.PrepareForUnload();
        }

        // DestroyImmediate removes the old level's objects at once, before the new prefab is
        // instantiated into the same container.
        for (int i = levelContainer.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(levelContainer.GetChild(i).gameObject);
        }

        // Get rid of useless resources
        Resources.UnloadUnusedAssets();

        CurrentLevel = null;
        // -1 marks that no level is loaded until LoadLevel(int) sets the index again.
        CurrentLevelIndex = -1;
    }

    /// <summary>
    /// Attempts to load a level by name.
    /// </summary>
    /// <param name="levelName">Level file name.</param>
    /// <returns>Loaded level, if successful, otherwise null.</returns>
    protected Level LoadLevel(string levelName)
    {
        GameObject prefab = null;

        // The preloaded prefab from LevelsManager is preferred, and Resources is only the
        // fallback.
        if (LevelsManager.Instance)
        {
            Level levelPrefab = LevelsManager.Instance.GetPrefabForName(levelName);
            if (levelPrefab != null)
            {
                prefab = levelPrefab.gameObject;
            }
        }

        if (prefab == null)
        {
            string path = GetPrefabResourcePath(levelName);

            prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("Could not find prefab at path: " + path);
                return null;
            }
        }

        // Unloading happens only after a prefab is found, so a missing level leaves the current
        // one in place.
        UnloadLevel();
        
        GameObject levelObj = Instantiate(prefab);
        levelObj.transform.SetParent(levelContainer);
        Level l = levelObj.GetComponent<Level>();
        if (l == null)
        {
            Debug.LogError("Level prefab found, but prefab lacks level script; will destroy.");
            UnloadLevel();
            return null;
        }
        l.Init(true);

        CurrentLevel = l;

        // Handlers run before LoadLevel(int) assigns CurrentLevelIndex, so during this event they
        // see -1.
        if (OnLevelLoaded != null)
            OnLevelLoaded(l);

        return l;
    }

    /// <summary>
    /// Attempts to load a level by given index, only if the given index maps to an existing level file.
    /// </summary>
    /// <param name="index">Level index</param>
    /// <returns>Loaded level, if successful, otherwise null.</returns>
    public Level LoadLevel(int index)
    {
        if (index < 0 || index >= levelIndex.Count)
        {
            Debug.LogError("Level index out of bounds.");
            return null;
        }

        if (!LevelVersionAccess.LevelIsAvailable(index))
        {
            Debug.Log("Level loader cannot load level, because it is not accessible in the current version of the game.");
            return null;
        }

        string name = levelIndex.GetLevelForIndex(index);
        Level l = LoadLevel(name);
        // The index is assigned only if loading by name returned a level.
        if (l != null)
            this.CurrentLevelIndex = index;
        return l;
    }
    
    /// <summary>
    /// Attempts to load a next level respective to the current loaded one.
    /// </summary>
    /// <returns>true, if next level exists and was loaded - otherwise false.</returns>
    public bool TryLoadNextLevel()
    {
        int index = CurrentLevelIndex + 1;
        // Checks the same bounds and version access as LoadLevel(int), so a false result here
        // means nothing was unloaded.
        if (index < 0 || index >= levelIndex.Count || !LevelVersionAccess.LevelIsAvailable(index))
        {
            return false;
        }
        return this.LoadLevel(index) != null;
    }

    /// <summary>
    /// Reloads the current level. If current level is not set, does nothing.
    /// </summary>
    public Level ReloadCurrentLevel()
    {
        if (CurrentLevel != null)
        {
            // Reloads from the prefab by index, so placeable positions return to their initial
            // state.
            return LoadLevel(CurrentLevelIndex);
        }
        return null;
    }
}
