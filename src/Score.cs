using UnityEngine;
using System;
using System.Text;

public struct Score
{
    // Constants
    private const char STRING_SEPARATOR = '*';

    // Members
    public string levelName;
    public float score;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="Score"/> struct.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    /// <param name="score">Level highscore.</param>
    public Score(string levelName, float score)
    {
        this.levelName = levelName;
        this.score = score;
    }

    /// <summary>
    /// Converts the object fields to a parseable string.
    /// </summary>
    /// <returns>A parseable string in the form of "LEVEL SEP SCORE", where SEP is a character separator.</returns>
    public string ToParseableString()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(levelName);
        builder.Append(STRING_SEPARATOR);
        // Two decimals are always written, and the integer part may be empty: 1234.5 is written as
        // "1234.50" and 0.5 as ".50". Both writing and parsing use the current culture.
        builder.AppendFormat("{0:###.00}", score);
        
        return builder.ToString();
    }

    /// <summary>
    /// Tries to parse a score from a string in the form of "LEVEL SEP SCORE", where SEP is a character separator.
    /// </summary>
    /// <param name="str">The parseable string.</param>
    /// <param name="score">Out variable to write the parsed levelName and score to.</param>
    /// <returns>true, if parse was successful; false, otherwise.</returns>
    public static bool TryParseScore(string str, out Score score)
    {
        score = new Score();
        // Only the first two pieces are used, so a level name containing '*' won't round-trip.
        string[] split = str.Split(STRING_SEPARATOR);
        if(split.Length < 2)
        {
            return false;
        }
        score.levelName = split[0];
        // On a parse failure the level name is still set, but the method returns false and
        // LoadScores skips the line.
        return float.TryParse(split[1], out score.score);
    }
}
