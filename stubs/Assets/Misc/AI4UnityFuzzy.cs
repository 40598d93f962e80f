// Stand-in for AI4Unity.Fuzzy.PublicClass (a fuzzy-logic AI library's namespace): imported by the
// game, nothing in it is used.
namespace AI4Unity.Fuzzy.PublicClass
{
    internal static class NamespacePlaceholder
    {
    }
}
