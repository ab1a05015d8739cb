// Stands in for NodeCanvas (ParadoxNotion): NodeCanvas.Framework.Graph, the base of its graphs (behaviour trees...).
// Only what src names: when a graph is updated.
namespace NodeCanvas.Framework
{
    public abstract class Graph
    {
        public enum UpdateMode
        {
            NormalUpdate,
            LateUpdate,
            FixedUpdate,
            Manual,
        }
    }
}
