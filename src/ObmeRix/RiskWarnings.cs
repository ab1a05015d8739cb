/*
 * Shows a risk-warning UI at WarningsOffset while the player is inside the sensor, and removes it
 * on exit or when the Owner is operated. OnStart hooks SpawnRiskWarnings to the sensor's enter
 * event and DespawnRiskWarnings to both the sensor's exit event and the Owner's operate event. The
 * warnings field holds the single spawned instance, so repeated enters do not stack warnings.
 */
using ObmeRix;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class RiskWarnings : XBehaviour
    {
        public MapObject Owner;
        public MapObjectSensor Sensor;

        public Transform WarningsOffset;

        private UIRiskWarnings warnings;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<MapObject>();
            Sensor = gameObject.GetComponent<MapObjectSensor>();

            // Looks up a Transform named "Risk Warnings Offset" as the spawn anchor.
            WarningsOffset = this.FindComponent<Transform>("Risk Warnings Offset");
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (Owner != null)
            {
                Owner.AddOnOperateEvent(DespawnRiskWarnings);
            }

            if (Sensor != null)
            {
                Sensor.AddOnEnterSensorEvent(SpawnRiskWarnings);
                Sensor.AddOnExitSensorEvent(DespawnRiskWarnings);
            }
        }

        private void SpawnRiskWarnings()
        {
            // Locked or already operated objects show no warning.
            if (Owner.IsLocked || Owner.IsOperated)
            {
                return;
            }

            if (warnings == null)
            {
                warnings = ResourcesManager.SpawnRiskWarnings(WarningsOffset);
            }
        }

        private void DespawnRiskWarnings()
        {
            if (warnings != null)
            {
                warnings.Despawn();
                // Cleared so a later enter can spawn a new warning.
                warnings = null;
            }
        }
    }
}
