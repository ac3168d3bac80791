/*
 * Keeps the panel of preview images for placeables not in the level. Each preview is a prefab copy
 * stacked in a container picked by the placeable's name, and a dictionary maps each image to its
 * placeable so input and undo code can convert between them. Callers refresh the panel by Clear
 * followed by GeneratePreviews from the level's inactive placeables.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlaceablesPanel : MonoBehaviour
{
    public float stackOffset; //makes it so that preview panels can be seen entirely
    private Dictionary<Image, Placeable> image2placeable = new Dictionary<Image, Placeable>();
    [SerializeField]
    protected Image previewPrefab;
    [SerializeField]
    private RectTransform bigAttractorsContainer, smallAttractorsContainer, teleportsContainer, repulsorsContainer, duplicatorsContainer;
    /// <summary>
    /// Not referenced.
    /// </summary>
    private static Dictionary<string, int> me;
    public void Clear()
    {
        // Keys are copied first because TryDestroy removes entries from the dictionary.
        List<Image> keysToRemove = new List<Image>(image2placeable.Keys);
        foreach (Image key in keysToRemove)
        {
            TryDestroy(key);
        }
    }
    public bool TryDestroy(Image preview)
    {
        // Only previews this panel created are destroyed; an image not in the map returns false.
        if (image2placeable.ContainsKey(preview))
        {
            image2placeable.Remove(preview);
            // Immediate destruction drops the preview this frame, so a following GeneratePreview
            // no longer counts it in childCount.
            DestroyImmediate(preview.gameObject);
            return true;
        }
        return false;
    }
    public RectTransform GetContainerForPlaceable(Placeable p)
    {
        RectTransform container = null;
        // Names without a container log an error and return null, which makes GeneratePreview skip
        // the placeable.
        switch (p.PlaceableName)
        {
            case "AttractorBig":
                container = bigAttractorsContainer;
                break;
            case "AttractorSmall":
                container = smallAttractorsContainer;
                break;
            case "Duplicator":
                container = duplicatorsContainer;
                break;
            case "Repulsor":
                container = repulsorsContainer;
                break;
            case "Teleport":
                container = teleportsContainer;
                break;
            default:
                Debug.LogError("There is no container for the placeable: " + p.PlaceableName);
                break;
        }
        return container;
    }
    public void GeneratePreview(Placeable p)
    {
        if (p == null)
        {
            Debug.LogError("A null placeable received in GeneratePreview. Preview will not be generated.");
            return;
        }
        RectTransform container = GetContainerForPlaceable(p);
        if (!container)
            return;
        //Generate preview
        Image previewClone = Instantiate(previewPrefab);
        // Passing false keeps the prefab's local layout; e.g. with stackOffset 10, the third
        // preview in a container sits at y = 20.
        previewClone.transform.SetParent(container, false);
        // Each new preview is offset by the number of previews already in the container (the new
        // one is counted in childCount), so stacked previews stay partly visible.
        previewClone.rectTransform.anchoredPosition = new Vector2(0, (container.childCount - 1) * stackOffset);
        //Update the image display for the preview
        previewClone.sprite = p.Preview;
        previewClone.color = p.PreviewTint;
        //Store the pair
        image2placeable.Add(previewClone, p);
    }
    public void GeneratePreviews(ICollection<Placeable> placeables)
    {
        foreach (Placeable p in placeables)
        {
            GeneratePreview(p);
        }
    }
    public void GeneratePreviews(Level lvl)
    {
        GeneratePreviews(lvl.GetInactivePlaceables());
    }
    public Placeable Image2Placeable(Image img)
    {
        if (image2placeable.ContainsKey(img))
            return image2placeable[img];
        return null;
    }
    public Image Placeable2Image(Placeable p)
    {
        // A linear scan over all previews that returns the first image mapped to p, or null.
        foreach (Image img in image2placeable.Keys)
        {
            if (image2placeable[img] == p)
                return img;
        }
        return null;
    }
}
