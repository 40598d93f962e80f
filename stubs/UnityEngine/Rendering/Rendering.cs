// Stand-in for the Unity engine (UnityEngine.Rendering): the namespace only (imported by the game, nothing in it is used).
namespace UnityEngine.Rendering
{
    internal static class NamespacePlaceholder
    {
    }
}
