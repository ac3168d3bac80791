/*
 * Shows or hides its own GameObject when NotificationSystem delivers a message with one of two
 * configured tags. It starts in the state set by enabledOnStart, and null or empty tags are
 * neither registered nor unregistered.
 */
using UnityEngine;

public class GameObjectDisableReceiver : Receiver {
    [SerializeField]
    private string showTag;
    [SerializeField]
    private string hideTag;

    [SerializeField]
    private bool enabledOnStart = true;

	// Use this for initialization
	void Start () {
        if (showTag != null && showTag.Length > 0) {
            NotificationSystem.RegisterReceiver(this, showTag);
        }
        if (hideTag != null && hideTag.Length > 0) {
            NotificationSystem.RegisterReceiver(this, hideTag);
        }

        if (enabledOnStart) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
	}

    private void OnDestroy() {
        if (showTag != null && showTag.Length > 0) {
            NotificationSystem.UnregisterReceiver(this, showTag);
        }
        if (hideTag != null && hideTag.Length > 0) {
            NotificationSystem.UnregisterReceiver(this, hideTag);
        }
    }

    public override void OnMessageReceived(Message m) {
        // The show tag is checked first, so if both tags are equal a message always shows the
        // object. Messages with any other tag change nothing.
        if (m.tag == showTag) {
            gameObject.SetActive(true);
        } else if (m.tag == hideTag) {
            gameObject.SetActive(false);
        }
    }

    public override void SetTag(string newTag) {
        Debug.LogError("GameObjectDisableReceiver does not support dynamic tag setting.");
    }

    public override string GetTag() {
        // Only the show tag is reported, although the hide tag is registered as well.
        return showTag;
    }
}
