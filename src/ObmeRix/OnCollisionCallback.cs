/*
 * Provides a serializable UnityEvent type whose listeners take no arguments.
 */
using System;
using UnityEngine.Events;

namespace ObmeRix
{
    [Serializable]
    public class OnCollisionCallback : UnityEvent { }
}
