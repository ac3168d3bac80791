using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// An ordered list of level names that round-trips through newline-separated text.
/// </summary>
public struct LevelIndex {

	private string[] levels;

	public LevelIndex(ICollection<string> levelNames) {
		levels = new string[levelNames.Count];
		int i = 0;
		foreach (string s in levelNames) {
			levels[i] = s;
			i++;
		}
	}

	public LevelIndex(ICollection<Level> levelScripts) {
		levels = new string[levelScripts.Count];
		int i = 0;
		foreach (Level l in levelScripts) {
			levels[i] = l.levelName;
			i++;
		}
	}

	public int Count {
		get { return levels.Length; }
	}

	/// <summary>
	/// Gets the name of the level at the specified index.
	/// </summary>
	/// <returns>The level name at index, or null if no level exists with that index.</returns>
	/// <param name="index">Index.</param>
	public string GetLevelForIndex(int index) {
		if (index < 0 || index >= levels.Length) {
			return null;
		}

		return levels[index];
	}

	/// <summary>
	/// Gets the index of a level with the specified name.
	/// </summary>
	/// <returns>The index of the specified level, or -1 if it doesn't exist.</returns>
	/// <param name="levelName">Level name.</param>
	public int GetIndexForLevel(string levelName) {
		for (int i = 0; i < levels.Length; ++i) {
			if (levels[i] == levelName) {
				return i;
			}
		}
		return -1;
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder();

		foreach (string l in levels) {
			sb.Append(l);
			// Names must not contain "\n" or they split into separate entries when loaded.
			sb.Append("\n");
		}

		return sb.ToString();
	}

	public static LevelIndex FromString(string str) {
		// Blank lines, including the trailing one ToString writes, are dropped.
		string[] splitInput = str.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		return new LevelIndex(splitInput);
	}
}
