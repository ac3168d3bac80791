/*
 * Runs the level-select menu in two layers: group buttons, and for each group a
 * HorizontalScrollLevelsPanel of level pages. Start builds all four group panels, hides them
 * instantly and subscribes to them. A group button refreshes its panel, blocks its levels until
 * the previous group is fully completed, shows it and hides the group buttons. The back button
 * steps out one layer. A level pick closes the menu and is re-raised as OnLevelButtonPressed,
 * which CompletedMenu uses to hide itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelGroupsPanel : MonoBehaviour
{
	[SerializeField] private Animator levelsMenuAnimator;
	[SerializeField] private Animator groupsMenuAnimator;
	[SerializeField] private ScrollRect scrollRect;

	[SerializeField] private HorizontalScrollLevelsPanel tutorialsGroupPanel;
	[SerializeField] private HorizontalScrollLevelsPanel group1Panel;
	[SerializeField] private HorizontalScrollLevelsPanel group2Panel;
	[SerializeField] private HorizontalScrollLevelsPanel group3Panel;

	[SerializeField] private LevelGroupButton group1Button;
	[SerializeField] private LevelGroupButton group2Button;
	[SerializeField] private LevelGroupButton group3Button;

	private HorizontalScrollLevelsPanel currentlyShownLevelsPanel;

	public event Action OnLevelButtonPressed;

	private void Start()
	{
		ScoreManager.ReloadScores();

		tutorialsGroupPanel.LoadPanels(LevelsManager.Instance.GetLevelsForGroup(LevelsManager.LevelGroup.Tutorials));
		tutorialsGroupPanel.Hide(true);
		tutorialsGroupPanel.OnLevelButtonPressed += HandleLevelButtonPressed;

		group1Panel.LoadPanels(LevelsManager.Instance.GetLevelsForGroup(LevelsManager.LevelGroup.Group1));
		group1Panel.Hide(true);
		group1Panel.OnLevelButtonPressed += HandleLevelButtonPressed;

		group2Panel.LoadPanels(LevelsManager.Instance.GetLevelsForGroup(LevelsManager.LevelGroup.Group2));
		group2Panel.Hide(true);
		group2Panel.OnLevelButtonPressed += HandleLevelButtonPressed;

		group3Panel.LoadPanels(LevelsManager.Instance.GetLevelsForGroup(LevelsManager.LevelGroup.Group3));
		group3Panel.Hide(true);
		group3Panel.OnLevelButtonPressed += HandleLevelButtonPressed;

		// The menu starts hidden, and HideLevelsMenu also deactivates it after 1 s.
		HideLevelsMenu();
	}


	private void HandleLevelButtonPressed()
	{
		HideLevelsMenu();
		if(OnLevelButtonPressed != null)
		{
			OnLevelButtonPressed();
		}
	}

	public void TutorialsGroupPressed()
	{
		// The tutorials panel is never locked; only the later groups call SetGroupLocked.
		tutorialsGroupPanel.UpdatePanels(true);
		tutorialsGroupPanel.Show();
		currentlyShownLevelsPanel = tutorialsGroupPanel;
		HideGroups();
	}

	public void Group1Pressed()
	{
		group1Panel.UpdatePanels(true);

		// Levels stay blocked with the message until every tutorial is completed. This is a
		// separate test from GroupUnlocked, which enables group1Button in ShowLevelsMenu.
		bool tutorialsFinished = LevelsManager.Instance.AllLevelsInGroupCompleted(LevelsManager.LevelGroup.Tutorials);

		group1Panel.SetGroupLocked(!tutorialsFinished, "play tutorials\nto unlock");
		group1Panel.Show();
		currentlyShownLevelsPanel = group1Panel;
		HideGroups();
	}

	public void Group2Pressed()
	{
		group2Panel.UpdatePanels(true);
		bool group1Finished = LevelsManager.Instance.AllLevelsInGroupCompleted(LevelsManager.LevelGroup.Group1);
		group2Panel.SetGroupLocked(!group1Finished, "play group1\nto unlock");
		group2Panel.Show();
		currentlyShownLevelsPanel = group2Panel;
		HideGroups();
	}

	public void Group3Pressed()
	{
		group3Panel.UpdatePanels(true);
		bool group2Finished = LevelsManager.Instance.AllLevelsInGroupCompleted(LevelsManager.LevelGroup.Group2);
		group3Panel.SetGroupLocked(!group2Finished, "play group2\nto unlock");
		group3Panel.Show();
		currentlyShownLevelsPanel = group3Panel;
		HideGroups();
	}

	public void BackButtonPressed()
	{
		// Back closes an open group panel and returns to the group buttons. With no panel open, it
		// goes to the main menu panel when a MainMenuManager exists, and otherwise closes this
		// menu.
		if(currentlyShownLevelsPanel)
		{
			currentlyShownLevelsPanel.Hide();
			currentlyShownLevelsPanel = null;
			ShowGroups();
		}
		else if(MainMenuManager.Instance)
		{
			MainMenuManager.Instance.ShowMainMenuPanel();
		}
		else
		{
			HideLevelsMenu();
		}
	}

	protected void ShowGroups()
	{
		groupsMenuAnimator.SetBool("Shown", true);
	}

	protected void HideGroups()
	{
		groupsMenuAnimator.SetBool("Shown", false);
	}

	public void ShowLevelsMenu(bool instant = false)
	{

		// Cancels a deactivation that a recent HideLevelsMenu left pending, so the menu is not
		// switched off after it opens.
		StopAllCoroutines();

		levelsMenuAnimator.gameObject.SetActive(true);

		// Each panel refreshes after its own 0.3 s delay rather than at once.
		tutorialsGroupPanel.UpdatePanels(false);
		group1Panel.UpdatePanels(false);
		group2Panel.UpdatePanels(false);
		group3Panel.UpdatePanels(false);

		// Group buttons follow GroupUnlocked each time the menu opens, and a locked button shows
		// its locked label.
		group1Button.SetButtonInteractable(LevelsManager.Instance.GroupUnlocked(LevelsManager.LevelGroup.Group1));
		group2Button.SetButtonInteractable(LevelsManager.Instance.GroupUnlocked(LevelsManager.LevelGroup.Group2));
		group3Button.SetButtonInteractable(LevelsManager.Instance.GroupUnlocked(LevelsManager.LevelGroup.Group3));

		scrollRect.horizontalNormalizedPosition = 0;
		levelsMenuAnimator.SetBool("InstantTransitions", instant);
		levelsMenuAnimator.SetBool("Shown", true);
		ShowGroups();
	}

	public void HideLevelsMenu(bool instant = false)
	{
		levelsMenuAnimator.SetBool("InstantTransitions", instant);
		levelsMenuAnimator.SetBool("Shown", false);
		HideGroups();



		// Deactivation waits 1 s so the hide transition can play.
		UsefulCoroutines.DelayAction(1, () =>
		{
			levelsMenuAnimator.gameObject.SetActive(false);
		}, this);
	}
}
