/*
 * Screen-space UI that tracks world objects. UIFollowObject turns a world point, plus a world
 * offset and a screen offset, into a screen position on each late update. UIFollowText pairs it
 * with a text, and UICountdown and UISpeechBubble build on that. The countdown ticks once per
 * second and despawns itself at zero. The speech bubble locks character input, types each talk
 * line in turn while moving to that line's target, and then unlocks input and despawns after the
 * last line.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using ObmeRix.ProCamera;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace ObmeRix.UI
{
    public class UICountdown : UIFollowText, IPoolable
    {
        private Coroutine _countdownCoroutine;

        public void OnSpawn()
        {

        }

        public void OnDespawn()
        {
            // Stopping the countdown on despawn keeps a pooled countdown from ticking after it
            // goes back to the pool.
            this.StopCountdown();
        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, 0f);
        }

        public void StartCountdown(int countdown)
        {
            // A start request while a countdown is already running is ignored.
            if (this._countdownCoroutine == null)
            {
                this._countdownCoroutine = StartXCoroutine(this.ProcessCountdown(countdown));
            }
        }

        public void StopCountdown()
        {
            StopXCoroutine(ref this._countdownCoroutine);
        }

        private IEnumerator ProcessCountdown(int countdown)
        {
            int elapsedSeconds = 0;
            this.SetText(countdown.ToString());

            // Example: countdown 3 shows 3, 2, 1 and 0 one second apart, then clears the text and
            // despawns. Countdown 0 shows 0, then clears and despawns in the same frame.
            while (countdown > elapsedSeconds)
            {
                yield return new WaitForSeconds(1f);
                elapsedSeconds++;
                this.SetText((countdown - elapsedSeconds).ToString());
            }

            this.SetText(null);
            // Clearing the field lets StartCountdown run again when the object is reused from the
            // pool.
            this._countdownCoroutine = null;
            this.Despawn();
        }
    }

    public class UIExclamation : XBehaviour, IPoolable
    {
        public void OnSpawn()
        {

        }

        public void OnDespawn()
        {

        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, Time.deltaTime);
        }
    }

    public class UIFollowObject : XBehaviour
    {
        public bool UseFollow;
        public Camera m_camera;
        public CanvasScaler m_canvasScaler;
        public Transform m_followingPoint;
        public Vector3 m_offset;
        public Vector3 m_targetPosition;
        public Vector3 WorldOffset;
        public Vector3 ScreenOffset;

        protected CanvasScaler canvasScaler
        {
            get
            {
                if (m_canvasScaler == null)
                {
                    // The scaler is looked up among the parents on first use and then cached.
                    // Follow returns early while no scaler is found.
                    m_canvasScaler = this.FindFirstParentCompnent<CanvasScaler>();
                }
                return m_canvasScaler;
            }
        }

        #region MonoBehaviourMethod
        protected override void OnStart()
        {
            if (this.m_camera == null)
            {
                m_camera = XMainCamera.Instance.MyCamera;
            }
        }

        protected override void OnEnabled()
        {
            if (this.m_camera == null)
            {
                m_camera = XMainCamera.Instance.MyCamera;
            }
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();
            // Clearing the target on disable means a re-enabled object stays still until Setup
            // gives it a new point.
            m_followingPoint = null;
            m_offset = Vector3.zero;
        }

        private void LateUpdate()
        {
            if (UseFollow)
            {
                this.Follow();
            }
        }
        #endregion

        public void Follow()
        {
            if (this.m_camera == null)
                return;

            if (this.canvasScaler == null)
                return;

            if (this.m_followingPoint == null)
                return;

            Vector3 toPosition = this.m_followingPoint.position + this.WorldOffset;
            // The world offset moves the point before projection, and the screen offset then
            // shifts it in pixels. Setting z to 0 keeps the camera depth that WorldToScreenPoint
            // returns out of the UI position.
            Vector3 screenPosition = this.m_camera.WorldToScreenPoint(toPosition) + this.ScreenOffset;
            screenPosition.z = 0f;

            this.position = screenPosition;
        }

        public void Setup(Transform point)
        {
            if (transform == null)
                return;

            // An object with no parent is attached to the IngameVFX canvas. If that canvas is
            // missing, setup stops and following stays off.
            if (transform.parent == null)
            {
                var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
                if (canvas == null)
                {
                    return;
                }

                transform.SetParent(canvas.transform, false);
            }

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            this.UseFollow = true;
            this.m_followingPoint = point;

            // Follow runs once right away so the object is already in place on the first frame.
            this.Follow();
        }

        public void Reset()
        {
            this.UseFollow = false;
            this.m_followingPoint = null;
        }
    }

    public class UIFollowText : XBehaviour
    {
        public UIFollowObject Follow;
        public UCBaseText Text;

        public void SetFollowTarget(Transform target)
        {
            // Follow must be assigned, because it is not null-checked here.
            this.Follow.Setup(target);
        }

        public void SetText(string text)
        {
            if (this.Text != null)
            {
                this.Text.SetText(text);
            }
        }
    }

    public class UISpeechBubble : UIFollowText
    {
        public UITypingText TypingText;
        public Animator TypingAnimator;
        public Transform[] Targets;

        public UnityEngine.Events.UnityAction OnCloseCallback;

        #region SerializeFields
        [SerializeField]
        private int currentIndex;

        [SerializeField]
        ObmeRix.Data.TalkStringData[] m_talkDatas;
        #endregion

        public bool IsOpened;

        public bool Setup(NpcNames talkCharacter, TutorialNames tutorial, bool isComplete, int affinity)
        {
            var stage = GameApp.data.stage.CurrentStageName;
            // Talk lines are looked up by character, current stage, tutorial, completion and
            // affinity. A null or empty result logs an error and returns false, and any earlier
            // lines stay in place.
            var datas = Data.JsonDataManager.FindTalkStringDataClone(talkCharacter, stage, tutorial, isComplete, affinity);
            if (datas == null)
            {
                Log.Error("Failed to Load TalkDatas in SpeechBubble. CharacterName:{0}, Stage:{1}, Tutorial:{2}, IsComplete:{3}", talkCharacter.ToLogString(), stage.ToLogString(), tutorial.ToLogString(), isComplete.ToBoolString());
                return false;
            }

            if (datas.Length <= 0)
            {
                Log.Error("Failed to Load TalkDatas in SpeechBubble. CharacterName:{0}, Stage:{1}, Tutorial:{2}, IsComplete:{3}", talkCharacter.ToLogString(), stage.ToLogString(), tutorial.ToLogString(), isComplete.ToBoolString());
                return false;
            }

            this.m_talkDatas = datas;
            currentIndex = 0;
            return true;
        }

        public void SetFollowTargets(Transform[] targets)
        {
            this.Targets = targets;
            // targets must hold at least one element. The first target is used until a talk line
            // picks another one.
            SetFollowTarget(targets[0]);
        }

        public void Open()
        {
            // Character input stays locked while the bubble is open and is unlocked again in
            // Close.
            GameOption.LockCharacterInput();

            currentIndex = 0;
            this.IsOpened = true;

            if (this.TypingAnimator != null)
            {
                this.TypingAnimator.Play("Open");
            }

            // NextTalk shows the first line. The typing completion of each line calls NextTalk
            // again, so the lines advance until the index passes the end and Close runs.
            this.NextTalk();
        }

        public void Close()
        {
            this.IsOpened = false;

            if (this.TypingAnimator != null)
            {
                this.TypingAnimator.Play("Close");
            }

            if (this.TypingText != null)
            {
                this.TypingText.Close();
            }

            if (OnCloseCallback != null)
            {
                OnCloseCallback();
            }
            GameOption.UnlockCharacterInput();

            // Despawn waits one frame, and it queues one more unlock for the frame after that.
            this.CoroutineNextFrame(Despawn);
        }

        private void Despawn()
        {
            this.CoroutineNextFrame(GameOption.UnlockCharacterInput);

            ResourcesManager.Despawn(gameObject, Time.deltaTime);
        }

        private void NextTalk()
        {
            // Example: with three lines, indices 0, 1 and 2 are typed in turn, and the fourth call
            // closes the bubble.
            if (this.m_talkDatas.Length > this.currentIndex)
            {
                string text = this.m_talkDatas[this.currentIndex].GetString();
                if (this.TypingText != null)
                {
                    this.TypingText.SetFullText(text);
                    this.TypingText.ResetText();
                    this.TypingText.RefreshFont();
                    this.TypingText.StartTyping();
                    this.TypingText.RegisterCompletedEvent(this.NextTalk);
                }

                SetSpeechBubbleFollowTarget();
                // The index moves forward only after the target is chosen, because
                // SetSpeechBubbleFollowTarget reads the current line.
                this.currentIndex++;
            }
            else
            {
                this.Close();
            }
        }

        private void SetSpeechBubbleFollowTarget()
        {
            int index = this.m_talkDatas[this.currentIndex].BubblePointIndex;
            // A bubble point index outside Targets keeps the current target.
            if (this.Targets.Length > index)
            {
                this.SetFollowTarget(this.Targets[index]);
            }
        }
    }
}
