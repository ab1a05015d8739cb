// Stands in for NodeCanvas (ParadoxNotion): NodeCanvas.BehaviourTrees.BehaviourTreeOwner, the owner of a behaviour tree.
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTreeOwner : GraphOwner
    {
    }
}
