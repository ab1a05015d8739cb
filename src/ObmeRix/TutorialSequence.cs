/*
 * Drives one tutorial step from the tutorial data store. On start it can fire the start callback
 * and record the tutorial as complete, each scheduled through CoroutineNextTimer when its delay is
 * positive. It then raises the completed callback if the data already lists the tutorial as done,
 * or raises the prepare callback and arms a listener for the global TUTORIAL_COMPLETED event. When
 * that event arrives carrying this TutorialName, the end callback fires.
 */
using UnityEngine;
using UnityEngine.Events;


namespace ObmeRix
{
    /// <summary>
    /// 시작하자마자 튜토리얼 시퀀스 자동 진행 기능
    /// - 이 튜토리얼이 진행이 되는지 조건을 체크해서
    ///   조건이 맞으면 m_isRegistered 를 true 로 세팅해서
    ///   OnPrepareTutorialCallback 를 호출하고    
    ///   OnStartTutorialCallback 를 호출하고    
    ///   튜토리얼 조건을 체크한 후 해당 조건이 만족이 되면
    ///   OnEndTutorialCallback 를 호출 하고
    ///   OnCompletedTutorialCallback 를 호출 한다.
    /// </summary>
    public class TutorialSequence : XTutorialBehaviour, ISequence
    {
        /// <summary>
        /// When true, OnStart invokes the start callback, either directly or through
        /// CoroutineNextTimer if DelayTimeStartTutorialOnStart is above zero; a zero or negative
        /// delay runs it at once.
        /// </summary>
        public bool AutoStartTutorialOnStart = false;
        /// <summary>
        /// When true, OnStart calls CompleteTutorial, whose own DelayTimeCompleteTutorial check
        /// applies after DelayTimeCompletedTutorialOnStart has been handled.
        /// </summary>
        public bool AutoCompleteTutorialOnStart = false;

        public float DelayTimeStartTutorialOnStart = 0.0f;
        public float DelayTimeCompletedTutorialOnStart = 0.0f;
        public float DelayTimeCompleteTutorial = 0.0f;

        public SequenceEvent OnPrepareTutorialCallback;
        public SequenceEvent OnStartTutorialCallback;
        public SequenceEvent OnEndTutorialCallback;
        public SequenceEvent OnCompletedTutorialCallback;

        /// <summary>
        /// Set only in OnStart, when the tutorial is not yet complete; it gates both subscribing
        /// and unsubscribing to TUTORIAL_COMPLETED, so the two stay paired.
        /// </summary>
        private bool m_isRegistered;

        public override void AutoNaming()
        {
            string name = string.Format("TutorialSequence ({0})", TutorialName);
        }

        #region GameObject LifeCycle

        protected override void OnStart()
        {
            if (AutoStartTutorialOnStart)
            {
                if (DelayTimeStartTutorialOnStart > 0.0f)
                {
                    CoroutineNextTimer(DelayTimeStartTutorialOnStart, AutoCallStartSequence);
                }
                else
                {
                    AutoCallStartSequence();
                }
            }

            if (AutoCompleteTutorialOnStart)
            {
                if (DelayTimeCompletedTutorialOnStart > 0.0f)
                {
                    CoroutineNextTimer(DelayTimeCompletedTutorialOnStart, CompleteTutorial);
                }
                else
                {
                    CompleteTutorial();
                }
            }

            // Exactly one of the prepare or completed callbacks runs here, chosen by the tutorial
            // data at this moment; the start callback above is independent and can run in either
            // case.
            if (CheckCompleteTutorial() == false)
            {
                CallPrepareSequenceCallback();
                // Set before base.OnStart, so any RegisterGlobalEvent call made from there or
                // later will subscribe to the completion event.
                m_isRegistered = true;
            }
            else
            {
                CallCompleteSequenceCallback();
            }

            base.OnStart();
        }

        #endregion GameObject LifeCycle

        /// <summary>
        /// Re-checks the data before firing, so calling it while the tutorial is not yet recorded
        /// does nothing.
        /// </summary>
        protected void AutoCallCompleteSequence()
        {
            if (CheckCompleteTutorial())
            {
                CallCompleteSequenceCallback();
            }
        }

        protected void AutoCallStartSequence()
        {
            CallStartSequenceCallback();
        }

        #region Event

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (m_isRegistered)
            {
                GlobalEvent<TutorialNames>.Register(GlobalEventType.TUTORIAL_COMPLETED, OnTutorialCompleted);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (m_isRegistered)
            {
                GlobalEvent<TutorialNames>.Unregister(GlobalEventType.TUTORIAL_COMPLETED, OnTutorialCompleted);
            }
        }

        #endregion Event

        private bool CheckCompleteTutorial()
        {
            return GameApp.data.tutorial.CheckCompleted(TutorialName);
        }

        /// <summary>
        /// Receives every TUTORIAL_COMPLETED broadcast; the names of other tutorials are ignored,
        /// and only a match with this step's name raises the end callback.
        /// </summary>
        private void OnTutorialCompleted(TutorialNames tutorialName)
        {
            if (tutorialName == TutorialName)
            {
                CallEndSequenceCallback();
            }
        }

        /// <summary>
        /// Records this tutorial in the data store; TutorialNames.None is ignored, and a positive
        /// DelayTimeCompleteTutorial defers the Add through CoroutineNextTimer.
        /// </summary>
        public void CompleteTutorial()
        {
            if (TutorialName != TutorialNames.None)
            {
                if (DelayTimeCompleteTutorial > 0.0f)
                {
                    CoroutineNextTimer(DelayTimeCompleteTutorial, () => GameApp.data.tutorial.Add(TutorialName));
                }
                else
                {
                    GameApp.data.tutorial.Add(TutorialName);
                }
            }
        }

        #region Function

        /// <summary>
        /// Each Call*Callback method is public so other code can trigger that stage directly, and
        /// each does nothing when its event field is null.
        /// </summary>
        public void CallPrepareSequenceCallback()
        {
            if (OnPrepareTutorialCallback != null)
            {
                OnPrepareTutorialCallback.Invoke();
            }
        }

        public void CallStartSequenceCallback()
        {
            if (OnStartTutorialCallback != null)
            {
                OnStartTutorialCallback.Invoke();
            }
        }

        public void CallEndSequenceCallback()
        {
            if (OnEndTutorialCallback != null)
            {
                OnEndTutorialCallback.Invoke();
            }
        }

        public void CallCompleteSequenceCallback()
        {
            if (OnCompletedTutorialCallback != null)
            {
                OnCompletedTutorialCallback.Invoke();
            }
        }

        #endregion Function
    }

    /// <summary>
    /// Non-generic serializable subclass of UnityEvent, used for the four callback fields so
    /// listeners can be wired in the Inspector.
    /// </summary>
    [System.Serializable]
    public class SequenceEvent : UnityEvent
    {

    }
}
