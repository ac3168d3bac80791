using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The elements of the customisation menu's RevolvingMenu: the default body, the default trail,
/// then every unlocked achievement. Tapping one makes it the current body or trail. Stands on the
/// RevolvingMenu's object, which is where the menu fetches it.
/// </summary>
public class CustomisationMenuElementProvider : MonoBehaviour, MenuElementProvider
{
    private struct CustomisationElement
    {
        /// <summary>
        /// ShipBody or TrailMaterial: the slot this element fills.
        /// </summary>
        public Achievement.UnlockType type;

        /// <summary>
        /// Null for a default.
        /// </summary>
        public Achievement achievement;

        public Sprite preview;

        public CustomisationElement(Achievement.UnlockType type, Achievement achievement, Sprite preview)
        {
            this.type = type;
            this.achievement = achievement;
            this.preview = preview;
        }
    }

    /// <summary>
    /// One element; its Image shows the preview.
    /// </summary>
    [SerializeField]
    private Image elementPrefab;

    private List<CustomisationElement> elements = new List<CustomisationElement>();

    public void Init()
    {
        elements.Clear();

        ProjectileCustomisationManager customisation = ProjectileCustomisationManager.Instance;
        elements.Add(new CustomisationElement(Achievement.UnlockType.ShipBody, null, customisation.GetDefaultBodyPreview()));
        elements.Add(new CustomisationElement(Achievement.UnlockType.TrailMaterial, null, customisation.GetDefaultTrailPreview()));

        foreach (Achievement a in SocialServicesManager.Instance.GetAchievementsManager().GetAllUnlockedAchievements())
        {
            elements.Add(new CustomisationElement(a.AchievementUnlockType, a, a.GetUIPreview()));
        }
    }

    public int Count()
    {
        return elements.Count;
    }

    /// <summary>
    /// Made under this object, which lies under the menu's canvas; RevolvingMenu places it.
    /// </summary>
    public RectTransform GetElement(int index, bool initialGeneration)
    {
        Image element = Instantiate(elementPrefab);
        element.transform.SetParent(transform, false);
        element.sprite = elements[index].preview;
        return element.rectTransform;
    }

    public void DestroyElement(RectTransform element)
    {
        Destroy(element.gameObject);
    }

    /// <summary>
    /// Makes the tapped element the current style; a default passes null, which restores the default.
    /// </summary>
    public void ElementSelected(int index, RectTransform element)
    {
        CustomisationElement selected = elements[index];
        switch (selected.type)
        {
            case Achievement.UnlockType.ShipBody:
                ProjectileCustomisationManager.Instance.SetCurrentBody(selected.achievement);
                break;
            case Achievement.UnlockType.TrailMaterial:
                ProjectileCustomisationManager.Instance.SetCurrentTrail(selected.achievement);
                break;
        }
    }
}
