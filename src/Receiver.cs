using UnityEngine;

/// <summary>
/// Receiver of messages broadcast through the NotificationSystem class.
/// Unless the receiver unregisteres itself on OnDestroy, the memory leaks and garbage pile
/// might become significant, and result in massive slowdown while posting messages.
/// </summary>
public abstract class Receiver : MonoBehaviour
{
    /// <summary>
    /// What to do when a message receiver receives a message, that is.
    /// </summary>
    /// <param name="m">Message to receive.</param>
    public abstract void OnMessageReceived(Message m);

    /// <summary>
    /// Set tag, this applies to some implementations to be able to change
    /// the queue they belong to without having to re-create the instance.
    /// </summary>
    public abstract void SetTag(string newTag);

    /// <summary>
    /// Get the message queue tag for this kind of message receiver.
    /// </summary>
    public abstract string GetTag();
} 
