// Stand-in for the AOT namespace (ahead-of-time compilation helpers): imported by the game, nothing
// in it is used.
namespace AOT
{
    internal static class NamespacePlaceholder
    {
    }
}
