/*
 * Drives one button in the level grid. Init fills in the level number, the stars and the
 * achievement banners, and the owning panel attaches click listeners. SetLevelAvailableInVersion
 * and SetLevelBlocked then decide whether it can be clicked. Clicking needs both that the level is
 * not blocked and that the full-version banner is hidden. That is why SetLevelBlocked checks the
 * banner's state, which SetLevelAvailableInVersion may have set earlier.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewLevelButton : MonoBehaviour
{
    /// <summary>
    /// Alpha for a banner whose achievements are not all unlocked. Fully unlocked banners get alpha
    /// 1.
    /// </summary>
    private const float ACHIEVEMENT_LOCKED_BANNER_TRANSPARENCY = 0.5f;

    [SerializeField]
    private Text levelNumberText;

    [SerializeField]
    private StarsGroup starsGroup;

    [SerializeField]
    private GameObject shipBodyBanner;

    [SerializeField]
    private GameObject trailBanner;

    [SerializeField]
    private GameObject fullVersionBanner;

    [SerializeField]
    private Text lockedBanner;

    [SerializeField]
    private Button buttonComponent;

    private Outline textOutline;

    private void Awake()
    {
        // Runs on instantiation, before the panel adds listeners and sets availability. Falls
        // back to a Button on the same object; without one the button is unusable, so it throws.
        if(!buttonComponent)
        {
            Debug.LogWarning("Button component public field not assigned in new level button; will now try to find component on its own.");
            buttonComponent = GetComponent<Button>();
            if(!buttonComponent)
            {
                throw new MissingComponentException("Button component is missing in NewLevelButton");
            }
        }
        // May be null when the text has no Outline. SetButtonInteractable checks for that.
        textOutline = levelNumberText.gameObject.GetComponent<Outline>();
    }

    public void Init(string levelNumber, int numberOfStars, Achievement[] achievements)
    {
        levelNumberText.text = levelNumber;
        starsGroup.SetNumberOfStars(numberOfStars);

        // The "has" flags start false and the "unlocked" flags start true. A banner shows if any
        // achievement of its type exists, and it is opaque only if all of them are unlocked.
        // Example: two ShipBody achievements with one locked gives a visible ship banner at alpha
        // 0.5.
        bool hasShipBodyAchievement = false, hasShipBodyUnlocked = true, hasTrailMaterialAchievement = false, hasTrailMaterialUnlocked = true;
        // Other unlock types are ignored. An empty array hides both banners.
        foreach (Achievement achievement in achievements)
        {
            if(achievement.AchievementUnlockType == Achievement.UnlockType.ShipBody)
            {
                hasShipBodyAchievement = true;
                if(!achievement.Unlocked)
                {
                    hasShipBodyUnlocked = false;
                }
            }
            else if (achievement.AchievementUnlockType == Achievement.UnlockType.TrailMaterial)
            {
                hasTrailMaterialAchievement = true;
                if (!achievement.Unlocked)
                {
                    hasTrailMaterialUnlocked = false;
                }
            }
        }

        if(hasShipBodyAchievement)
        {
            shipBodyBanner.SetActive(true);
            PaintBanner(shipBodyBanner, hasShipBodyUnlocked);
        }
        else
        {
            shipBodyBanner.SetActive(false);
        }

        if(hasTrailMaterialAchievement)
        {
            trailBanner.SetActive(true);
            PaintBanner(trailBanner, hasTrailMaterialUnlocked);
        }
        else
        {
            trailBanner.SetActive(false);
        }
    }
    private void PaintBanner(GameObject banner, bool isUnlocked)
    {
        // The banner must carry an Image. Only its alpha changes, and the colour is kept.
        Image bannerImage = banner.GetComponent<Image>();
        Color c = bannerImage.color;
        c.a = isUnlocked ? 1.0f : ACHIEVEMENT_LOCKED_BANNER_TRANSPARENCY;
        bannerImage.color = c;
    }

    public void AddListener(UnityAction listener)
    {
        buttonComponent.onClick.AddListener(listener);
    }

    /// <summary>
    /// Removes every onClick listener, including ones not added through AddListener.
    /// </summary>
    public void RemoveAllListeners()
    {
        buttonComponent.onClick.RemoveAllListeners();
    }

    public Button GetButtonComponent()
    {
        if(!buttonComponent)
        {
            throw new UnassignedReferenceException("NewLevelButton is missing reference to its button component.");
        }
        return buttonComponent;
    }

    public void SetButtonInteractable(bool interactable)
    {
        buttonComponent.interactable = interactable;
        // The outline follows the interactable state, so a disabled number loses its outline.
        if(textOutline)
        {
            textOutline.enabled = interactable;
        }
    }

    public void SetLevelBlocked(bool levelBlocked, string lockedText)
    {
        // Unblocking cannot make a level clickable while the full-version banner is active.
        SetButtonInteractable(!levelBlocked && !fullVersionBanner.activeSelf);
        lockedBanner.text = lockedText;
        lockedBanner.gameObject.SetActive(levelBlocked);
        if (levelBlocked)
        {
            // Blocked levels show zero stars. Only a new Init call sets the stars again.
            starsGroup.SetNumberOfStars(0);
        }
    }

    public void SetLevelAvailableInVersion(bool levelAvailable)
    {
        if(!levelAvailable)
        {
            // An unavailable level hides the blocked banner and keeps its text, and the
            // full-version banner takes its place.
            SetLevelBlocked(false, lockedBanner.text);
        }
        SetButtonInteractable(levelAvailable);
        fullVersionBanner.SetActive(!levelAvailable);
    }
}
