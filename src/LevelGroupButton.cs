using UnityEngine;
using UnityEngine.UI;

public class LevelGroupButton : MonoBehaviour 
{
	[SerializeField] private Button button;
	[SerializeField] private Text lockedText;

	public bool interactible
	{
		get
		{
			return button.interactable;
		}
	}

	/// <summary>
	/// A locked group cannot be pressed and shows its locked text.
	/// </summary>
	public void SetButtonInteractible(bool interactible)
	{
		button.interactable = interactible;
		lockedText.gameObject.SetActive(!interactible);
	}
}
