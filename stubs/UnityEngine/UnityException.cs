// Stands in for Unity's UnityEngine.UnityException: the exception the engine throws on misuse.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        /// <summary>
        /// Unity's UnityException also takes an inner exception; this stub does not.
        /// </summary>
        public UnityException(string message) : base(message) { }
    }
}
