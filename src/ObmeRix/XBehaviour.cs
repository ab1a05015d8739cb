using System;
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    //
    // 게임의 모든 컴포넌트가 상속하는 기본 클래스입니다.
    // 유니티 메시지를 프레임워크 훅으로 바꿔 줍니다.
    //
    //  Awake     : AutoGetComponents → AutoAddComponents → AutoSetting → AutoNaming (에디터의 Auto 작업) → OnInit
    //  OnEnable  : RegisterGlobalEvent → OnEnabled
    //  Start     : isStarted = true → OnStart
    //  OnDisable : UnregisterGlobalEvent → OnDisabled
    //  OnDestroy : OnRelease
    //
    public class XBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Start()가 호출되어 OnStart()에 들어갔는지 여부.
        /// </summary>
        public bool isStarted { get; private set; }

        private bool _isPunchingPosition;
        private Vector3 _punchPositionOrigin;

        #region Unity Messages

        private void Awake()
        {
            // Stays false from Awake until Unity calls Start on the first enabled frame.
            isStarted = false;

            // 에디터에서 프리팹을 저장할 때 실행하던 Auto 작업을 대신합니다.
            // 저장된 프리팹에는 모든 참조가 이미 채워져 있으므로, 켜져 있는 자식들의 참조를 먼저 채운 다음
            // (부모의 AutoSetting이 자식을 끄더라도 자식이 제 참조를 잃지 않도록) 설정합니다.
            // 설정(AutoSetting → AutoNaming)도 저장된 프리팹처럼 어떤 OnInit보다 먼저 끝냅니다: 부모의 OnInit이 끈 자식은
            // 나중에 켜질 때에야 Awake를 받으므로, 그때 설정하면 그사이 게임이 채운 값을 에디터 작업이 덮어씁니다.
            XBehaviour[] behaviours = GetComponentsInChildren<XBehaviour>();
            // GetComponentsInChildren also returns this component and only active objects. Each
            // child's own Awake later repeats these calls, and the once-only flags turn the
            // repeats into no-ops.
            for (int i = 0; i < behaviours.Length; i++)
            {
                behaviours[i].AutoComponents();
            }

            // This object is set up before its children. This object is also in the array, so the
            // loop's call on it returns immediately.
            AutoSettings();
            for (int i = 0; i < behaviours.Length; i++)
            {
                behaviours[i].AutoSettings();
            }

            OnInit();
        }

        private bool _isAutoComponents;
        private bool _isAutoComponentsFailed;
        private bool _isAutoSettings;

        // 설정(AutoSetting → AutoNaming)은 참조 채우기가 성공한 경우에 한 번만 합니다.
        private void AutoSettings()
        {
            // The flag is set before the work, so settings that threw are never retried.
            if (_isAutoSettings)
            {
                return;
            }

            _isAutoSettings = true;
            // This returns the cached result, so settings are skipped for good once filling
            // references has failed.
            if (AutoComponents())
            {
                try
                {
                    AutoSetting();
                    AutoNaming();
                }
                catch (Exception e)
                {
                    // 에디터 작업을 할 수 없는 객체(실행 중에야 데이터가 주어지는 범용 프리팹)는 유니티에서도 그 작업을 거치지 않았으므로 경고만 남깁니다.
                    Debug.LogWarning(string.Format("{0}: {1}", GetHierarchyPath(), e.Message));
                }
            }
        }

        // 참조 채우기(AutoGetComponents → AutoAddComponents)는 한 번만 합니다. 성공했는지 돌려줍니다.
        private bool AutoComponents()
        {
            if (!_isAutoComponents)
            {
                _isAutoComponents = true;
                try
                {
                    AutoGetComponents();
                    AutoAddComponents();
                }
                catch (Exception e)
                {
                    _isAutoComponentsFailed = true;
                    // 에디터 작업을 할 수 없는 객체(실행 중에야 데이터가 주어지는 범용 프리팹)는 유니티에서도 그 작업을 거치지 않았으므로 경고만 남깁니다.
                    Debug.LogWarning(string.Format("{0}: {1}", GetHierarchyPath(), e.Message));
                }
            }
            // After one failure this stays false for the object's lifetime, because the attempt is
            // never repeated.
            return !_isAutoComponentsFailed;
        }

        private void OnEnable()
        {
            // Global events are registered before OnEnabled and unregistered before OnDisabled.
            // Handlers are therefore live only while the object is enabled.
            RegisterGlobalEvent();
            OnEnabled();
        }

        private void Start()
        {
            isStarted = true;
            OnStart();
        }

        private void OnDisable()
        {
            UnregisterGlobalEvent();
            OnDisabled();
        }

        private void OnDestroy()
        {
            OnRelease();
        }

        #endregion Unity Messages

        #region Hooks

        protected virtual void OnInit()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRelease()
        {
        }

        protected virtual void OnEnabled()
        {
        }

        protected virtual void OnDisabled()
        {
        }

        protected virtual void RegisterGlobalEvent()
        {
        }

        protected virtual void UnregisterGlobalEvent()
        {
        }

        public virtual void LoadData()
        {
        }

        #endregion Hooks

        #region Auto (SerializeField Methods)

        public virtual void AutoGetComponents()
        {
        }

        public virtual void AutoAddComponents()
        {
        }

        public virtual void AutoSetting()
        {
        }

        public virtual void AutoNaming()
        {
        }

        #endregion Auto (SerializeField Methods)

        #region GameObject & Transform

        public void SetActive(bool isActive)
        {
            // The call is skipped when the object is already in the requested state.
            if (gameObject.activeSelf != isActive)
            {
                gameObject.SetActive(isActive);
            }
        }

        public bool ActiveSelf
        {
            get { return gameObject.activeSelf; }
        }

        public bool ActiveInHierarchy
        {
            get { return gameObject.activeInHierarchy; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 localPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return transform.lossyScale; }
        }

        public RectTransform rectTransform
        {
            // Null when the transform is not a RectTransform.
            get { return transform as RectTransform; }
        }

        #endregion GameObject & Transform

        #region Find

        public T FindComponent<T>(string path) where T : Component
        {
            return ComponentEx.FindComponent<T>(this, path);
        }

        public T[] FindComponentsInChildren<T>(string path) where T : Component
        {
            return ComponentEx.FindComponentsInChildren<T>(this, path);
        }

        public T FindFirstParentCompnent<T>() where T : Component
        {
            return ComponentEx.FindFirstParentCompnent<T>(this);
        }

        public string GetHierarchyPath()
        {
            return ComponentEx.GetHierarchyPath(this);
        }

        #endregion Find

        #region Coroutine

        /// <summary>
        /// 게임오브젝트가 비활성화되어 있으면 코루틴을 시작하지 않고 null을 반환합니다.
        /// </summary>
        public Coroutine StartXCoroutine(IEnumerator routine)
        {
            // Unity cannot run coroutines on an inactive object. Callers must handle a null
            // return, and the callback then never runs.
            if (routine == null || !gameObject.activeInHierarchy)
            {
                return null;
            }

            return StartCoroutine(routine);
        }

        /// <summary>
        /// 코루틴을 멈추고 참조를 비웁니다.
        /// </summary>
        public void StopXCoroutine(ref Coroutine coroutine)
        {
            if (coroutine != null)
            {
                // Clearing the caller's field lets a later StopXCoroutine on the same field do
                // nothing.
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// frameCount 프레임 뒤에 callback을 호출합니다.
        /// </summary>
        public Coroutine CoroutineNextFrame(Action callback, int frameCount = 1)
        {
            return StartXCoroutine(ProcessNextFrame(callback, frameCount));
        }

        /// <summary>
        /// time 초(게임 시간) 뒤에 callback을 호출합니다.
        /// </summary>
        public Coroutine CoroutineNextTimer(float time, Action callback)
        {
            return StartXCoroutine(ProcessNextTimer(time, callback));
        }

        /// <summary>
        /// time 초(실제 시간, Time.timeScale 무시) 뒤에 callback을 호출합니다.
        /// </summary>
        public Coroutine CoroutineNextRealTimer(float time, Action callback)
        {
            return StartXCoroutine(ProcessNextRealTimer(time, callback));
        }

        private IEnumerator ProcessNextFrame(Action callback, int frameCount)
        {
            // With frameCount 0 or less, the callback runs inside StartCoroutine, before
            // CoroutineNextFrame returns.
            for (int i = 0; i < frameCount; i++)
            {
                yield return null;
            }

            if (callback != null)
            {
                callback();
            }
        }

        private IEnumerator ProcessNextTimer(float time, Action callback)
        {
            // WaitForSeconds uses scaled time, so the callback never fires while Time.timeScale is
            // 0.
            yield return new WaitForSeconds(time);

            if (callback != null)
            {
                callback();
            }
        }

        private IEnumerator ProcessNextRealTimer(float time, Action callback)
        {
            yield return new WaitForSecondsRealtime(time);

            if (callback != null)
            {
                callback();
            }
        }

        #endregion Coroutine

        #region Tween

        // UI 연출용 펀치. 끝나면 크기를 원래(1)로 되돌립니다.

        public virtual void PunchScale1Rewind()
        {
            transform.PunchScale1Rewind(Vector3.one);
        }

        public virtual void PunchScale2Rewind()
        {
            transform.PunchScale2Rewind(Vector3.one);
        }

        public virtual void PunchScaleShort1Rewind()
        {
            transform.PunchScaleShort1Rewind(Vector3.one);
        }

        /// <summary>
        /// 위치 펀치. 끝나면 펀치를 시작하기 전 위치로 되돌립니다. (펀치 중에 다시 불러도 처음 위치)
        /// </summary>
        public void PunchPosition1Rewind()
        {
            // The origin is captured only on the first call, so a repeated punch returns to the
            // position from before any punch. The flag is cleared only by the completion callback.
            if (!_isPunchingPosition)
            {
                _punchPositionOrigin = transform.localPosition;
                _isPunchingPosition = true;
            }

            // RectTransforms use their own overload.
            RectTransform rect = rectTransform;
            if (rect != null)
            {
                rect.PunchPosition1Rewind(_punchPositionOrigin, OnPunchPositionCompleted);
            }
            else
            {
                transform.PunchPosition1Rewind(_punchPositionOrigin, OnPunchPositionCompleted);
            }
        }

        private void OnPunchPositionCompleted()
        {
            _isPunchingPosition = false;
        }

        public void PunchScale2RewindWithCustomTarget(Transform target)
        {
            target.PunchScale2Rewind(Vector3.one);
        }

        public void PunchRewindWithType(Transform target, TweenEx.Types type)
        {
            target.PunchRewindWithType(type);
        }

        #endregion Tween
    }
}
