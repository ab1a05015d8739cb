/*
 * Entity that turns on the camera manager's black-and-white effect with the configured Duration
 * and Delay when it is activated or executed. Deactivation and release do nothing.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class BattleCameraBlackWhite : XBehaviour, IEntity
    {
        public float Duration;
        public float Delay;

        public void OnLoadData()
        {
        }

        public void Activate()
        {
            Apply();
        }

        public void Deactivate()
        {
        }

        public void Apply()
        {
            XCameraManager.Instance.ActivateBlackNWhiteCamera(Duration, Delay, null, null);
        }

        public void Execute()
        {
            Apply();
        }

        public void Release()
        {
        }
    }
}
