/*
 * Runs the pause menu as a shared instance. Show enables the next-level button only when a next
 * level exists and its group is unlocked, then fires the show trigger. Hide fires the hide trigger
 * and deactivates the object after 1 s. The buttons hand off to GameController and hide the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour 
{
	public static PauseMenu Instance { get; internal set; }

	public bool IsShown {get; private set;}

	[SerializeField] private Button nextLevelButton;

	private Animator anim;
	private LevelLoader loader;

	private void Awake()
	{
		anim = GetComponent<Animator>();

		// Every instance caches its animator and starts hidden, but only the first one registers
		// and finds the LevelLoader.
		if(Instance == null)
		{
			Instance = this;
			loader = GameObject.FindObjectOfType<LevelLoader>();
		}

		IsShown = false;

		Hide();
	}

	private void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}

	public void MainMenuPressed()
	{
		GameController.Instance.QuitToMainMenu();
	}

	public void NextLevelPressed()
	{
		GameController.Instance.LoadNextLevel();
		Hide();
	}

	public void ResetLevelPressed()
	{
		GameController.Instance.ResetLevelCompletely();
		Hide();
	}


	public void Show()
	{
		Level nextLevelPrefab = LevelsManager.Instance.GetLevelPrefabForIndex(loader.CurrentLevelIndex + 1);
		bool nextLevelUnlocked = nextLevelPrefab != null && LevelsManager.Instance.GroupUnlocked(nextLevelPrefab.levelGroup);

		nextLevelButton.interactable = nextLevelUnlocked;


		// Cancels a deactivation that a Hide less than 1 s ago left pending.
		StopAllCoroutines();
		gameObject.SetActive(true);
		IsShown = true;
		anim.ResetTrigger("Hide");
		anim.SetTrigger("Show");
	}

	public void Hide()
	{
		// IsShown turns false at once, though the object stays active for up to 1 s.
		IsShown = false;
		anim.ResetTrigger("Show");
		anim.SetTrigger("Hide");
		StopAllCoroutines();

		UsefulCoroutines.DelayAction(1, () => {gameObject.SetActive(false);}, this);
	}

	public void DelayedHide(float delay)
	{
		// A Show within the delay cancels this through StopAllCoroutines.
		UsefulCoroutines.DelayAction(delay, Hide, this);
	}
}
