// Stand-in for ControlFreak2.Internal (the touch controls' internal namespace): imported by the game,
// nothing in it is used.
namespace ControlFreak2.Internal
{
    internal static class NamespacePlaceholder
    {
    }
}
