using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Manager and methods to deal with scoring within the Game.
/// </summary>
public static class ScoreManager
{
    // Constants
    // Score
    public const float BASE_SCORE_MULTIPLIER = 750f;
    public const float USED_PLACEABLES_MULTIPLIER = 750f;
    public const float FLIGHT_TIME_MULTIPLIER = 400f;
    
    // File name
    public const string SCORES_FILENAME = "sco.res";

    // Private fields

    /// <summary>
    /// Current attempt to complete the level.
    /// </summary>
    private static Attempt currentAttempt;

    /// <summary>
    /// Scores dictionary. Key is level name.
    /// </summary>
    private static Dictionary<string, Score> scoresDictionary = new Dictionary<string, Score>();

    // Public methods

    /// <summary>
    /// Starts score tracking and time control for a new attempt.
    /// </summary>
    /// <param name="currentLevel">Current level.</param>
    public static void StartNewAttempt(Level currentLevel)
    {
        currentAttempt = new Attempt(currentLevel);

        // Changing the number of used placeables replaces the whole attempt, which resets the
        // timing.
        currentLevel.OnUsedPlaceablesCountChanged += delegate (Level level)
        {
            currentAttempt = new Attempt(level);
        };
    }

    /// <summary>
    /// Signals that the projectile was launched.
    /// </summary>
    public static void ProjectileLaunched()
    {
        currentAttempt.StartTiming();
    }

    /// <summary>
    /// Signals that the projectile succesfully landed on a flag.
    /// </summary>
    public static void ProjectilesLanded()
    {
        currentAttempt.StopTiming(true);
    }

    /// <summary>
    /// Signals that the projectile was destroyed and didn't land on a flag, effectively crashing.
    /// </summary>
    public static void ProjectileCrashed(bool ignoreWarnings = false)
    {
        currentAttempt.StopTiming(false, ignoreWarnings);
    }

    /// <summary>
    /// Gets a score for given attempt data.
    /// </summary>
    /// <param name="totalPlaceables">Total placeables given.</param>
    /// <param name="placeablesUsed">Placeables left on the scene after completion.</param>
    /// <param name="flightTime">The flight time.</param>
    /// <returns>The score for the attempt.</returns>
    private static float GetScoreForAttempt(int totalPlaceables, int placeablesUsed, float flightTime)
    {
        // More placeables given and a longer flight raise the score, while each used placeable
        // lowers it. For example, 3 total, 1 used and 2.5 s give 2250 - 750 + 1000 = 2500.
        return (totalPlaceables * BASE_SCORE_MULTIPLIER - placeablesUsed * USED_PLACEABLES_MULTIPLIER + flightTime * FLIGHT_TIME_MULTIPLIER);
    }

    /// <summary>
    /// Gets the score so far for the current attempt.
    /// </summary>
    /// <returns>The score so far.</returns>
    public static float GetScoreSoFar()
    {
        return GetScoreForAttempt(currentAttempt.PlaceablesTotal, currentAttempt.PlaceablesUsed, currentAttempt.CurrentTime());
    }

    /// <summary>
    /// Gets the finished attempt score.
    /// </summary>
    /// <returns>The finished attempt score.</returns>
    public static float GetFinishedAttemptScore()
    {
        // A zero flight time means timing never ran, so the score is 0.
        if (currentAttempt.FlightTime <= 0f)
        {
            Debug.LogError("Null flight time in last attempt.");
            return 0f;
        }
        return GetScoreForAttempt(currentAttempt.PlaceablesTotal, currentAttempt.PlaceablesUsed, currentAttempt.FlightTime);
    }

    public static void GetFinishedAttemptStatistics(out int placeablesLeft, out float flightTime)
    {
        placeablesLeft = currentAttempt.PlaceablesTotal - currentAttempt.PlaceablesUsed;
        flightTime = currentAttempt.FlightTime;
    }

    /// <summary>
    /// Gets the string score.
    /// </summary>
    /// <returns>The string score.</returns>
    public static string GetStringScore()
    {
        return string.Format("{0} with score of {1:###}\nTime taken: {2:###.##} seconds",
                             currentAttempt.IsSuccessful ? "Landed" : "Crashed",
                             GetFinishedAttemptScore(),
                             currentAttempt.FlightTime);
    }

    /// <summary>
    /// Gets scores file path.
    /// </summary>
    /// <returns>The path.</returns>
    private static string GetPath()
    {
        return Application.persistentDataPath + "/" + SCORES_FILENAME;
    }

    /// <summary>
    /// Reloads the scramble scores from disk, if such file exists.
    /// </summary>
    public static void ReloadScores()
    {
        LoadScores();
    }

    /// <summary>
    /// Gets the score for the speciffied level.
    /// </summary>
    /// <returns>The score to date, or 0 if no score has been recorded for the given level.</returns>
    /// <param name="levelName">Level name.</param>
    public static float GetScore(string levelName)
    {
        if (scoresDictionary.ContainsKey(levelName))
            return scoresDictionary[levelName].score;
        return 0f;
    }

    /// <summary>
    /// Whether the level has any score recorded for it.
    /// </summary>
    /// <returns><c>true</c>, if there's a score, <c>false</c> otherwise.</returns>
    /// <param name="levelName">Level name.</param>
    public static bool HasScore(string levelName)
    {
        return scoresDictionary.ContainsKey(levelName);
    }

    /// <summary>
    /// Submits the score, if it's better than the highest recorded score.
    /// </summary>
    /// <returns><c>true</c>, if the highest recorded score was beaten and the file was saved, <c>false</c> otherwise.</returns>
    /// <param name="levelName">Level name.</param>
    /// <param name="score">Level score.</param>
    public static bool SubmitScoreIfBest(string levelName, float score)
    {
        // Scores are reloaded from disk first, so the comparison and the saved file reflect the
        // file, not only memory.
        ReloadScores();

        float highscore = GetScore(levelName);

        // A score of 0 counts as no score, so only a positive score is ever saved.
        if (highscore < score)
        {
            if (highscore == 0f)
                scoresDictionary.Add(levelName, new Score(levelName, score));
            else
                scoresDictionary[levelName] = new Score(levelName, score);
            SaveScores();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads score file.
    /// </summary>
    private static void LoadScores()
    {
        string path = GetPath();

        // The dictionary is cleared before the file check, so a missing file leaves no scores.
        scoresDictionary.Clear();

        if (!File.Exists(path))
            return;

        using (FileStream f = File.OpenRead(path))
        {
            using (StreamReader reader = new StreamReader(f))
            {
                while (!reader.EndOfStream)
                {
                    Score score;
                    if (Score.TryParseScore(reader.ReadLine(), out score))
                    {
                        scoresDictionary.Add(score.levelName, score);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves score file.
    /// </summary>
    private static void SaveScores()
    {
        string path = GetPath();

        StringBuilder builder = new StringBuilder();
        foreach(Score s in scoresDictionary.Values)
        {
            builder.Append(s.ToParseableString());
            builder.Append("\n");
        }

        // The whole file is rewritten with one "name*score" line per level.
        File.WriteAllText(path, builder.ToString());
    }
}
