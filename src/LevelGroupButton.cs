/*
 * Wraps a group button so its locked label is visible exactly when the button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGroupButton : MonoBehaviour 
{
	[SerializeField] private Button button;
	[SerializeField] private Text lockedText;

	public bool interactable
	{
		get
		{
			return button.interactable;
		}
	}

	public void SetButtonInteractable(bool interactable)
	{
		button.interactable = interactable;
		lockedText.gameObject.SetActive(!interactable);
	}
}
