/*
 * NPC is the base component for interactive characters, split over partial classes. This part
 * holds the shared inspector fields, the dialog path, derived identity values, and the spawn and
 * tutorial helpers. StartOpenDialog locks character input and can wait DialogOpenDelayTime.
 * OpenDialog then fetches the dialog by DialogName, lets subclasses fill dialogParams and the
 * dialog, opens it and wires both close handlers; the plain close handler unlocks input. Both the
 * PLAYER_CHARACTER_SPAWNED event and Spawn show the exclamation when allowed, and once the
 * tutorial is complete they also refresh the interaction text and the price prompt. Tutorial
 * completion is stored in GameApp.data.tutorial.
 */
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.Data;
using ObmeRix.UI;

namespace ObmeRix
{
    public partial class NPC : XBehaviour
    {
        /// <summary>
        /// Zero opens the dialog within the same call; a positive value defers it through
        /// CoroutineNextTimer while input stays locked.
        /// </summary>
        public float DialogOpenDelayTime;
        /// <summary>
        /// Filled by SetDialogParams overrides and passed to dialog.Setup after the dialog is
        /// opened.
        /// </summary>
        protected System.Object[] dialogParams;
        /// <summary>
        /// Holds the dialog last fetched from DialogManager, or null when that lookup failed.
        /// </summary>
        protected XDialog dialog;

        public NpcNames Name;
        public string NameString;

        /// <summary>
        /// None counts as completed in the parameterless CheckCompleteTutorial, so an NPC without a
        /// tutorial behaves as if it were past one.
        /// </summary>
        public TutorialNames TutorialName;
        public string TutorialNameString;

        public NPCRenderer Renderer;
        public NPCAnimator Animator;
        public NPCSensor Sensor;
        public NPCAppearanceConditions AppearanceCondition;
        /// <summary>
        /// Applied once in OnStart through AutoLock.
        /// </summary>
        public bool IsLockedOnStart;
        public bool IsUnlimitedOperation;        // 무한정 상호작용 가능한지
        public float WaitTimeOnOperated;         // 상호 작용 후 대기 시간

        public Transform FloatyPoint;
        public Transform ExclamationPoint;
        public Transform PlayerPoint;

        public bool UseForceFacing;
        public bool PlayerFacingRight;

        public CurrencyNames Currency;
        public int Price;
        public PriceTag PriceTag;

        public bool UseExclamation;
        public bool UseAffinityCondition;
        /// <summary>
        /// Minimum affinity: CheckAffinityCondition fails while this exceeds Affinity, so a value
        /// of 3 needs affinity 3 or more.
        /// </summary>
        public int AffinityCondition;

        /// <summary>
        /// Backing value for TutorialConditionForOperate; TrySpawnInteraction skips that gate when
        /// it is None.
        /// </summary>
        protected TutorialNames m_tutorialConditionForOperate;

        public bool UseTalk;                    // NPC와 대화가 가능한지
        public bool UseSpeechBubble;            // 말풍선이 나오는지
        public Transform[] SpeechBubblePoints;
        public float DelayTimeForOpenTalk;      // 말을 걸었을 때 딜레이 시간
        public float DelayTimeForOpenTutorialTalk;
        public bool IsStartTalk;                // 대화 중인지
        public BattleCameraFollow CameraFollow;
        public BattleCameraZoom CameraZoom;
        public bool BlockCinematic;

        public XEvent OnOperatedCallback;       // 상호작용 이벤트
        public XEvent PrevOpenTalkCallback;
        public XEvent OnOpenTalkCallback;       // 대화 창이 열린 후 이벤트
        public XEvent OnClosedTalkCallback;

        /// <summary>
        /// Ensures the spawn animation plays only on the first Spawn call.
        /// </summary>
        protected bool isSpawned;
        protected bool isLocked;
        /// <summary>
        /// Blocks TryOperate while true; Operate sets it unless IsUnlimitedOperation is on, and
        /// OnCloseTalkbox clears it.
        /// </summary>
        protected bool isOperated;
        /// <summary>
        /// True while the timer after an operation is running; TryOperate fails meanwhile.
        /// </summary>
        protected bool isWaiting;
        protected Coroutine _waitingCoroutine;
        /// <summary>
        /// Non-null while an exclamation is shown, which stops SpawnExclamation from spawning a
        /// second one.
        /// </summary>
        protected UIExclamation exclamation;

        protected int operationCount;

        /// <summary>
        /// None makes StartOpenDialog return before it locks input.
        /// </summary>
        public virtual DialogNames DialogName
        {
            get { return DialogNames.None; }
        }

        protected virtual void SetDialogParams()
        {
        }

        protected void StartOpenDialog()
        {
            if (DialogName == DialogNames.None)
            {
                return;
            }

            // Input is locked before any delay, so the player cannot move while waiting;
            // OnClosedDialog or the failure path in OpenDialog unlocks it.
            GameOption.LockCharacterInput();

            if (DialogOpenDelayTime.IsZero())
            {
                OpenDialog();
                return;
            }

            CoroutineNextTimer(DialogOpenDelayTime, OpenDialog);
        }

