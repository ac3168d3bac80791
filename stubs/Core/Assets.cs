// Stand-in for the engine's plain assets the scripts hold: Sprite and AudioClip (a name, nothing drawn or played).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }
}
