/*
 * Opens a talk box through the UITalkBoxManager singleton. Setup configures the manager with the
 * NPC, an affinity of 0, the completed flag and the tutorial, passing None once that tutorial is
 * done. Open then shows the box at once or after a delay and can start an appear cinematic. On
 * close it invokes the callback, can mark the tutorial complete and plays the disappear cinematic.
 * OpenTalkBoxWithTutorial skips the box for a completed tutorial but still runs the close path.
 */
using ObmeRix.ProCamera;
using ObmeRix.UI;
using UnityEngine.Events;

namespace ObmeRix
{
    public class TalkController : XTutorialBehaviour
    {
        public NpcNames TalkCharacter;
        public string TalkCharacterString;

        /// <summary>
        /// A value of zero opens the box in the same call; any other value waits that long first.
        /// </summary>
        public float DelayTimeUntilOpening = 0.0f;

        public bool IsComplete = false;
        public bool IsCinematic = false;
        /// <summary>
        /// When true, closing the box records TutorialName as completed.
        /// </summary>
        public bool UseCompleteTutorialOnClosed = false;
        public SequenceEvent ClosedTalckCallback;

        public override void AutoNaming()
        {
            if (TutorialName != TutorialNames.None)
            {
                string objectName = string.Format("Talk Controller ({0})", TutorialName.ToString());
            }
            else if (TalkCharacter != NpcNames.None)
            {
                string objectName = string.Format("Talk Controller ({0})", TalkCharacter.ToString());
            }
        }

        public override void AutoSetting()
        {
            if (TalkCharacter != NpcNames.None)
            {
                TalkCharacterString = TalkCharacter.ToString();
            }
        }

        public void OpenTalkBoxWithTutorial()
        {
            if (GameApp.data.tutorial.CheckCompleted(TutorialName))
            {
                // Running the close handler fires the callback and cinematic as if the talk had
                // happened.
                OnCloseTalkbox();
                return;
            }

            if (Setup())
            {
                Open();
            }
        }

        public void OpenTalkBox()
        {
            if (Setup())
            {
                Open();
            }
        }

        public bool Setup()
        {
            if (UITalkBoxManager.Instance != null)
            {
                UITalkBoxManager.Instance.SetNPC(TalkCharacter);
                UITalkBoxManager.Instance.SetAffinity(0);
                UITalkBoxManager.Instance.SetCompleted(IsComplete);

                // Once the tutorial is done, None is passed instead of its name.
                if (GameApp.data.tutorial.CheckCompleted(TutorialName))
                {
                    UITalkBoxManager.Instance.SetTutorial(TutorialNames.None);
                }
                else
                {
                    UITalkBoxManager.Instance.SetTutorial(TutorialName);
                }

                // If the manager is missing this returns false, and the Open methods then skip
                // opening.
                return UITalkBoxManager.Instance.Setup();
            }

            return false;
        }

        public void Open()
        {
            if (DelayTimeUntilOpening.IsZero())
            {
                OpenImmediately();
            }
            else
            {
                CoroutineNextTimer(DelayTimeUntilOpening, OpenImmediately);
            }
        }

        private void OpenImmediately()
        {
            // OnCloseTalkbox is handed to the manager as its close callback.
            UITalkBoxManager.Instance.Open(OnCloseTalkbox);

            if (IsCinematic)
            {
                var cinematic = CinematicInfo.AppearCinematic();
                StartCinematic(cinematic);
            }
        }

        private void OnCloseTalkbox()
        {
            // The callback fires before the tutorial is recorded, so listeners still see it as
            // incomplete.
            CallClosedTalkCallback();

            if (UseCompleteTutorialOnClosed)
            {
                GameApp.data.tutorial.Add(TutorialName);
            }

            if (IsCinematic)
            {
                var cinematic = CinematicInfo.DisappearCinematic();
                StartCinematic(cinematic);
            }
        }

        private void CallClosedTalkCallback()
        {
            if (ClosedTalckCallback != null)
            {
                ClosedTalckCallback.Invoke();
            }
        }

        public void RegisterClosedTalkCallback(UnityAction action)
        {
            ClosedTalckCallback.AddListener(action);
        }

        private void StartCinematic(CinematicInfo cinematic)
        {
            // The current cinematics are stopped before the new one plays.
            XMainCamera.Instance.StopCinematics();
            XMainCamera.Instance.PlayCinematic(cinematic);
        }
    }
}
