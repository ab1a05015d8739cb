/*
 * Declares a detector that registers and unregisters sensors and returns its Operate and Talk
 * results as bool.
 */
using UnityEngine;

namespace ObmeRix
{
    public interface IDetector
    {
        void Register(XSensor sensor);

        void Unregister(XSensor sensor);

        bool Operate();

        bool Talk();
    }
}
