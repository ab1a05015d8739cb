/*
 * Serializable parameterless UnityEvents for map-object trigger enter and exit, assignable in the
 * inspector.
 */
using UnityEngine.Events;

namespace ObmeRix
{
    [System.Serializable]
    public class MapObjectTriggerEnterEvent : UnityEvent
    { }

    [System.Serializable]
    public class MapObjectTriggerExitEvent : UnityEvent
    { }
}
