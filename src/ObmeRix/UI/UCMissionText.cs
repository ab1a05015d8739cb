/*
 * One battle mission line. SetText looks up the string keyed "BattleMissions_" plus the mission
 * name and formats in up to four integers. Spawn resets the text to white and hides the check
 * mark. Success and Fail punch the text, tint it yellow or red for COMPLETE_TEXT_COLOR_DURATION
 * and then gray it; Success also shows the check mark and fires the animator's "Success" trigger.
 */
using UnityEngine;
using System.Collections;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCMissionText : XBehaviour
    {
        private const float COMPLETE_TEXT_COLOR_DURATION = 0.6f;

        public UCBaseText Text;
        public UCBaseImage CheckImage;
        public Animator CheckAnimator;

        public void SetText(BattleMissions mission)
        {
            string missionText = JsonDataManager.FindStringClone($"BattleMissions_{mission.ToString()}");
            if (Text != null)
            {
                Text.SetText(missionText);
            }
        }

        /// <summary>
        /// The source string needs a {0} placeholder for the argument to appear.
        /// </summary>
        public void SetText(BattleMissions mission, int argument)
        {
            string src = JsonDataManager.FindStringClone($"BattleMissions_{mission.ToString()}");
            string missionText = string.Format(src, argument);
            if (Text != null)
            {
                Text.SetText(missionText);
            }
        }

        /// <summary>
        /// The argument count comes from the string data, not from arguments.Length. For example,
        /// Arguments 2 with {3, 5} formats "{0}/{1}" into "3/5". The array must hold at least that
        /// many values, and any count outside 1 to 4 leaves the text null.
        /// </summary>
        public void SetText(BattleMissions mission, int[] arguments)
        {
            StringData data = JsonDataManager.FindStringDataClone($"BattleMissions_{mission.ToString()}");
            string missionText = null;

            switch (data.Arguments)
            {
                case 1: missionText = string.Format(data.GetString(), arguments[0]); break;
                case 2: missionText = string.Format(data.GetString(), arguments[0], arguments[1]); break;
                case 3: missionText = string.Format(data.GetString(), arguments[0], arguments[1], arguments[2]); break;
                case 4: missionText = string.Format(data.GetString(), arguments[0], arguments[1], arguments[2], arguments[3]); break;
                default: break;
            }

            if (Text != null)
            {
                Text.SetText(missionText);
            }
        }

        /// <summary>
        /// Clears the visuals left by an earlier Success or Fail.
        /// </summary>
        public void Spawn()
        {
            if (Text != null)
            {
                Text.SetColor(Color.white);
                Text.Refresh();
            }

            if (CheckImage != null)
            {
                CheckImage.SetActive(false);
            }
        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject);
        }

        public void Despawn(float delayTime)
        {
            ResourcesManager.Despawn(gameObject, delayTime);
        }

        public void Success()
        {
            if (Text != null)
            {
                Text.PunchScale1Rewind();
                StartXCoroutine(ProcessTextColor(COMPLETE_TEXT_COLOR_DURATION, Color.yellow, Color.gray));
            }

            if (CheckImage != null)
            {
                CheckImage.SetActive(true);
            }

            if (CheckAnimator != null)
            {
                CheckAnimator.UpdateAnimatorTriggerIfExists("Success");
            }
        }

        public void Fail()
        {
            if (Text != null)
            {
                Text.PunchScale1Rewind();
                StartXCoroutine(ProcessTextColor(COMPLETE_TEXT_COLOR_DURATION, Color.red, Color.gray));
            }
        }

        /// <summary>
        /// Only started when Text is non-null. For example, Success sets yellow at once and gray
        /// 0.6 seconds later.
        /// </summary>
        private IEnumerator ProcessTextColor(float duration, Color startColor, Color endColor)
        {
            Text.SetColor(startColor);
            yield return new WaitForSeconds(duration);
            Text.SetColor(endColor);
        }
    }
}
