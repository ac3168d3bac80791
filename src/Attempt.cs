using UnityEngine;

/// <summary>
/// Attempt is a struct, so it is only updated in place through ScoreManager's static field. A copy
/// would not see timing changes.
/// </summary>
struct Attempt
{
    /// <summary>
    /// Attempt constructor.
    /// </summary>
    public Attempt(Level lvl) : this()
    {      
        this.PlaceablesTotal = lvl.GetPlaceablesCount();
        this.PlaceablesUsed = lvl.GetActivePlaceables().Length;
        this.FlightTime = 0f;
        this.startTime = 0f;
        this.IsSuccessful = false;
        this.levelName = lvl.levelName;
    }

    // Members

    // Can't be modified - determined at construction
    public int PlaceablesTotal { get; private set; }

    // Can be modified in retrospect
    public int PlaceablesUsed { get; private set; }
    
    // Can only be read from.
    public float FlightTime { get; private set; }

    // Name of the level, that this attempt is for.
    public string levelName;
    
    // Internal or readonly/protected members

    // Can't be modified after construction
    private float startTime;

    // Whether this attempt counts as an end/beat or not
    public bool IsSuccessful;

    /// <summary>
    /// Start the timing, i.e. the flight of a projectile.
    /// </summary>
    public void StartTiming()
    {
        startTime = Time.time;
    }

    /// <summary>
    /// Stop the timing, i.e. since the projectile has already landed or crashed.
    /// Can set either end or dnf for this attempt (only one per each attempt is legal)
    /// </summary>
    public void StopTiming(bool isSuccessful, bool ignoreWarnings = false)
    {
        // The outcome is recorded even when timing never started.
        this.IsSuccessful = isSuccessful;

        // A startTime of 0 means "not timing", so stopping twice keeps the first FlightTime.
        if (startTime > 0f)
        {
            // Only finish the timing, if currently timing
            FlightTime = Time.time - startTime;
            this.startTime = 0f;
        }
        else
        {
            if (!ignoreWarnings)
            {
                Debug.LogError("StartTime should be used first to set the starting point for the flight timing. " + StackTraceUtility.ExtractStackTrace());
            }
        }
    }

    /// <summary>
    /// Return current time. If called before timing is started, the result is undefined.
    /// If called if timing is stopped, FlightTime is returned.
    /// </summary>
    /// <returns></returns>
    public float CurrentTime()
    {
        if (startTime > 0f)
        {
            return Time.time - startTime;
        }
        else
        {
            return FlightTime;
        }
    }
}
