/*
 * Runs the level-complete screen as a single shared instance. Show resets and reveals the menu,
 * then AnimateScores counts up the flight time, then the placeables left, then reveals the total
 * and best score, and the earned stars appear part-way through. Each stage starts from the
 * previous stage's completion callback. All of them run as coroutines on this component, so the
 * StopAllCoroutines call in Hide cancels whatever is still running. The buttons hand off to
 * GameController, or to the levels panel when the next level cannot be reached yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompletedMenu : MonoBehaviour
{
	public static CompletedMenu Instance { get; internal set; }
	/// <summary>
	/// Show fills this with levelIndexNumber + 1, so index 0 reads Level "1" complete.
	/// </summary>
	private const string LEVEL_COMPLETED_TEXT = "Level \"{0}\" complete";

	[SerializeField] private Text levelCompleteText;
	[SerializeField] private Text placeablesLeftText;
	[SerializeField] private Text placeablesMultiplierText;
	[SerializeField] private Text placeablesScoreText;
	[SerializeField] private Text flightTimeText;
	[SerializeField] private Text flightTimeMultiplierText;
	[SerializeField] private Text flightTimeScoreText;
	[SerializeField] private Text totalScoreText;
	[SerializeField] private Text bestScoreText;
	[SerializeField] private Animator starStandAnimator;
	[SerializeField] private Animator starsUnlocksAnimator;
	[SerializeField] private Animator customisationButtonAnimator;
	[SerializeField] private Image[] stars;
	[SerializeField] private StarsAnimationSoundsManager starsSoundManager;
	[SerializeField] private AudioClip countingSound;
	[SerializeField] private LevelGroupsPanel levelsPanel;

	public Image ScoreRibbon;

	/// <summary>
	/// These animators are not serialized. Awake reads them from this object and from the score
	/// Text and ribbon objects, and each of those must carry an Animator.
	/// </summary>
	private Animator menuAnimator;
	private Animator placeablesScoreAnimator;
	private Animator flightTimeScoreAnimator;
	private Animator totalScoreAnimator;
	private Animator bestScoreAnimator;
	private Animator ScoreRibbonAnimator;
	private LevelLoader loader;

	private const float FLIGHT_TIME_BASE_INCREMENT = 1.5f;
	private const float FLIGHT_TIME_INCREMENTATION_INCREMENT = 4f;
	private const float PLACEABLES_LEFT_BASE_INCREMENT = 3f;
	private const float PLACEABLES_LEFT_INCREMENTATION_INCREMENT = 1.5f;
	private const float FINAL_SCORE_DISPLAY_DELAY = 0.5f;
	private const float DELAY_BEFORE_SCORES_ANIMATION = 1f;
	private const string SCORE_PREFIX = "Level score:\n";
	private const string BEST_PREFIX = "Best score:\n";
	private const string NEW_BEST_PREFIX = "New best score!\n";
	private const float COMPLETED_SOUND_DELAY = 0.5f;

	public void MainMenuPressed()
	{
		GameController.Instance.QuitToMainMenu();
	}

	public void NextLevelPressed()
	{
		// When a LevelLoader is in the scene, the next level loads only if a prefab exists at the
		// following index and its group is unlocked. Otherwise the levels menu opens and this menu
		// stays up until a level is picked there, through the handler added in Awake.
		if (loader != null)
		{
			Level nextLevelPrefab = LevelsManager.Instance.GetLevelPrefabForIndex(loader.CurrentLevelIndex + 1);
			bool nextLevelUnlocked = nextLevelPrefab != null && LevelsManager.Instance.GroupUnlocked(nextLevelPrefab.levelGroup);

			if(nextLevelUnlocked)
			{
				GameController.Instance.LoadNextLevel();
				Hide();
			}
			else
			{
				levelsPanel.ShowLevelsMenu();
			}
		}
		else
		{
			GameController.Instance.LoadNextLevel();
			Hide();
		}

	}

	public void ShowLeaderboardPressed()
	{
		GameController.Instance.ShowCurrentLevelLeaderboard();
	}

	public void RetryPressed()
	{
		GameController.Instance.ResetProjectileAndFlags();
		Hide();
	}

	private IEnumerator AnimateFlightTime(float flightTime, Action onComplete = null)
	{
		float currentFlightTime = 0;
		float rateOfIncrementation = FLIGHT_TIME_BASE_INCREMENT;

		if (MusicManager.Instance)
		{
			// The counting sound keeps playing through both counts, until AnimatePlaceablesLeft or
			// Hide stops it.
			MusicManager.Instance.PlayUntilEffectStopped(countingSound);
		}

		// The count speeds up. Its rate starts at 1.5 per second and grows by 4 per second each
		// second, so reaching a flight time of 3 takes about 0.9 s (1.5t + 2t² = 3). A flight time
		// of 0 or less skips the loop, leaves the text at "0" and calls onComplete at once.
		while (currentFlightTime < flightTime)
		{
			currentFlightTime = Mathf.MoveTowards(currentFlightTime, flightTime, rateOfIncrementation * Time.deltaTime);
			rateOfIncrementation += FLIGHT_TIME_INCREMENTATION_INCREMENT * Time.deltaTime;
			// Shows up to two decimals and drops trailing zeros, e.g. 2.5 shows "2.5".
			flightTimeText.text = string.Format("{0:0.##}", currentFlightTime);
			yield return null;
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	private IEnumerator AnimatePlaceablesLeft(int placeablesLeft, Action onComplete = null)
	{
		float currentPlaceables = 0;
		float rateOfIncrementation = PLACEABLES_LEFT_BASE_INCREMENT;

		// This is the same accelerating count, starting at 3 per second and growing by 1.5 per
		// second each second, so 5 placeables take about 1.3 s (3t + 0.75t² = 5). The text shows
		// the floor, so it reads 4 until the count reaches exactly 5.
		while (currentPlaceables < placeablesLeft)
		{
			currentPlaceables = Mathf.MoveTowards(currentPlaceables, placeablesLeft, rateOfIncrementation * Time.deltaTime);
			rateOfIncrementation += PLACEABLES_LEFT_INCREMENTATION_INCREMENT * Time.deltaTime;
			placeablesLeftText.text = Mathf.FloorToInt(currentPlaceables).ToString();
			yield return null;
		}

		// The sound is stopped even when the loop did not run, which ends the sound that
		// AnimateFlightTime started.
		if (MusicManager.Instance)
		{
			MusicManager.Instance.StopPlayedEffect();
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	private void DisplayStars(int numberOfStars)
	{
		// Enables the first numberOfStars images and disables the rest. A count of 0 or less hides
		// all of them, and any count at or above stars.Length shows all.
		for (int i = 0; i < stars.Length; i++)
		{
			if (i < numberOfStars)
			{
				stars[i].enabled = true;
			}
			else
			{
				stars[i].enabled = false;
			}
		}

		// The count is stored before the unlock animation is started, so the
		// StarsAnimationSoundsManager sound methods play only for stars that were earned.
		starsSoundManager.SetStarsActive(numberOfStars);
		starsUnlocksAnimator.SetBool("PlayStarUnlockAnimation", true);
	}

	private IEnumerator AnimateScores(float score, float bestScore, int placeablesLeft, float flightTime, Level currentLevel)
	{
		yield return null;
		starStandAnimator.SetBool("show", true);
		// The score pieces are hidden and the counters zeroed, so a repeated Show starts from a
		// blank board.
		placeablesScoreAnimator.SetBool("IsShown", false);
		flightTimeScoreAnimator.SetBool("IsShown", false);
		totalScoreAnimator.SetBool("IsShown", false);
		bestScoreAnimator.SetBool("IsShown", false);

		flightTimeText.text = "0";
		placeablesLeftText.text = "0";

		// The same 750 literal is used again for the placeables score below, so change them
		// together.
		flightTimeMultiplierText.text = string.Format("X {0:0.##}", ScoreManager.FLIGHT_TIME_MULTIPLIER);
		placeablesMultiplierText.text = string.Format("X {0:0.##}", 750f);

		yield return new WaitForSeconds(DELAY_BEFORE_SCORES_ANIMATION);

		// Flight time counts first. Its callback shows the flight score and starts the placeables
		// count, and that count's callback fills in and reveals the rest.
		StartCoroutine(AnimateFlightTime(flightTime, () =>
		{
			flightTimeScoreText.text = string.Format("= {0:0.00}", flightTime * ScoreManager.FLIGHT_TIME_MULTIPLIER);
			flightTimeScoreAnimator.SetBool("IsShown", true);

			StartCoroutine(AnimatePlaceablesLeft(placeablesLeft, () =>
			{
				placeablesScoreText.text = string.Format("= {0:0.00}", placeablesLeft * 750f);
				ScoreRibbonAnimator.SetBool("IsShown", true);

				placeablesScoreAnimator.SetBool("IsShown", true);

				totalScoreText.text = string.Format("Score: {0:0.00}", score);

				// A tie with the best score shows the best score, not the new-best message.
				if (score > bestScore)
				{
					bestScoreText.text = "New best score!";
				}
				else
				{
					bestScoreText.text = string.Format("Best score: {0:0.00}", bestScore);
				}

				// The total and best score appear 0.5 s after the placeables score.
				UsefulCoroutines.DelayAction(FINAL_SCORE_DISPLAY_DELAY, () =>
				{
					totalScoreAnimator.SetBool("IsShown", true);
					bestScoreAnimator.SetBool("IsShown", true);
				}, this);
			}));
		}));

		// This wait starts right after the counts begin, so the stars show about 1.5 s into
		// AnimateScores, usually while the counting is still under way.
		yield return new WaitForSeconds(COMPLETED_SOUND_DELAY);

		DisplayStars(currentLevel.GetStarsForScore(score));
	}

	public void Show(float score, float bestScore, int placeablesLeft, float flightTime, Level currentLevel, int levelIndexNumber)
	{
		// Cancels a deactivation that a Hide less than 1 s ago left pending.
		StopAllCoroutines();
		// ResetTrigger clears a Hide trigger that the animator has not consumed yet, so that
		// trigger cannot fire after Show.
		gameObject.SetActive(true);
		menuAnimator.ResetTrigger("Hide");
		menuAnimator.SetTrigger("Show");
		levelCompleteText.text = string.Format(LEVEL_COMPLETED_TEXT, levelIndexNumber + 1);

		if(SocialServicesManager.Instance.GetAchievementsManager().HasNewAchievementUnlocked())
		{
			customisationButtonAnimator.SetBool("NewAchievement", true);
		}
		else
		{
			customisationButtonAnimator.SetBool("NewAchievement", false);
		}

		StartCoroutine(AnimateScores(score, bestScore, placeablesLeft, flightTime, currentLevel));
	}

	public void Hide()
	{
		// Mirrors Show: it clears an unconsumed Show trigger and resets every score piece, the
		// ribbon and the stars so the next Show replays them.
		menuAnimator.ResetTrigger("Show");
		menuAnimator.SetTrigger("Hide");
		placeablesScoreAnimator.SetBool("IsShown", false);
		flightTimeScoreAnimator.SetBool("IsShown", false);
		totalScoreAnimator.SetBool("IsShown", false);
		bestScoreAnimator.SetBool("IsShown", false);
		ScoreRibbonAnimator.SetBool("IsShown", false);
		starStandAnimator.SetBool("show", false);
		starsUnlocksAnimator.SetBool("PlayStarUnlockAnimation", false);
		// The counting ends here too, so it cannot start its sound again once that is stopped.
		StopAllCoroutines();

		if (MusicManager.Instance)
		{
			MusicManager.Instance.StopPlayedEffect();
		}

		// Deactivation waits 1 s so the hide animation can play first.
		UsefulCoroutines.DelayAction(1, () => {gameObject.SetActive(false);}, this);
	}

	private void Awake()
	{
		// Only the first instance registers itself and caches its animators and loader; later
		// instances skip all setup.
		if (Instance == null)
		{
			Instance = this;
			menuAnimator = GetComponent<Animator>();
			placeablesScoreAnimator = placeablesScoreText.gameObject.GetComponent<Animator>();
			flightTimeScoreAnimator = flightTimeScoreText.gameObject.GetComponent<Animator>();
			totalScoreAnimator = totalScoreText.gameObject.GetComponent<Animator>();
			bestScoreAnimator = bestScoreText.gameObject.GetComponent<Animator>();
			ScoreRibbonAnimator = ScoreRibbon.gameObject.GetComponent<Animator>();

			// loader stays null when no LevelLoader is in the scene, and NextLevelPressed handles
			// both cases.
			loader = FindObjectOfType<LevelLoader>();

			// Picking a level in the levels panel that NextLevelPressed opened closes this menu.
			levelsPanel.OnLevelButtonPressed += () =>
			{
				Hide();
			};

			// The menu starts hidden and deactivates after the 1 s delay in Hide.
			Hide();
		}
	}

	private void OnDestroy()
	{
		// Clears the shared reference only if it still points here, so destroying a duplicate
		// leaves the live instance registered.
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
