/*
 * Adds nothing to MapObject; every behaviour comes from the base class.
 */
using ObmeRix.Setting;
using UnityEngine;

namespace ObmeRix
{
    public class BattleTrigger : MapObject
    {
    }
}
