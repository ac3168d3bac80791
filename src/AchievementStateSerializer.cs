/*
 * Keeps each achievement's unlocked and reported flags in a text file under the app's persistent
 * data path, with one line per achievement holding its hash and the two flags separated by spaces.
 * The single instance is created on first access, and at that point it reads the whole file into a
 * dictionary keyed by hash. LoadState answers only from that dictionary. SaveState updates the
 * dictionary entry and then rewrites the entire file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class AchievementStateSerializer
{

    #region Constants
    private const string FILENAME = "astate.sav";
    #endregion

    /// <summary>
    /// One saved record; the field order here is the order written by ToParseableString and read
    /// back by TryParse.
    /// </summary>
    private struct AchievementState
    {
        public const char SERIALIZATION_SEPARATOR = ' ';

        public string achievementHash;
        public bool unlocked;
        public bool reported;

        /// <summary>
        /// Produces text such as "abc True False", because bool.ToString gives "True" or "False",
        /// which bool.TryParse accepts.
        /// </summary>
        public string ToParseableString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(achievementHash);
            builder.Append(SERIALIZATION_SEPARATOR);
            builder.Append(unlocked.ToString());
            builder.Append(SERIALIZATION_SEPARATOR);
            builder.Append(reported.ToString());

            return builder.ToString();
        }

        public static bool TryParse(string s, out AchievementState aState)
        {
            // Assigned first so that the out parameter holds a default record, with an empty hash
            // and both flags false, on every failure path.
            aState = new AchievementState();

            // Sanity checks
            if (s == null)
            {
                Debug.LogError("Achievement status string is null, and therefore unparseable.");
                return false;
            }
            string[] split = s.Split(SERIALIZATION_SEPARATOR);
            // Fewer than three fields cannot fill the record; any fields after the third are
            // ignored.
            if(split.Length < 3)
            {
                Debug.LogError("Achievement status string is too short to be parseable.");
                return false;
            }

            // Parse as expected
            aState.achievementHash = split[0];
            if (!bool.TryParse(split[1], out aState.unlocked))
            {
                Debug.LogError("Could not parse achievement state unlocked status.");
                return false;
            }
            if (!bool.TryParse(split[2], out aState.reported))
            {
                Debug.LogError("Could not parse achievement state reported status.");
                return false;
            }

            return true;
        }
    }

    #region Singleton
    private static AchievementStateSerializer singleton;

    public static AchievementStateSerializer Singleton
    {
        get
        {
            if (singleton == null)
            {
                // The constructor does the only file read, so changes made to the file by other
                // means after this point are not seen.
                singleton = new AchievementStateSerializer();
            }
            return singleton;
        }
    }
    #endregion

    /// <summary>
    /// LoadState reads only from this cache, and every SaveState writes all of it back to disk.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, AchievementState> serializedStates;
    
    private AchievementStateSerializer()
    {
        serializedStates = LoadAllFromDisk();
    }
    
    /// <summary>
    /// Loads an achievement state from disk.
    /// </summary>
    /// <param name="m"></param>
    /// <param name="unlocked"></param>
    /// <param name="reported"></param>
    public void LoadState(Achievement m, out bool unlocked, out bool reported)
    {
        string hashCode = string.Empty;
        // Unity's object check, so a null or destroyed achievement is looked up under an empty
        // hash instead of being called.
        if (m)
        {
            hashCode = m.GetAchievementHashCode();
        }

        // An achievement with no saved line reads as locked and unreported.
        unlocked = false;
        reported = false;
        if (serializedStates != null && serializedStates.ContainsKey(hashCode))
        {
            AchievementState a = serializedStates[hashCode];
            unlocked = a.unlocked;
            reported = a.reported;
        }
    }
    
    /// <summary>
    /// Saves and flushes a serialized achievement state to disk.
    /// </summary>
    /// <param name="m"></param>
    public void SaveState(Achievement m)
    {
        if (!m)
        {
            return;
        }
        
        // Build state object.
        AchievementState aState;
        // Copies the achievement's current properties, so callers must set Unlocked or Reported
        // before saving.
        aState.achievementHash = m.GetAchievementHashCode();
        aState.unlocked = m.Unlocked;
        aState.reported = m.Reported;

        // Insert the state into the serialized dictionary
        if (serializedStates.ContainsKey(aState.achievementHash))
        {
            serializedStates[aState.achievementHash] = aState;
        }
        else
        {
            serializedStates.Add(aState.achievementHash, aState);
        }

        // Save dictionary to disk
        SaveAllToDisk(serializedStates);
    }
    
    /// <summary>
    /// Loads all stored achievement states from disk.
    /// </summary>
    private Dictionary<string, AchievementState> LoadAllFromDisk()
    {
        Dictionary<string, AchievementState> aStates = new Dictionary<string, AchievementState>();
        
        // load file at filepath
        string filepath = GetFilePath();
        if (File.Exists(filepath))
        {
            // file exists, so load and parse it.
            string achievementsFile = File.ReadAllText(filepath);
            // The final line ending leaves an empty last element, which the length check below
            // skips.
            string[] acs = achievementsFile.Split('\n');
            foreach (string ac in acs)
            {
                // Attempt to parse each line
                AchievementState aState;
                if (ac != null && ac.Length > 0)
                {
                    if (AchievementState.TryParse(ac, out aState))
                    {
                        // Add throws if a hash appears on two lines, but SaveAllToDisk writes each
                        // key only once. Lines that fail to parse are dropped after TryParse logs
                        // why.
                        aStates.Add(aState.achievementHash, aState);
                    }
                }
            }
        }
        
        return aStates;
    }
    
    /// <summary>
    /// Flushes the current achievement states to disk.
    /// </summary>
    /// <param name="achievementStates"></param>
    private void SaveAllToDisk(Dictionary<string, AchievementState> achievementStates)
    {
        StringBuilder sb = new StringBuilder();
        foreach(string key in achievementStates.Keys)
        {
            sb.AppendLine(achievementStates[key].ToParseableString());
        }

        // create or overwrite the save file with data
        string filepath = GetFilePath();
        // Creates the file or overwrites it completely on every save.
        File.WriteAllText(filepath, sb.ToString());
    }

    private string GetFilePath()
    {
        return Application.persistentDataPath + "/" + FILENAME;
    }
}
