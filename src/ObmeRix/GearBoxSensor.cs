/*
 * A MapObjectSensor that adds one public Transform field for other code to read.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearBoxSensor : MapObjectSensor
    {
        public Transform GearInformationOffset;
    }
}
