// Stands in for the UnityUtility library: src imports the namespace UnityUtility and uses nothing from it,
// so it only has to exist.
namespace UnityUtility
{
    internal static class NamespaceAnchor
    {
    }
}
