/*
 * Listens for the global sequence-call event and invokes its own Event only when the sent index
 * equals Index. This lets many instances share one event while each reacts only to its own step.
 * Registering and unregistering follow the base class hooks.
 */
using UnityEngine;
using UnityEngine.Events;
using ObmeRix;

namespace ObmeRix
{
    public class EventSequence : XBehaviour
    {
        public int Index = 0;
        public string Name;
        public XEvent Event;

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent<int>.Register(GlobalEventType.EVENT_SEQEUNCE_CALLED, CallEventSequence);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<int>.Unregister(GlobalEventType.EVENT_SEQEUNCE_CALLED, CallEventSequence);
        }

        public void CallEventSequence(int index)
        {
            if (Index != index)
            {
                return;
            }

            if (Event != null)
            {
                Event.Invoke();
            }
        }
    }
} // ObmeRix
