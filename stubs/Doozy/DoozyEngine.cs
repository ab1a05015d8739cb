// Stands in for Doozy UI (Doozy Entertainment): src imports the namespaces Doozy.Engine and Doozy.Engine.UI and
// uses nothing from them, so they only have to exist.
namespace Doozy.Engine
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Doozy.Engine.UI
{
    internal static class NamespaceAnchor
    {
    }
}
