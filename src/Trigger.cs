/*
 * Posts a trigger_entered message carrying this object's tag to NotificationSystem when a 2D
 * collider tagged Player enters its trigger; SetTag changes the tag at runtime.
 */
using UnityEngine;

public class Trigger : MonoBehaviour, Sender
{
	public const string TRIGGER_ENTERED = "trigger_entered";
	public const string TRIGGER_EXITED = "trigger_exited";

	public string triggerTag = "default_message_tag";

	public void SetTag(string newTag)
	{
		triggerTag = newTag;
	}

	public string GetTag()
	{
		return triggerTag;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			Message message = default(Message);
			message.tag = triggerTag;
			message.message = TRIGGER_ENTERED;
			NotificationSystem.PostMessage(message);
		}
	}
}
