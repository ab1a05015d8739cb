/*
 * Keeps a global list of sensors without duplicates, reachable through Instance, which the last
 * initialised manager sets. FindSensor scans in insertion order and returns the first sensor whose
 * collider matches, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class SensorManager : XBehaviour
    {
        public static SensorManager Instance;

        public List<XSensor> Sensors = new List<XSensor>();

        public int SensorCount
        {
            get
            {
                return Sensors.Count;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            Instance = this;
        }

        public void Add(XSensor sensor)
        {
            // The Contains guard means a sensor added twice is stored only once.
            if (!Sensors.Contains(sensor))
            {
                Sensors.Add(sensor);
            }
        }

        public void Remove(XSensor sensor)
        {
            if (Sensors.Contains(sensor))
            {
                Sensors.Remove(sensor);
            }
        }

        public void ClearSensors()
        {
            Sensors.Clear();
        }

        public XSensor FindSensor(Collider2D collider)
        {
            for (int i = 0; i < Sensors.Count; i++)
            {
                if (Sensors[i].CompareCollider(collider))
                {
                    return Sensors[i];
                }
            }

            return null;
        }
    }
}
