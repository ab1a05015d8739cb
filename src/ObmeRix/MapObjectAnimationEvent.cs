/*
 * Serializable parameterless UnityEvent so map-object animation callbacks can be assigned in the
 * Unity inspector.
 */
using UnityEngine.Events;

namespace ObmeRix
{
    [System.Serializable]
    public class MapObjectAnimationEvent : UnityEvent
    { }
}
