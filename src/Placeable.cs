/*
 * Base component for placeable objects, carrying a name, preview sprite and tint, and sorting by
 * name. SetPositionAndVisibility moves the object and toggles it through SetEnabled, which raises
 * the active-state event. It raises the position event only when the object is shown, and hiding
 * also resets the child overlap tracker. Reset hides the object and finds that tracker among its
 * children, inactive ones included, so GetOverlapScript returns null until Reset has run.
 */
using UnityEngine;
using System;

public class Placeable : MonoBehaviour, IComparable<Placeable>
{
	[SerializeField]
	protected string placeableName;
	[SerializeField]
	protected Sprite preview;
	[SerializeField]
	protected Color previewTint = Color.white;

	public string PlaceableName { get { return placeableName; } }
	public Sprite Preview { get { return preview; } }
	public Color PreviewTint { get { return previewTint; } }
	public bool IsActive { get; private set; }

	protected PlaceableOverlap overlapScript;

	public event Action OnActiveStateChanged;
	public event Action OnPositionChanged;

	/// <summary>
	/// Sorts alphabetically by PlaceableName through string.CompareTo.
	/// </summary>
	int IComparable<Placeable>.CompareTo(Placeable other)
	{
		return PlaceableName.CompareTo(other.PlaceableName);
	}

	private void InitOverlapScript()
	{
		overlapScript = gameObject.GetComponentInChildren<PlaceableOverlap>(true);
	}

	public virtual void SetEnabled(bool enabledState)
	{
		gameObject.SetActive(enabledState);
		IsActive = enabledState;
		if (OnActiveStateChanged != null)
			OnActiveStateChanged();
	}

	public virtual void SetPositionAndVisibility(Vector2 position, bool enabledState)
	{
		transform.position = position;

		SetEnabled(enabledState);
		if (enabledState && OnPositionChanged != null) OnPositionChanged();

		if (!enabledState)
		{
			PlaceableOverlap overlap = GetOverlapScript();
			if (overlap) overlap.Reset();
		}
	}

	public virtual void Reset()
	{
		SetEnabled(false);
		InitOverlapScript();
	}

	public Vector2 GetPosition()
	{
		return transform.position;
	}

	public PlaceableOverlap GetOverlapScript() { return overlapScript; }
}
