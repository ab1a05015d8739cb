/*
 * Keeps a process-wide registry that maps each GlobalEventType to a list of callbacks and invokes
 * that list when the event is sent. Four static classes share the single Hashtable in
 * GlobalEventInternal.Callbacks, one class per callback arity: none, one, two or three arguments.
 * An event type is therefore bound to the signature of its first registration, and later calls for
 * that type must use the same class and type arguments. Register creates a list on first use,
 * Unregister removes callbacks but leaves the list in the table, and Send walks the list in
 * registration order on the caller's thread.
 */
using System;
using System.Collections.Generic;

namespace ObmeRix
{
    public static class GlobalEvent
    {
        public static void Register(GlobalEventType type, GlobalCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

			// Hashtable returns null for a missing key, and casting null yields null, so a first
			// registration for this type falls into the branch below. A key that already holds a
			// list for another signature makes this cast throw instead.
			var callbackList = (List<GlobalCallback>)GlobalEventInternal.Callbacks[type];
            if (callbackList == null)
            {
                callbackList = new List<GlobalCallback>();
                // Hashtable.Add throws on an existing key, and this line is reached only when the
                // lookup found nothing. The stored list is the same object appended to below, so
                // the new callback lands in the table.
                GlobalEventInternal.Callbacks.Add(type, callbackList);
            }

            // Duplicates are not filtered here: registering the same delegate twice makes Send
            // invoke it twice, and each Unregister call removes one copy.
            callbackList.Add(callback);
        }

        public static void Unregister(GlobalEventType type, GlobalCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback>)GlobalEventInternal.Callbacks[type];
            // A missing type gives null, so unregistering from an unknown event, or a callback
            // that was never added, does nothing. A list emptied this way stays in the table.
            if (callbackList != null && callbackList.Contains(callback))
            {
                callbackList.Remove(callback);
            }
        }

        public static void Send(GlobalEventType type)
        {
            // Returns without error when nothing was ever registered for this type.
            if (!GlobalEventInternal.Callbacks.ContainsKey(type))
                return;
            
            var callbackList = (List<GlobalCallback>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Count > 0)
            {
                // Count is re-read on every pass, so a listener registered for the same type
                // during Send runs in this same pass. An exception from any callback stops the
                // loop and reaches the caller.
                for (int i = 0; i < callbackList.Count; i++)
                {
                    callbackList[i]();
                }
            }
        }
    }

    public static class GlobalEvent<T>
    {
        public static void Register(GlobalEventType type, GlobalCallback<T> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Uses `as` rather than a cast, so a list stored for another signature comes back null
            // here. The Add below then meets the existing key, and Hashtable.Add throws on a
            // duplicate key.
            var callbackList = (GlobalEventInternal.Callbacks[type] as List<GlobalCallback<T>>);
            if (callbackList == null)
            {
                callbackList = new List<GlobalCallback<T>>();
                GlobalEventInternal.Callbacks.Add(type, callbackList);
            }

            // As in the argument-less form, the same delegate may be added more than once.
            callbackList.Add(callback);
        }

        public static void Unregister(GlobalEventType type, GlobalCallback<T> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback<T>>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Contains(callback))
            {
                callbackList.Remove(callback);
            }
        }

        public static void Send(GlobalEventType type, T arg1)
        {
            if (!GlobalEventInternal.Callbacks.ContainsKey(type))
                return;

            var callbackList = (List<GlobalCallback<T>>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Count > 0)
            {
                for (int i = 0; i < callbackList.Count; i++)
                {
                    // Every listener receives the same arg1; if T is a reference type, a callback
                    // that changes it affects the listeners after it.
                    callbackList[i](arg1);
                }
            }
        }
    }

    public static class GlobalEvent<T, U>
    {
        public static void Register(GlobalEventType type, GlobalCallback<T, U> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback<T, U>>)GlobalEventInternal.Callbacks[type];

            if (callbackList == null)
            {
                callbackList = new List<GlobalCallback<T, U>>();
                GlobalEventInternal.Callbacks.Add(type, callbackList);
            }

            // Only this two-argument form skips a delegate already in the list, so registering it
            // twice still yields one call per Send.
            if (!callbackList.Contains(callback))
            {
                callbackList.Add(callback);
            }
        }

        public static void Unregister(GlobalEventType type, GlobalCallback<T, U> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback<T, U>>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Contains(callback))
            {
                callbackList.Remove(callback);
            }
        }

        public static void Send(GlobalEventType type, T arg1, U arg2)
        {
            if (!GlobalEventInternal.Callbacks.ContainsKey(type))
                return;

            var callbackList = (List<GlobalCallback<T, U>>)GlobalEventInternal.Callbacks[type];

            if (callbackList != null && callbackList.Count > 0)
            {
                for (int i = 0; i < callbackList.Count; i++)
                {
                    callbackList[i](arg1, arg2);
                }
            }
        }
    }

    public static class GlobalEvent<T, U, V>
    {
        public static void Register(GlobalEventType type, GlobalCallback<T, U, V> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback<T, U, V>>)GlobalEventInternal.Callbacks[type];
            if (callbackList == null)
            {
                callbackList = new List<GlobalCallback<T, U, V>>();
                GlobalEventInternal.Callbacks.Add(type, callbackList);
            }

            // Duplicates are kept here, unlike in the two-argument form.
            callbackList.Add(callback);
        }

        public static void Unregister(GlobalEventType type, GlobalCallback<T, U, V> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            var callbackList = (List<GlobalCallback<T, U, V>>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Contains(callback))
            {
                callbackList.Remove(callback);
            }
        }

        public static void Send(GlobalEventType type, T arg1, U arg2, V arg3)
        {
            if (!GlobalEventInternal.Callbacks.ContainsKey(type))
                return;

            var callbackList = (List<GlobalCallback<T, U, V>>)GlobalEventInternal.Callbacks[type];
            if (callbackList != null && callbackList.Count > 0)
            {
                for (int i = 0; i < callbackList.Count; i++)
                {
                    callbackList[i](arg1, arg2, arg3);
                }
            }
        }
    }
}
