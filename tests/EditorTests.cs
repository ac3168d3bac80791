/*
 * Drives the editor scene through host commands and checks the save-level menu. It shows a level's
 * name, ordinal and star scores. Adding and removing a piece changes both the level's placeables
 * and the listed labels. Typed field text updates the level. A second test reads the level index
 * file under StreamingAssets after start and checks its length and order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 23 and 24 of shared/JOBS.md: the level editor and the level index.</summary>
public class EditorTests : GameTest
{
    /// <summary>
    /// Counts screen lines that, with trailing whitespace trimmed, read exactly "text Text: " plus
    /// the label, so a label shown on three lines gives 3.
    /// </summary>
    static int Listed(string screen, string label) => screen.Split('\n').Count(l => l.TrimEnd() == "text Text: " + label);

    [Fact] // job 23
    public void TheSaveLevelMenuShowsTheLevelAndChangesIt()
    {
        Start(scene: "EditorScene");
        // The level's ship has its style, from the manager laid in the scene.
        Assert.True(Active("DefaultBody(Clone)"));
        Run("click Edit level");
        Level level = Live<Level>("Level 2").Single();
        string screen = Screen();
        // The name, ordinal and star scores in their fields.
        foreach (string shown in new[] { "Level 2", level.levelOrdinal.ToString() }.Concat(new[] { 1, 2, 3 }.Select(n => level.GetScoreForStars(n).ToString())))
            Assert.Contains(screen.Split('\n'), l => l.TrimEnd().EndsWith(": " + shown));
        // The five kinds to add, and the level's own two teleports.
        Assert.Equal(1, Listed(screen, "AttractorBig"));
        // One Teleport button among the kinds to add, plus the two placed teleports, gives 3.
        Assert.Equal(3, Listed(screen, "Teleport"));

        // Clicking an add button places one more piece: placeables go from 2 to 3, and
        // AttractorBig is then listed twice, as button and as placed piece.
        Run("click AttractorBig");
        Assert.Equal(3, level.GetPlaceables().Length);
        Assert.Equal(2, Listed(Screen(), "AttractorBig"));
        // Clicking the placed piece by its path takes it out again, leaving only the two teleports
        // and the single button label.
        Run("click LevelPieces/AttractorBig");
        Assert.Equal(new[] { "Teleport", "Teleport" }, level.GetPlaceables().Select(p => p.PlaceableName));
        Assert.Equal(1, Listed(Screen(), "AttractorBig"));

        float one = level.GetScoreForStars(1), three = level.GetScoreForStars(3);
        // The non-numeric entries "twelve" and "much" change nothing: the ordinal keeps 12 and the
        // one-star score keeps the value read before.
        Run("type LevelName Moon Base", "type LevelOrdinal 12", "type LevelOrdinal twelve",
            "type TwoStarScore 1300", "type OneStarScore much");
        // A new name reaches both levelName and the object's own name.
        Assert.Equal(("Moon Base", "Moon Base", 12), (level.levelName, level.name, level.levelOrdinal));
        Assert.Equal(new[] { one, 1300f, three }, new[] { 1, 2, 3 }.Select(level.GetScoreForStars));
    }

    [Fact] // job 24
    public void TheLevelIndexListsTheLevelPrefabsInOrdinalOrder()
    {
        Start();
        string[] index = File.ReadAllLines(DataFile("StreamingAssets/" + LevelIndexManager.INDEX_RELATIVE_PATH));
        // One level per line, 22 lines in all.
        Assert.Equal(22, index.Length);
        Assert.Equal(new[] { "Tutorial 1", "Tutorial 2", "Tutorial 3", "Level 1", "Level 2", "Level 1 - easy", "Level 1_1",
            "Level 2 - easy", "Level 3 - Easy to medium", "Level 4 - easy to medium", "Level 5 - easy to medium" }, index.Take(11));
        Assert.Equal("Level 14 - Hard", index[21]);
    }
}
