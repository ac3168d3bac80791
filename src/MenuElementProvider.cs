using UnityEngine;

/// <summary>
/// Supplies the elements of a RevolvingMenu. RevolvingMenu.Init() fetches it with GetComponent on
/// the menu's own object, so the implementation is a component beside the RevolvingMenu.
/// </summary>
public interface MenuElementProvider
{
    /// <summary>
    /// Gathers the elements; called at the start of every RevolvingMenu.Init.
    /// </summary>
    void Init();

    /// <summary>
    /// The number of elements; the menu needs at least one.
    /// </summary>
    int Count();

    /// <summary>
    /// Makes the element with the given index; the menu positions it.
    /// </summary>
    RectTransform GetElement(int index, bool initialGeneration);

    void DestroyElement(RectTransform element);

    /// <summary>
    /// The element in front was tapped.
    /// </summary>
    void ElementSelected(int index, RectTransform element);
}
