using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notice of a newly unlocked achievement: its unlock name and preview slide in through the
/// Animator and hide again after a few seconds. Unlocks that arrive together are shown one after
/// another.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AchievementToast : MonoBehaviour
{
    private const float TOAST_SHOWN_DURATION = 3f;

    /// <summary>
    /// Time for the hide animation before the next toast shows.
    /// </summary>
    private const float TOAST_HIDE_DURATION = 0.5f;

    [SerializeField]
    private Text unlockNameText;

    [SerializeField]
    private Image previewImage;

    private Queue<Achievement> toastsToShow = new Queue<Achievement>();

    private bool showingToasts;

    /// <summary>
    /// Queues the toast for the unlocked achievement. The object has to be active (GameController
    /// activates it in its Awake), since the toasts run as a coroutine.
    /// </summary>
    public void ShowToastForUnlock(Achievement a)
    {
        toastsToShow.Enqueue(a);
        if (!showingToasts)
        {
            StartCoroutine(ShowQueuedToasts());
        }
    }

    private IEnumerator ShowQueuedToasts()
    {
        showingToasts = true;
        Animator animator = GetComponent<Animator>();

        while (toastsToShow.Count > 0)
        {
            Achievement a = toastsToShow.Dequeue();
            unlockNameText.text = a.GetUnlockName();
            previewImage.sprite = a.GetUIPreview();
            animator.SetBool("IsShown", true);

            yield return new WaitForSeconds(TOAST_SHOWN_DURATION);

            animator.SetBool("IsShown", false);

            yield return new WaitForSeconds(TOAST_HIDE_DURATION);
        }

        showingToasts = false;
    }
}
