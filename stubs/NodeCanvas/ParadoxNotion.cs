// Stands in for ParadoxNotion's shared library (under NodeCanvas): src imports the namespace ParadoxNotion and
// uses nothing from it, so it only has to exist.
namespace ParadoxNotion
{
    internal static class NamespaceAnchor
    {
    }
}
