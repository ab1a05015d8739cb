// Stands in for Rewired (Guavaman Enterprises): src imports the namespace Rewired and uses nothing from it,
// so it only has to exist.
namespace Rewired
{
    internal static class NamespaceAnchor
    {
    }
}
