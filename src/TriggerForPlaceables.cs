/*
 * Posts a trigger_entered message under its inspector-set tag when a collider belonging to a
 * Placeable-tagged object enters. It reacts either to any placeable or only to those in
 * detectOnlyFromThisList. Setting the tag through Sender only logs an error.
 */
using UnityEngine;

public class TriggerForPlaceables : MonoBehaviour, Sender
{
	public const string TRIGGER_ENTERED = "trigger_entered";
	public const string TRIGGER_EXITED = "trigger_exited";

	public GameObject[] detectOnlyFromThisList;

	public string triggerTag = "default_message_tag";

	public bool detectAnyPlaceable = true;

	void Sender.SetTag(string newTag)
	{
		Debug.LogError("TriggerForPlaceables accepts tag set only through UnityEditor.");
	}

	string Sender.GetTag()
	{
		return triggerTag;
	}

	public static GameObject ChildOfAPlaceable(GameObject gameObject)
	{
		// Checks the object itself, then each ancestor, and returns the nearest one tagged
		// Placeable, so colliders on child objects still count.
		for (Transform current = gameObject.transform; current != null; current = current.parent)
		{
			if (current.tag == "Placeable")
			{
				return current.gameObject;
			}
		}
		return null;
	}

	private void SendTriggerEntered()
	{
		Message message = default(Message);
		message.tag = triggerTag;
		message.message = TRIGGER_ENTERED;
		NotificationSystem.PostMessage(message);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		GameObject placeable = ChildOfAPlaceable(other.gameObject);
		if (!placeable)
		{
			return;
		}
		if (detectAnyPlaceable)
		{
			SendTriggerEntered();
			return;
		}
		if (detectOnlyFromThisList == null)
		{
			return;
		}
		// Entries are compared with the tagged placeable found above, so the list must hold those
		// tagged objects, not their child colliders.
		foreach (GameObject listed in detectOnlyFromThisList)
		{
			if (listed == placeable)
			{
				SendTriggerEntered();
				break;
			}
		}
	}
}
