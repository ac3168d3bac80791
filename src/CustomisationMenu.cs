using UnityEngine;

/// <summary>
/// The screen where the ship's body and trail are chosen, from a RevolvingMenu whose elements come
/// from a CustomisationMenuElementProvider beside it.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CustomisationMenu : MonoBehaviour
{
    /// <summary>
    /// Deactivation waits for the hide animation.
    /// </summary>
    private const float HIDE_ANIMATION_DURATION = 1f;

    [SerializeField]
    private RevolvingMenu revolvingMenu;

    /// <summary>
    /// Opens the screen with the elements refreshed (an achievement may have been unlocked since),
    /// and clears the new-achievement mark, which has now been seen.
    /// </summary>
    public void Show()
    {
        // Cancels a deactivation still pending from a Hide.
        StopAllCoroutines();
        gameObject.SetActive(true);
        GetComponent<Animator>().SetBool("Shown", true);

        revolvingMenu.Init();

        SocialServicesManager.Instance.GetAchievementsManager().ClearNewAchievementsUnlocked();
    }

    /// <summary>
    /// Closes the screen. MainMenuManager calls this on every return to the main menu, also when the
    /// screen was never opened; the object is deactivated after the animation, so the revolving
    /// menu no longer takes taps.
    /// </summary>
    public void Hide()
    {
        GetComponent<Animator>().SetBool("Shown", false);

        if (gameObject.activeInHierarchy)
        {
            UsefulCoroutines.DelayAction(HIDE_ANIMATION_DURATION, () => { gameObject.SetActive(false); }, this);
        }
    }
}
