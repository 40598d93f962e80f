// Stand-in for the Unity engine (UnityEngine): the art asset holders Texture, Texture2D, Sprite, AudioClip and RuntimeAnimatorController (a name, no data).
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
