/*
 * Builds one level group's horizontal list of pages. LoadPanels splits the levels into chunks of
 * NewLevelPanel.LEVEL_BUTTONS_PER_PANEL and creates a page under panelsContainer for each one. The
 * pages are kept in panels for later UpdatePanels and SetGroupLocked calls. A level pressed on any
 * page is re-raised as OnLevelButtonPressed and hides this panel. Show and Hide drive the
 * animator, and deactivation is delayed by 1 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HorizontalScrollLevelsPanel : MonoBehaviour
{
	[SerializeField] private Animator panelAnimator;
	[SerializeField] private NewLevelPanel newLevelPanelPrefab;
	[SerializeField] private Transform panelsContainer;
	[SerializeField] private ScrollRect scrollRect;

	private List<NewLevelPanel> panels = new List<NewLevelPanel>();

	public event Action OnLevelButtonPressed;

	public void LoadPanels(Level[] levelsInGroup)
	{
		// Old page objects are destroyed and the list emptied before rebuilding, so repeated loads
		// do not stack pages.
		DestroyPreviousPanels();
		panels.Clear();

		int panelsCount = GetPanelsCount(levelsInGroup);

		for (int panelIndex = 0; panelIndex < panelsCount; panelIndex++)
		{
			NewLevelPanel levelPanel = GetPanel(panelIndex, levelsInGroup);
			levelPanel.Show(); panels.Add(levelPanel);
			scrollRect.horizontalNormalizedPosition = 0;
		}
	}

	public void UpdatePanels(bool instant = false)
	{
		if (instant == true)
		{
			Debug.Log("Updating panels instantly.");

			for(int i=0; i < panels.Count; i++)
			{
				panels[i].UpdatePanel();
				panels[i].Show();
				scrollRect.horizontalNormalizedPosition = 0;
			}
		}
		else
		{
			// The delayed path waits 0.3 s, then refreshes one page per frame.
			StartCoroutine(UpdatingCoroutine());
		}
	}

	public void SetGroupLocked(bool locked, string lockedMessage)
	{
		foreach(NewLevelPanel panel in panels)
		{
			panel.BlockLevels(locked, lockedMessage);
		}
	}

	private IEnumerator UpdatingCoroutine()
	{
		scrollRect.horizontalNormalizedPosition = 0;
		yield return new WaitForSeconds(0.3f);

		for (int i = 0; i < panels.Count; i++)
		{
			panels[i].UpdatePanel();
			yield return null;
			scrollRect.horizontalNormalizedPosition = 0;
		}
	}

	private IEnumerator LoadingCoroutine(Level[] levelsInGroup)
	{
		panels.Clear();

		yield return new WaitForSeconds(0.3f);

		int panelsCount = GetPanelsCount(levelsInGroup);

		for (int panelIndex = 0; panelIndex < panelsCount; panelIndex++)
		{
			panels.Add(GetPanel(panelIndex, levelsInGroup));
		}

		yield return null;

		foreach(NewLevelPanel panel in panels)
		{
			panel.Show();
			scrollRect.horizontalNormalizedPosition = 0;
			yield return new WaitForSeconds(0.3f);
		}
	}

	private NewLevelPanel GetPanel(int panelIndex, Level[] allLevels)
	{
		if(panelIndex < 0 || panelIndex >= GetPanelsCount(allLevels))
		{
			Debug.LogError("Level panel index out of bounds.");
			return null;
		}

		NewLevelPanel recentPanel = Instantiate(newLevelPanelPrefab);
		RectTransform panelRect = recentPanel.transform as RectTransform;
		// Passing false for worldPositionStays keeps the prefab's local layout under the
		// container.
		panelRect.SetParent(panelsContainer, false);

		// With N being LEVEL_BUTTONS_PER_PANEL, page p covers levels p×N to p×N+N−1, clamped to
		// the last level, so only the final page can be short. With N = 6 and 14 levels, page 2
		// holds indices 12 and 13 and is numbered from 13.
		int startLevelIndex = (panelIndex) * NewLevelPanel.LEVEL_BUTTONS_PER_PANEL;
		int endLevelIndex = startLevelIndex + NewLevelPanel.LEVEL_BUTTONS_PER_PANEL - 1;
		endLevelIndex = Mathf.Min(endLevelIndex, allLevels.Length - 1);

		Level[] levelsForPanel = new Level[endLevelIndex - startLevelIndex + 1];

		for (int panelLevelIndex = 0; panelLevelIndex < levelsForPanel.Length; panelLevelIndex++)
		{
			levelsForPanel[panelLevelIndex] = allLevels[panelLevelIndex + startLevelIndex];
		}

		recentPanel.Initialise(levelsForPanel, panelIndex * NewLevelPanel.LEVEL_BUTTONS_PER_PANEL + 1);
		recentPanel.isUsed = true;

		// The pressed level's name is ignored. Listeners are told first, and then this panel
		// hides.
		recentPanel.OnLevelButtonPressed += (string levelName) =>
		{
			if(OnLevelButtonPressed != null)
			{
				OnLevelButtonPressed();
			}

			Hide();
		};

		return recentPanel;
	}

	private void DestroyPreviousPanels()
	{
		// Destroy takes effect at the end of the frame, so enumerating the children while
		// destroying them reaches every one.
		foreach(Transform child in panelsContainer)
		{
			Destroy(child.gameObject);
		}
	}

	public int GetPanelsCount(Level[] levels)
	{
		// Ceiling division: with 6 per page, 12 levels give 2 pages and 14 give 3, and an empty
		// group gives 0.
		return (levels.Length / NewLevelPanel.LEVEL_BUTTONS_PER_PANEL) + (levels.Length % NewLevelPanel.LEVEL_BUTTONS_PER_PANEL == 0 ? 0 : 1);
	}

	public void Show(bool instant = false)
	{
		// Stops a deactivation that Hide left pending and any refresh that is still running.
		StopAllCoroutines();
		gameObject.SetActive(true);

		panelAnimator.SetBool("InstantTransitions", instant);
		panelAnimator.SetBool("Shown", true);
		scrollRect.horizontalNormalizedPosition = 0;
	}

	public void Hide(bool instant = false)
	{
		panelAnimator.SetBool("InstantTransitions", instant);
		panelAnimator.SetBool("Shown", false);

		if(gameObject.activeInHierarchy)
		{
			UsefulCoroutines.DelayAction(1, () => { gameObject.SetActive(false);}, this);
		}
	}
}
