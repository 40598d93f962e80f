// Stand-in for TypeReferences.ClassGrouping (how a type picker groups class names): the value the
// game's type constraint attribute uses.
namespace TypeReferences
{
    public enum ClassGrouping
    {
        ByNamespaceFlat
    }
}
