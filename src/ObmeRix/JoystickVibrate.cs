/*
 * Drives rumble on the first XInput gamepad from a table of vibration entries keyed by
 * VibrateTypes. A request is ignored when vibration is off in settings or the input device is not
 * an XBox pad. While IsVibrate is set, a request is also ignored unless its entry outranks the
 * current one by priority. A matching entry sets both motors to its strength and starts a timer
 * coroutine that zeroes them after its duration; disabling, releasing or pausing also zeroes them.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class JoystickVibrate : XBehaviour
    {
        public static JoystickVibrate Instance;

        public XVibrate[] Vibrations;

        public bool IsVibrate;
        private Coroutine _vibrateCoroutine;
        /// <summary>
        /// Index of the last entry played; it starts at 0, so the first priority check compares
        /// against the first entry.
        /// </summary>
        private int m_currentIndex = 0;

        protected override void OnInit()
        {
            base.OnInit();
            Instance = this;
        }
        protected override void OnDisabled()
        {
            base.OnDisabled();
            SetVibration(0f);
        }
        protected override void OnRelease()
        {
            base.OnRelease();
            SetVibration(0f);
        }
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                ResetVibration();
            }
        }

        public void SetVibration(VibrateTypes vibrateType)
        {
            if (!GameApp.data.setting.Vibration)
            {
                return;
            }

            if (GameApp.data.input.InputDevice != InputDevices.XBoxPad)
            {
                return;
            }

            if (IsVibrate)
            {
                if (!CheckPriority(vibrateType))
                {
                    return;
                }
            }

            // Uses the first entry whose type matches; a type with no entry changes nothing.
            for (int i = 0; i < Vibrations.Length; i++)
            {
                if (Vibrations[i].Type == vibrateType)
                {
                    SetVibration(Vibrations[i].Vibration);
                    _vibrateCoroutine = StartXCoroutine(ProcessDurationVibrate(Vibrations[i].Duration));
                    m_currentIndex = i;
                    break;
                }
            }
        }

        void SetVibration(float vibration)
        {
            XInputDotNetPure.XInputGamePad.SetVibration(XInputDotNetPure.PlayerGamePadIndex.One, vibration, vibration);
        }

        public void ResetVibration()
        {
            SetVibration(0f);
            StopXCoroutine(ref _vibrateCoroutine);
        }

        private IEnumerator ProcessDurationVibrate(float duration)
        {
            yield return new WaitForSeconds(duration);
            ResetVibration();
        }

        bool CheckPriority(VibrateTypes vibrateType)
        {
            // Finds the last entry of the requested type, then accepts it only if it differs from
            // the current entry and has strictly higher priority, so equal priority keeps the
            // current vibration. For example, with a current priority of 2, a new priority of 3
            // passes and a new priority of 2 fails.
            int newIndex = -1;
            for (int i = 0; i < Vibrations.Length; i++)
            {
                if (Vibrations[i].Type == vibrateType)
                {
                    newIndex = i;
                }
            }

            if (newIndex < 0)
            {
                return false;
            }

            if (m_currentIndex == newIndex)
            {
                return false;
            }

            if (m_currentIndex >= 0)
            {
                if (Vibrations[m_currentIndex].Priority >= Vibrations[newIndex].Priority)
                {
                    return false;
                }

                // The outranked entry is marked as no longer vibrating.
                Vibrations[m_currentIndex].IsVibrate = false;
            }

            return true;
        }
    }
}
