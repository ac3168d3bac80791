/// <summary>
/// A message posted through the NotificationSystem: the receivers registered under tag get it.
/// </summary>
public struct Message
{
    public string tag;
    public string message;
}
