/*
 * Counts the relevant trigger colliders that currently overlap a placeable and shows an error
 * image while that count is above zero. Enter and exit callbacks first pass InvalidCollider, which
 * filters out the parent, siblings, other placeables, players with non-kinematic bodies, debris
 * and selectable areas. They then adjust the count, refresh the image and raise
 * OnOverlapStatusChanged. When the other collider is named "Overlap", its exit handler is
 * subscribed to a private reset event, so Reset here makes each such partner run its exit handling
 * for this object's collider.
 */
using UnityEngine;
using System;

/**
 * These will only be applied to Placeable objects.
*/
public class PlaceableOverlap : MonoBehaviour
{
	private int overlapCount = 0;
	
	[SerializeField]
	private GameObject image;

	public bool IsOverlapping { get { return overlapCount > 0; } }

	public event Action<bool> OnOverlapStatusChanged;

	private event Action<Collider2D> PlaceableOverlapReset;

	private void Awake()
	{
		if (!image)
			Debug.LogWarning("No overlap image found.");

		else
			image.SetActive(false);

	}

	public void UpdateErrorTint()
	{
		if (image == null) { return; }
		if (IsOverlapping)
		{
			image.SetActive(true);
		}
		else {
			image.SetActive(false);
		}
	}

	public void Reset()
	{
		// The count is zeroed before the tint is refreshed, so the error mark goes off with it.
		overlapCount = 0;
		UpdateErrorTint();

		if (OnOverlapStatusChanged != null)
			OnOverlapStatusChanged(false);

		if (PlaceableOverlapReset != null)
			PlaceableOverlapReset(gameObject.GetComponent<Collider2D>());
	}

	private bool InvalidCollider(Collider2D col)
	{
		// Needs a parent transform, and treats the owning placeable and anything sharing its
		// parent as not counting.
		if (col.gameObject == transform.parent.gameObject ||
			col.transform.parent == transform.parent)
		{
			return true;
		}

		if (col.gameObject.CompareTag("Placeable") ||
			col.gameObject.CompareTag("FixedPlaceable"))
		{
			return true;
		}

		if (col.gameObject.CompareTag("Player") && !col.attachedRigidbody.isKinematic)
		{
			return true;
		}

		if (col.gameObject.CompareTag("Debris"))
		{
			return true;
		}

		if (col.gameObject.CompareTag("SelectableArea"))
		{
			return true;
		}

		return false;
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (InvalidCollider(col))
		{
			return;
		}

		overlapCount += 1;

		if (col.name == "Overlap")
		{
			PlaceableOverlapReset += col.GetComponent<PlaceableOverlap>().OnTriggerExit2D;
		}

		UpdateErrorTint();

		if (OnOverlapStatusChanged != null)
			OnOverlapStatusChanged(IsOverlapping);
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (InvalidCollider(col))
		{
			return;
		}

		overlapCount -= 1;
		// Clamps at zero, so an exit with no matching counted enter, such as one after Reset,
		// cannot make the count negative.
		overlapCount = Mathf.Max(0, overlapCount);

		if (col.name == "Overlap")
		{
			PlaceableOverlapReset -= col.GetComponent<PlaceableOverlap>().OnTriggerExit2D;
		}

		UpdateErrorTint();

		if (OnOverlapStatusChanged != null)
			OnOverlapStatusChanged(IsOverlapping);
	}
}
