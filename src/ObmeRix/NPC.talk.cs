/*
 * NPC talk flow. TryTalk checks the lock, UseTalk and active state, then prepares
 * UITalkBoxManager; Talk shows a speech bubble or the talk box and starts the camera process. On
 * the talk box path, OpenTalkBox locks input and removes prompts, an optional delay follows, and
 * OpenTalkBoxImmediately sets IsStartTalk and opens the box with OnCloseTalkbox as its close
 * callback. On close, the tutorial is marked complete, input is unlocked, prompts respawn, the
 * camera process reverses, and IsStartTalk and isOperated are cleared. Setup has to come before
 * Talk; TalkExtern does both.
 */
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.UI;
using ObmeRix.ProCamera;

namespace ObmeRix
{
    public partial class NPC : XBehaviour
    {
        public void TalkExtern()
        {
            // The setup result is ignored here, so Talk runs even when the talk box manager could
            // not be set up.
            SetupTalkBox(CheckComplete());
            Talk();
        }

        public virtual bool TryTalk()
        {
            if (isLocked)
            {
                return false;
            }

            if (!UseTalk)
            {
                return false;
            }

            if (!ActiveInHierarchy)
            {
                return false;
            }

            // The setup result is the answer, so a failed setup blocks the talk.
            return SetupTalkBox(CheckComplete());
        }

        public virtual void Talk()
        {
            // IsStartTalk stops a second open while a bubble or box is showing.
            if (IsStartTalk)
            {
                return;
            }

            if (UseSpeechBubble)
            {
                SpawnSpeechBubble();
            }
            else
            {
                OpenTalkBox();
            }

            // Camera processing starts at once, even when the bubble or box opens after a delay.
            ActivateProcess();
        }

        /// <summary>
        /// Completed-state variant; subclasses such as HankInArmory return false to skip it.
        /// </summary>
        public virtual bool TryTalkInCompleted()
        {
            return SetupTalkBox(isCompleted: true);
        }

        public virtual void TalkInCompleted()
        {
            if (IsStartTalk)
            {
                return;
            }

            if (UseSpeechBubble)
            {
                SpawnSpeechBubble();
            }
            else
            {
                OpenTalkBox();
            }

            ActivateProcess();
        }

        protected virtual void SpawnSpeechBubble()
        {
            if (DelayTimeForOpenTalk > 0f)
            {
                CoroutineNextTimer(DelayTimeForOpenTalk, SpawnSpeechBubbleImmediately);
            }
            else
            {
                SpawnSpeechBubbleImmediately();
            }
        }

        protected void SpawnSpeechBubbleImmediately()
        {
            IsStartTalk = true;

            GameOption.LockCharacterInput();

            UISpeechBubble spawned;
            StageNames currentStageName = GameApp.data.stage.CurrentStageName;

            // The tutorial is passed only while it is incomplete; after that None is sent.
            if (CheckCompleteTutorial() == false)
            {
                spawned = ResourcesManager.SpawnSpeechBubble(
                            NpcName, TutorialName, CheckComplete(), Affinity, SpeechBubblePoints);
            }
            else
            {
                spawned = ResourcesManager.SpawnSpeechBubble(
                            NpcName, TutorialNames.None, CheckComplete(), Affinity, SpeechBubblePoints);
            }

            // Closing the bubble ends in the same OnCloseTalkbox as the talk box.
            spawned.OnCloseCallback = OnCloseTalkbox;
        }

        protected virtual void OpenTalkBox()
        {
            GameOption.LockCharacterInput();
            float delayTime = DelayTimeForOpenTalk;
            // Example: a 0.5 talk delay and a 1 tutorial delay give 1.5 before the tutorial is
            // complete and 0.5 after.
            if (CheckCompleteTutorial() == false)
            {
                delayTime += DelayTimeForOpenTutorialTalk;
            }
            if (delayTime > 0f)
            {
                // PrevOpenTalkCallback fires only on the delayed path.
                CallPrevOpenTalkEvent();
                CoroutineNextTimer(delayTime, OpenTalkBoxImmediately);
            }
            else
            {
                OpenTalkBoxImmediately();
            }

            // Prompts are removed at once, even when the box opens later.
            DespawnInteraction();
            DespawnTalkInteraction();
        }

        protected virtual bool SetupTalkBox(bool isCompleted)
        {
            // The tutorial is sent only while it is incomplete, which matches the speech bubble
            // path.
            TutorialNames tutorialName =
                   (CheckCompleteTutorial() == false) ? TutorialName : TutorialNames.None;

            UITalkBoxManager.Instance.SetNPC(NpcName);
            UITalkBoxManager.Instance.SetAffinity(Affinity);
            UITalkBoxManager.Instance.SetCompleted(isCompleted);
            UITalkBoxManager.Instance.SetTutorial(tutorialName);
            return UITalkBoxManager.Instance.Setup();
        }

        protected void CallPrevOpenTalkEvent()
        {
            if (PrevOpenTalkCallback != null)
            {
                PrevOpenTalkCallback.Invoke();
            }
        }

        protected virtual void OpenTalkBoxImmediately()
        {
            IsStartTalk = true;
            UITalkBoxManager.Instance.Open(OnCloseTalkbox);
            CallOnOpendTalkEvent();
        }

        protected virtual void OnCloseTalkbox()
        {
            // Ignores closes when no talk is running, such as duplicate callbacks.
            if (IsStartTalk == false)
            {
                return;
            }

            // The first close completes the tutorial, and the interaction checks below depend on
            // that.
            if (CheckCompleteTutorial() == false)
            {
                CompleteTutorial();
            }

            GameOption.UnlockCharacterInput();
            RefreshInteractionText();

            if (TrySpawnInteraction())
            {
                SpawnInteraction();
            }

            if (TrySpawnTalkInteraction())
            {
                SpawnTalkInteraction();
            }

            SpawnPriceInteraction();

            DeactiveProcess();

            CallOnClosedTalkEvent();

            // Clearing isOperated lets TryOperate pass again after a talk, even for a limited NPC.
            isOperated = false;
            IsStartTalk = false;
        }

        protected void CallOnOpendTalkEvent()
        {
            if (OnOpenTalkCallback != null)
            {
                OnOpenTalkCallback.Invoke();
            }
        }

        protected void CallOnClosedTalkEvent()
        {
            if (OnClosedTalkCallback != null)
            {
                OnClosedTalkCallback.Invoke();
            }
        }
    }
}
