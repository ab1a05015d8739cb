/*
 * Holds the one Hashtable shared by every GlobalEvent class, keyed by GlobalEventType with a typed
 * callback list as each value, plus two exception types for events that are not registered.
 */
using System;
using System.Collections;

namespace ObmeRix
{
    internal static class GlobalEventInternal
    {
		/// <summary>
		/// Public, static and writable, so any code in the assembly can replace or clear the
		/// registry. Values are untyped, so each caller casts them back to the list type for its
		/// own signature.
		/// </summary>
		public static Hashtable Callbacks = new Hashtable();

        public class UnregisterException : Exception
        {
            public UnregisterException(string msg) : base(msg)
            {
            }
        }

        public class SendException : Exception
        {
            public SendException(string msg) : base(msg)
            {
            }
        }

        /// <summary>
        /// Builds and returns the exception without throwing it, so the caller must throw it. The
        /// message inserts the event name from ToString and states that the type is not registered
        /// in GlobalEvent.
        /// </summary>
        public static UnregisterException ShowUnregisterException(GlobalEventType type)
        {
            string msg = string.Format("GlobalEvent에 {0}가 등록되어 있지 않습니다.", type.ToString());
            return new UnregisterException(msg);
        }

        public static SendException ShowSendException(GlobalEventType type)
        {
            string msg = string.Format("GlobalEvent에 {0}가 등록되어 있지 않습니다.", type.ToString());
            return new SendException(msg);
        }
    }
}
