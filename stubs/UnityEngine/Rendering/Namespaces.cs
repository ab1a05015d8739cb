// Stands in for Unity namespaces that src imports without using anything from them
// (UnityEngine.Rendering, UnityEngine.Playables, UnityEngine.AI): each holds
// the one Unity type that lives there and that a 2D game would have, as an empty component, so that
// the using directives resolve.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
    }
}
