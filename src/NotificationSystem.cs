using System.Collections.Generic;
using UnityEngine;

public class NotificationSystem
{
    // Constants
    public const string DEFAULT_MESSAGE_TAG = "default_message_tag";

    // Static instance
    private static NotificationSystem _instance = null;

    /// <summary>
    /// Notification system singleton instance.
    /// </summary>
    private static NotificationSystem _Instance
    {
        get
        {
            // The instance is created lazily on first use by any static method.
            if (_instance == null)
            {
                _instance = new NotificationSystem();
            }
            return _instance;
        }
    }
    
    // Members
    private Dictionary<string, List<Receiver>> receiversMap;

    // Constructors

    private NotificationSystem()
    {
        receiversMap = new Dictionary<string, List<Receiver>>();
    }


    /// <summary>
    /// Register a new receiver under a specific category tag.
    /// </summary>
    /// <param name="r">Receiver to register.</param>
    /// <param name="messageTag">Message tag.</param>
    public static void RegisterReceiver(Receiver r, string messageTag = DEFAULT_MESSAGE_TAG)
    {
        // Invalid receiver reference
        if (r == null)
        {
            return;
        }

        // Invalid tag
        if (messageTag == null || messageTag == string.Empty)
        {
            return;
        }

        // Registration begins here
        if (!_Instance.receiversMap.ContainsKey(messageTag))
        {
            _Instance.receiversMap.Add(messageTag, new List<Receiver>());
        }

        // Registering the same receiver twice under the same tag has no extra effect.
        if (!_Instance.receiversMap[messageTag].Contains(r))
        {
            _Instance.receiversMap[messageTag].Add(r);
        }     
    }

    /// <summary>
    /// Unregister receiver from a message category.
    /// Has no effect if the category or receiver is not registered,
    /// </summary>
    /// <param name="r"></param>
    /// <param name="messageTag"></param>
    public static void UnregisterReceiver(Receiver r, string messageTag)
    {
        // Invalid input
        if (r == null)
        {
            return;
        }

        // Invalid tag
        if (messageTag == null || messageTag == string.Empty)
        {
            return;
        }

        // Can't unregister a message type, whose
        // receivers lists isn't constructed yet
        if (!_Instance.receiversMap.ContainsKey(messageTag))
        {
            return;
        }

        _Instance.receiversMap[messageTag].Remove(r);
    }

    /// <summary>
    /// Post a message into the defined queue.
    /// </summary>
    /// <param name="m">Message</param>
    /// <returns>true/false in order whether or not the receivers were found in the given tag queue</returns>
    public static bool PostMessage(Message m)
    {
        if (!_Instance.receiversMap.ContainsKey(m.tag))
        {
            return false;
        }

        List<Receiver> receivers = _Instance.receiversMap[m.tag];
        if (receivers != null)
        {
            // Remove receivers which may no longer be included in the scene
            // so that overhead isn't always tremendous
            for (int i = 0; i < receivers.Count; i++)
            {
                Receiver r = receivers[i];
                // A Unity object that has been destroyed compares equal to null, so receivers
                // destroyed without unregistering are removed here.
                if (r == null)
                {
                    receivers.Remove(r);
                    // Stepping back keeps the index on the element that shifted into the removed
                    // slot.
                    i--; // Stop incrementing after last item is removed
                    continue;
                }
                r.OnMessageReceived(m);
            }

            // Returns false when every receiver in the list was pruned, even though the tag
            // exists.
            if (receivers.Count > 0) // Only return sucess if receivers list was not empty, or if we didn't empty it much earlier
                return true;
            
            // We could be silent here and call it a day, but we wouldn't be ackniwledging that
            // we had a category for a message type, that was now empty. Therefore, return false, so
            // outside code can let do anything they want, to let the queue continue receiving messages,
            // or to remove it altogether ? Actually no.
            return false;
        }

        return false;
    }
}
