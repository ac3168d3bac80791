/*
 * Holds an integer index paired with a RectTransform as a value type.
 */
using UnityEngine;

struct Element
{
    public int index;
    public RectTransform transform;

    public Element(int index, RectTransform transform)
    {
        this.index = index;
        this.transform = transform;
    }
}
