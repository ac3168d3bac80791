/// <summary>
/// Something that posts messages to the NotificationSystem under its tag (Trigger,
/// TriggerForPlaceables).
/// </summary>
public interface Sender
{
    void SetTag(string newTag);

    string GetTag();
}
