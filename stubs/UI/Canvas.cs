// Stand-in for the engine's Canvas: the root a UI hierarchy is drawn on.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }
}
