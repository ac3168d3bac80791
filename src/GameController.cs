using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    // Launch delays and cooldowns
    private const float RESPAWN_DELAY = 0.5f;

    private const float TIME_COMPRESSION = 2f;

    // Inspector
    [SerializeField]
    private LevelLoader loader;

    [SerializeField]
    private PlaceablesPanel placeablesPanel;

    [SerializeField]
    private SupportUsPrompt supportPrompt;

    [SerializeField]
    private Button multiButton;

    [SerializeField]
    private FastForwardButton fastForwardButton;

    [SerializeField]
    private Animator bottomPanelAnimator;

    [SerializeField]
    private Animator loadingAnimator;

    [SerializeField]
    private AchievementToast achievementToast;

    [SerializeField]
    private AudioClip projectileDestructSoundEffect;

    [SerializeField]
    private AudioClip projectileLaunchSound;

    [SerializeField]
    private AudioClip projectileLandedSound;

    // LevelLoader stuff
    private float timeOfLoadingLastLevel;
    private int numberOfAttempts;
    private string lastLevelName;
    private bool lastLevelCompleted;

    // Multi button stuff
    private UnityEngine.Events.UnityAction launchButtonAction;

    protected enum MultiButtonState
    {
        LAUNCH,
        RESET
    }

    // Singleton properties

    /// <summary>
    /// Singleton instance.
    /// </summary>
    public static GameController Instance { get; internal set; }

    // State properties
    public bool IsInFlight { get; protected set; }

    // Unity lifecycle

    /// <summary>
    /// On awake, operate singleton creation logic.
    /// </summary>
    private void Awake()
    {
        if (Instance == null) { 
            Instance = this;
            loadingAnimator.gameObject.SetActive(true);
            achievementToast.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogWarning("Another game controller instance already exists. This instance will be destroyed.");
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// On destroy, clear the singleton instance, if it is set to this instance.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Set up the level loader callbacks and fetch scores.
    /// </summary>
    void Start()
    {
        lastLevelName = null;

        loader.OnLevelLoaded += HandleNewLevelLoaded;
        loader.Init();

        // Load scores
        ScoreManager.ReloadScores();

        // Hide the loading transition
        loadingAnimator.SetTrigger("Hide");

        Application.targetFrameRate = 60;
    }

    float targetTimeScale = 1f;

    private void Update()
    {
        // Check if Escape was pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PauseMenu.Instance.IsShown)
            {
                PauseMenu.Instance.Hide();
            }
            else
            {
                PauseMenu.Instance.Show();
            }
        }

        // Time.timeScale eases toward the target instead of jumping: it slows down four times
        // faster than it speeds up. Time.deltaTime is itself scaled, so going from 2 to 1 takes
        // roughly 0.25 s of scaled time, while going from 1 to 2 takes about 1 s.
        if (Time.timeScale != targetTimeScale)
        {
            float rate = 0f;
            if (Time.timeScale > targetTimeScale)
            {
                rate = Time.deltaTime * 4f;
            }
            else {
                rate = Time.deltaTime;
            }

            Time.timeScale = Mathf.MoveTowards(Time.timeScale, targetTimeScale, rate);
        }
    }

    protected void ConfigureLaunchButton(MultiButtonState state)
    {
        bool isResetButton = false;

        // Only one action is ever bound to the multi button. The previous one is removed first, so
        // repeated calls don't stack LAUNCH and RESET handlers.
        if (launchButtonAction != null)
            multiButton.onClick.RemoveListener(launchButtonAction);

        switch(state)
        {
            case MultiButtonState.LAUNCH:
                launchButtonAction = new UnityEngine.Events.UnityAction(LaunchProjectiles);
                isResetButton = false;
                break;
            case MultiButtonState.RESET:
                // A manual reset counts as a crash before the level is restored, so the attempt's
                // timing is stopped.
                launchButtonAction = delegate()
                {
                    ScoreManager.ProjectileCrashed(false);
                    ResetProjectileAndFlags();
                };
                isResetButton = true;
                break;
        }

        multiButton.onClick.AddListener(launchButtonAction);
        multiButton.GetComponentInChildren<Animator>().SetBool("IsLaunched", isResetButton);
    }

    protected void HandleNewLevelLoaded(Level loadedLevel)
    {
        // Show banner or support us
        if (loadedLevel.GetType() != typeof(TutorialLevel))
            supportPrompt.ShowNormalAdOrSupportPrompt();
        else
            supportPrompt.ResetAdTime();

	    // [ANALYTICS] Level loaded
        AnalyticsManager.LogLevelLoaded(loadedLevel.levelName);

        // [ANALYTICS] Level skipped, can't point to the previous one, will only be logged if the level is skipped at least once
        if (lastLevelName != null && !lastLevelCompleted && numberOfAttempts > 0)
        {
            AnalyticsManager.LogLevelSkipped(lastLevelName, Time.realtimeSinceStartup - timeOfLoadingLastLevel, numberOfAttempts);
        }

        // Generate placeables
        placeablesPanel.Clear();
        placeablesPanel.GeneratePreviews(loadedLevel);

        // Start scoring
        ScoreManager.StartNewAttempt(loadedLevel);

        // Subscribe to overlap placeables event, so we can avoid allowing launches for levels with such placeables
        loadedLevel.OnPlaceableOverlap += PlaceableOverlapped;

        // Listen for the projectile destruction action
        Projectile[] projectiles = loadedLevel.GetProjectiles();
        foreach (Projectile p in projectiles)
        {
            // Each projectile's destruction counts as a crash and schedules a reset after
            // RESPAWN_DELAY, which gives the crash effect time to play.
            p.OnProjectileDestroyed += delegate ()
            {
                // Score
                ScoreManager.ProjectileCrashed(true);
                // Restart the level a bit later
                UsefulCoroutines.DelayAction(RESPAWN_DELAY, ResetProjectileAndFlags, this);

                if (MusicManager.Instance && projectileDestructSoundEffect)
                {
                    MusicManager.Instance.PlaySoundEffect(projectileDestructSoundEffect);
                }
            };
        }

        // Listen cor the flag trigger
        Flag[] flags = loadedLevel.GetFlags();
        foreach (Flag f in flags)
        {
            f.OnFlagTriggered += delegate (GameObject projectile)
            {
                // Check if all flags in this level are collected
                if (loader.CurrentLevel.AllFlagsActive())
                {
                    HandleLevelCompleted();
                }
                else {
                    // Check if there's already a projectile that could trigger some flags
                    bool otherActiveProjectile = false;
                    // The projectile that just hit the flag doesn't count. Kinematic bodies are
                    // treated as no longer flying.
                    foreach(Rigidbody2D p in loader.CurrentLevel.GetActiveProjectiles())
                    {
                        if(p.gameObject != projectile && !p.isKinematic)
                        {
                            otherActiveProjectile = true;
                            break;
                        }
                    }

                    // If not, restart the level
                    if (!otherActiveProjectile)
                    {
                        ScoreManager.ProjectileCrashed(true);
                        UsefulCoroutines.DelayAction(RESPAWN_DELAY, ResetProjectileAndFlags, this);
                    }
                    else
                    {
                        // Else we're waiting for some other projectiles to be destroyed, or another flag to be triggered
                        // or until the user presses reset - this level may well be unwinnable due to flight exhaustion
                    }
                }

                if (MusicManager.Instance && projectileLandedSound)
                {
                    MusicManager.Instance.PlaySoundEffect(projectileLandedSound);
                }
            };
        }

        // Setup the camera
        CameraController.Instance.SetupCameraForLevel(loadedLevel);
        CameraController.Instance.ResetCamera();

        // Music queue
        if (MusicManager.Instance)
        {
            MusicManager.Instance.PlayMusic(loadedLevel.levelMusic, false);
        }

        // Configure the multi button
        this.ConfigureLaunchButton(MultiButtonState.LAUNCH);

        // Make the flight state false
        IsInFlight = false;

        // Stop the time speed up
        SetTimeCompression(false);

        // Prepare variables for the next level, if this one is skipped instead
        timeOfLoadingLastLevel = Time.realtimeSinceStartup;
        numberOfAttempts = 0;
        lastLevelName = loadedLevel.levelName;
        lastLevelCompleted = false;
    }

    protected void HandleLevelCompleted()
    {
        // Stop the time speed up
        SetTimeCompression(false);

        // Record end score
        ScoreManager.ProjectilesLanded();
        // Get high score
        float highScore = ScoreManager.GetScore(loader.CurrentLevel.levelName);
        // Get current score
        float currentScore = ScoreManager.GetFinishedAttemptScore();

	// [ANALYTICS] Level completed with the current score
        AnalyticsManager.LogLevelCompleted(loader.CurrentLevel, currentScore, Time.realtimeSinceStartup - timeOfLoadingLastLevel, numberOfAttempts);

        ScoreManager.SubmitScoreIfBest(loader.CurrentLevel.levelName, currentScore);
        SocialServicesManager.Instance.GetLeaderboardManager().PostScore(loader.CurrentLevel.levelName, currentScore, null);

        int placeablesLeft;
        float flightTime;
        ScoreManager.GetFinishedAttemptStatistics(out placeablesLeft, out flightTime);

        // Process the acievements, achieve what's achievable
        AchievementsManager manager = SocialServicesManager.Instance.GetAchievementsManager();
        Achievement[] achievements = manager.GetAchievementsForLevel(loader.CurrentLevel.levelName);
        foreach (Achievement a in achievements)
        {
            if (a.UnlockAchievementWithScore(currentScore))
            {
                // Show achievement toast
                achievementToast.ShowToastForUnlock(a);

                // Set the new achievement to unlocked state
                manager.SetNewAchievementUnlocked(a);
            }
        }

        // Show the level complete UI screen
        CompletedMenu.Instance.Show(currentScore, highScore, placeablesLeft, flightTime, loader.CurrentLevel, loader.CurrentLevelIndex);

        this.lastLevelCompleted = true;
    }

    // When one or more placeables overlap, it is not possible to continue the game until the placeables are not overlapping
    protected void PlaceableOverlapped(bool levelHasOverlappedPlaceables)
    {
        multiButton.interactable = !levelHasOverlappedPlaceables;
    }

    // Public methods

    /// <summary>
    /// Loads the next level, if exists.
    /// If next level doesn't exist, nothing happens.
    /// </summary>
    public void LoadNextLevel()
    {
        // Get next level index
        if (!loader.TryLoadNextLevel())
        {
            Debug.Log("No more levels left.");
        }

        // Runs even when no next level exists, so the current level is still reset.
        ResetProjectileAndFlags();
    }
    
    /// <summary>
    /// Loads a level with the given index, if exists. Note that the loaded level's index may not be the
    /// same as given, if the index maps to a NONEXISTENT level index.
    /// If no level with given index exists, nothing happens.
    /// </summary>
    /// <param name="levelIndex">Index of a level to load.</param>
    public void LoadLevel(int levelIndex)
    {
        if (!loader.LoadLevel(levelIndex))
        {
            Debug.Log("No more levels left.");
        }

        // Reset projectile
        ResetProjectileAndFlags();
    }

    /// <summary>
    /// Loads a level with the given name, if exists. Note that the loaded level's name may not be the
    /// same as given, because of the existence of tutorial levels and their naming.
    /// If no level with given name exists, nothing happens.
    /// </summary>
    /// <param name="levelName">Name of a level to load.</param>
    public void LoadLevel(string levelName)
    {
        if (LevelsManager.Instance)
        {
            this.LoadLevel(LevelsManager.Instance.GetIndexForLevel(levelName));
        }
        else
        {
            Debug.LogError("LevelsManager instance missing. Could not convert level name to level index.");
        }
    }

    /// <summary>
    /// Launches all the projectiles present in the current level.
    /// </summary>
    public void LaunchProjectiles()
    {
        loader.CurrentLevel.LaunchLevelProjectiles();
        ConfigureLaunchButton(MultiButtonState.RESET);
        IsInFlight = true;

        // Hide the panel
        bottomPanelAnimator.ResetTrigger("Show");
        bottomPanelAnimator.SetTrigger("Hide");

        // Scoring
        ScoreManager.ProjectileLaunched();

        // Sound
        if (MusicManager.Instance && projectileLaunchSound)
        {
            MusicManager.Instance.PlaySoundEffect(projectileLaunchSound);
        }

        // [ANALYTICS] Continue counting how many attempts it took to beat this level
        numberOfAttempts++;
    }

    /// <summary>
    /// Resets the level's projectiles, effectively nullifying all physics effects.
    /// </summary>
    public void ResetProjectileAndFlags()
    {
        loader.CurrentLevel.ResetProjectiles();
        loader.CurrentLevel.ResetObjectsForRetry();
        loader.ResetLevelFlags();

        ConfigureLaunchButton(MultiButtonState.LAUNCH);

        IsInFlight = false;

        // Show the placeable panel
        bottomPanelAnimator.ResetTrigger("Hide");
        bottomPanelAnimator.SetTrigger("Show");

        SetTimeCompression(false);
    }

    /// <summary>
    /// Adds a temporary projectile to the current level.
    /// </summary>
    /// <param name="p">Projectile to add.</param>
    public void AddTemporaryProjectile(Projectile p)
    {
        loader.CurrentLevel.temporaryProjectiles.Add(p);
    }

    /// <summary>
    /// Shows the leaderboards for the current level.
    /// </summary>
    public void ShowCurrentLevelLeaderboard()
    {
        SocialServicesManager.Instance.GetLeaderboardManager().ShowLeaderboard(loader.CurrentLevel.levelName);
    }

    /// <summary>
    /// Resets the level completely, including the positions of the placeables.
    /// </summary>
    public void ResetLevelCompletely()
    {
        loader.ReloadCurrentLevel();
        ConfigureLaunchButton(MultiButtonState.LAUNCH);

        IsInFlight = false;

        // Show the placeable panel
        bottomPanelAnimator.ResetTrigger("Hide");
        bottomPanelAnimator.SetTrigger("Show");
    }

    /// <summary>
    /// Stop everything and quit to the main menu.
    /// </summary>
    public void QuitToMainMenu()
    {
        loadingAnimator.SetTrigger("Show");
        // The 0.3 s delay gives the loading animation time to cover the screen before the scene
        // switches.
        UsefulCoroutines.DelayAction(0.3f, delegate()
        {
            SceneManager.LoadScene("MainMenuScene");
        }, this);   
    }

    //Time control - speeds time up while enabled
    public void SetTimeCompression(bool timeCompressionEnabled)
    {
        if (timeCompressionEnabled)
        {
            targetTimeScale = TIME_COMPRESSION;
            fastForwardButton.SetButtonToggleState(true);
        }
        else
        {
            targetTimeScale = 1f;
            fastForwardButton.SetButtonToggleState(false);
        }
    }

    public void ToggleTimeCompression()
    {
        // Any target other than 1 counts as sped up, so this toggles between 1 and
        // TIME_COMPRESSION.
        if(targetTimeScale != 1f)
        {
            SetTimeCompression(false);
            fastForwardButton.SetButtonToggleState(false);
        }
        else
        {
            SetTimeCompression(true);
            fastForwardButton.SetButtonToggleState(true);
        }

    }
}