        private void OpenDialog()
        {
            dialog = DialogManager.Instance.Get(DialogName);
            if (dialog != null)
            {
                // Parameters and the pre-open hook run before Open, so subclass data is in place
                // when the dialog opens; Setup then receives dialogParams.
                SetDialogParams();
                OnPrevOpenDialog();

                dialog.Open();
                dialog.Setup(dialogParams);

                // Both the plain and the bool-valued close handlers are registered, so overrides
                // of either method are reached when the dialog closes.
                dialog.SetClosedCallback(OnClosedDialog);
                dialog.SetClosedCallback(OnClosedDialogWithValue);

                OnOpenDialog();
                return;
            }

            // Failure path: input is unlocked here, because no close callback will ever do it.
            GameOption.UnlockCharacterInput();
            Log.Error("다이얼로그를 열 수 없습니다. DialogName: {0}", DialogName);
        }

        protected virtual void OnPrevOpenDialog()
        {
        }

        protected virtual void OnOpenDialog()
        {
        }

        /// <summary>
        /// Overrides need to call this base method, or character input stays locked after the
        /// dialog closes.
        /// </summary>
        protected virtual void OnClosedDialog()
        {
            GameOption.UnlockCharacterInput();
        }

        protected virtual void OnClosedDialogWithValue(bool value)
        {
        }
    }

    public partial class NPC : XBehaviour
    {
        public virtual TutorialNames TutorialConditionForOperate
        {
            get { return m_tutorialConditionForOperate; }
        }

        public int TID
        {
            // TID is the integer form of NpcName, so a subclass overriding NpcName also changes
            // the affinity key used with TID.
            get { return BitConvert.Enum32ToInt(NpcName); }
        }

        public virtual NpcNames NpcName
        {
            get { return Name; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
        }

        public bool IsOperated
        {
            get { return isOperated; }
        }

        /// <summary>
        /// Zero when game data is missing or when no affinity entry exists for this NPC.
        /// </summary>
        public int Affinity
        {
            get
            {
                if (GameApp.data != null)
                {
                    if (GameApp.data.affinity.ContainsKey(NpcName))
                    {
                        return GameApp.data.affinity.FindAffinity(NpcName);
                    }
                }
                return 0;
            }
        }
    }

    public partial class NPC : XBehaviour
    {
        protected override void OnInit()
        {
            base.OnInit();

            if (gameObject != null)
            {
                GameLayer.SetLayer(gameObject, 10);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            AutoLock();

            // Every OnStart begins un-operated, whatever state was left before.
            isOperated = false;
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        /// <summary>
        /// Repeats the exclamation and price steps of Spawn whenever the player character spawns.
        /// </summary>
        protected virtual void OnPlayerCharacterSpawned()
        {
            if (TrySpawnExclamation())
            {
                SpawnExclamation();
            }

            if (CheckCompleteTutorial())
            {
                RefreshInteractionText();
                SpawnPriceInteraction();
            }
        }

        public virtual bool TrySpawn()
        {
            return true;
        }

        /// <summary>
        /// Activates the object on every call, but the spawn animation runs only the first time.
        /// </summary>
        public virtual void Spawn()
        {
            SetActive(true);

            if (isSpawned == false)
            {
                PlaySpawnAnimation();
                isSpawned = true;
            }

            if (TrySpawnExclamation())
            {
                SpawnExclamation();
            }

            if (CheckCompleteTutorial())
            {
                RefreshInteractionText();
                SpawnPriceInteraction();
            }
        }

        public virtual void Despawn()
        {
            SetActive(false);
        }

        private void AutoLock()
        {
            if (IsLockedOnStart)
            {
                Lock();
            }
            else
            {
                Unlock();
            }
        }

        public void CompleteTutorial()
        {
            GameApp.data.tutorial.Add(TutorialName);
        }

        protected void CompleteTutorial(TutorialNames tutorialName)
        {
            GameApp.data.tutorial.Add(tutorialName);
        }
    }

    public partial class NPC : XBehaviour
    {
        public void PlaySpawnAnimation()
        {
            if (Animator != null)
            {
                Animator.Spawn();
            }
        }

        public virtual void OnEnterPlayerSensor()
        {
            if (Animator != null)
            {
                Animator.OnEnterSensor();
            }
        }

        public virtual void OnExitPlayerSensor()
        {
            if (Animator != null)
            {
                Animator.OnExitSensor();
            }
        }

        public virtual void OnAnimatorSpawnStateExit()
        {
        }

        public virtual bool CheckComplete()
        {
            return false;
        }

        public virtual bool CheckCompleteTutorial()
        {
            // Example: with TutorialName None this returns true without consulting tutorial data.
            return (TutorialName == TutorialNames.None) || GameApp.data.tutorial.CheckCompleted(TutorialName);
        }

        public bool CheckCompleteTutorial(TutorialNames customTutorialName)
        {
            // Unlike the parameterless version, this has no shortcut for None and asks the
            // tutorial data directly.
            return GameApp.data.tutorial.CheckCompleted(customTutorialName);
        }

        protected bool CheckAffinityCondition()
        {
            if (AffinityCondition > Affinity)
                return false;

            return true;
        }

        protected bool CheckAppearenceCondition()
        {
            // With no appearance conditions assigned, the NPC may appear.
            if (AppearanceCondition != null)
            {
                return AppearanceCondition.CheckAppearanceConditions();
            }
            return true;
        }
    }
}
