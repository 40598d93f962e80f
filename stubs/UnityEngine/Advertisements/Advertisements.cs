// Stand-in for the Unity engine (UnityEngine.Advertisements): the namespace only (imported by the game, nothing in it is used).
namespace UnityEngine.Advertisements
{
    internal static class NamespacePlaceholder
    {
    }
}
