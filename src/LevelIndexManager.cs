using System.Collections.Generic;
using UnityEngine;

public class LevelIndexManager {

	public const string LEVELS_FOLDER = "Levels/";
	public const string INDEX_RELATIVE_PATH = "in.dex";

	/// <summary>
	/// Writes level names ordered by levelOrdinal, one per line, to the index file in streaming
	/// assets.
	/// </summary>
	public static void RebuildIndexFile() {

		// Get list of levels to include
		GameObject[] levelGameObjects = Resources.LoadAll<GameObject>(LEVELS_FOLDER);
		List<Level> levels = new List<Level>();
		foreach (GameObject go in levelGameObjects) {
			Level l = go.GetComponent<Level>();
			// A prefab without a Level is left out of the index.
			if (l != null)
				levels.Add(l);
		}

		// Sort the list
		levels.Sort((x,y) => { return x.levelOrdinal - y.levelOrdinal; });

		// Save the file
		UsefulCoroutines.SaveStringToStreamingAssets(new LevelIndex(levels).ToString(), INDEX_RELATIVE_PATH);

	}

	public static bool TryLoadIndexFile(out LevelIndex index) {
		
		// On failure index is empty, so Count is 0 instead of throwing on a null array.
		index = new LevelIndex(new string[0]);

		string levelNames = UsefulCoroutines.LoadStringFromStreamingAssets(INDEX_RELATIVE_PATH);
		if (levelNames != null && levelNames.Length > 0) {
			index =  LevelIndex.FromString(levelNames);
			return true;
		}

		return false;
	}

}
