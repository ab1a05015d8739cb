/*
 * Base behaviour for interactive map objects: it finds or builds its collider, body, renderer,
 * animator and sensor, then runs a lifecycle of spawn, lock, operate and despawn through the
 * animator, the sensor and sound and visual effects. The operate flow starts with TryOperate,
 * which rejects locked or already operated objects and charges the price. Operate then sets
 * _isOperated and fires OnOperateCallback; Operated acts only while that flag is set, and Rollback
 * clears it. An optional second action is handed to a MapObjectSecondOperation child. Dialogs open
 * with character input locked, and input is unlocked when the dialog closes or cannot be found.
 */
using UnityEngine;
namespace ObmeRix
{
    public class MapObject : Entity
    {
        /// <summary>
        /// Seconds StartOpenDialog waits before opening the dialog; a value of zero opens it at
        /// once.
        /// </summary>
        public float DialogOpenDelayTime;
        /// <summary>
        /// Filled by SetDialogParams overrides and passed to the dialog's Setup; stays null if no
        /// override assigns it.
        /// </summary>
        protected object[] dialogParams = null;
        /// <summary>
        /// Dialog fetched by the last OpenDialog call, or null when DialogName matched no dialog.
        /// </summary>
        protected UI.XDialog dialog;
        //------------------------------------------------------------------------
        public MapObjectNames Name;
        [SerializeField]
        protected BoxCollider2D _boxCollider2D;
        [SerializeField]
        protected Rigidbody2D _rigidbody2D;
        [SerializeField]
        protected MapObjectRenderer _renderer;
        [SerializeField]
        protected MapObjectAnimator _animator;
        [SerializeField]
        protected MapObjectSensor _sensor;
        /// <summary>
        /// Optional second action; when it is null, every second-operation method here returns
        /// false or does nothing.
        /// </summary>
        public MapObjectSecondOperation SecondOperation;
        [SerializeField]
        protected UI.UIProgressBar _progressBar;
        [SerializeField]
        protected Vector2 _progressBarOffset;
        [SerializeField]
        protected MapObject _anotherMapObject;
        public Transform PlayerPoint;
        public Transform CameraPoint;
        /// <summary>
        /// DefaultLocked and DefaultUnlocked are read once in OnStart, and DefaultLocked wins when
        /// both are set.
        /// </summary>
        public bool DefaultLocked = false;
        public bool DefaultUnlocked = false;
        public bool UseForceFacing = false;
        public bool PlayerFacingRight = false;
        /// <summary>
        /// When true, Operate leaves the sensor interactions in place instead of despawning them,
        /// so the prompt stays visible after operating.
        /// </summary>
        public bool UseInfiniteOperation = false;
        /// <summary>
        /// The price is charged only when Currency is not None; see TryOperate.
        /// </summary>
        public CurrencyNames Currency;
        public int Price;
        public GameObject OperateVFX;
        public GameObject OperatedVFX;
        public string SpawnSFX;
        public string LoopSpawnSFX;
        public string OperateSFX;
        public string LoopOperateSFX;
        /// <summary>
        /// Handle of the looping operate sound, kept so DespawnOperateSFX can stop it; null while
        /// nothing is looping.
        /// </summary>
        private Audio.AudioObject m_operateSFX;
        public string UnlockSFX;
        public XEvent OnOperateCallback;
        public XEvent OnOperatedCallback;
        /// <summary>
        /// Guards Spawn, so a second call neither restarts the spawn animation nor starts a second
        /// spawn loop sound.
        /// </summary>
        protected bool _isSpawned = false;
        protected bool _isLocked = false;
        protected bool _isOperated = false;
        /// <summary>
        /// An effect is stored here only when it has UseRegister set; effects without it are not
        /// tracked and are never force-despawned by this class.
        /// </summary>
        protected XVisualEffect _operateVFX = null;
        protected XVisualEffect _operatedVFX = null;
        /// <summary>
        /// Handle of the looping spawn sound; DespawnSpawnSFX stops it and clears it.
        /// </summary>
        protected Audio.AudioObject _spawnSFX = null;
        //------------------------------------------------------------------------
        public override void AutoSetting()
        {
        }
        /// <summary>
        /// Re-reads every reference from this object and its children and overwrites inspector
        /// values; PlayerPoint becomes null when no child named "Player Point" exists.
        /// </summary>
        public override void AutoGetComponents()
        {
            // The collider and body are taken from this object only, while the other lookups use
            // GetComponentInChildren, which also searches this object itself.
            _boxCollider2D = GetComponent<BoxCollider2D>();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _renderer = GetComponentInChildren<MapObjectRenderer>();
            _animator = GetComponentInChildren<MapObjectAnimator>();
            _sensor = GetComponentInChildren<MapObjectSensor>();
            SecondOperation = GetComponentInChildren<MapObjectSecondOperation>();

            PlayerPoint = transform.Find("Player Point");
        }
        /// <summary>
        /// Each helper adds a component only when its field is still null; the helpers test the
        /// fields, not the GameObject, so an existing component that was never fetched gets a
        /// second copy.
        /// </summary>
        public override void AutoAddComponents()
        {
            AddPhysicsComponent();
            AddRendererComponent();
            AddSensorComponent();
        }
        private void AddPhysicsComponent()
        {
            if (_boxCollider2D == null)
            {
                _boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
                // A newly added collider is a trigger and a new body is static; components that
                // already exist keep their settings.
                _boxCollider2D.isTrigger = true;
            }

            if (_rigidbody2D == null)
            {
                _rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
                _rigidbody2D.bodyType = RigidbodyType2D.Static;
            }
        }
        private void AddRendererComponent()
        {
            // Reuses a child named "Renderer" or creates one under this transform; the animator
            // and the renderer are both added to that child.
            Transform renderer = transform.Find("Renderer");
            GameObject rendererGameObject = null;
            if (renderer == null)
            {
                string name = "Renderer";
                rendererGameObject = GameObjectEx.CreateGameObject(name, transform);
                renderer = rendererGameObject.transform;
            }
            else
            {
                rendererGameObject = renderer.gameObject;
            }

            if (_animator == null)
            {
                _animator = rendererGameObject.AddComponent<MapObjectAnimator>();
            }
            if (_renderer == null)
            {
                _renderer = rendererGameObject.AddComponent<MapObjectRenderer>();
            }
        }
        private void AddSensorComponent()
        {
            // Same pattern as AddRendererComponent, applied to a child named "Sensor".
            Transform sensor = transform.Find("Sensor");
            GameObject sensorGameObject = null;
            if (sensor == null)
            {
                string name = "Sensor";
                sensorGameObject = GameObjectEx.CreateGameObject(name, transform);
                sensor = sensorGameObject.transform;
            }
            else
            {
                sensorGameObject = sensor.gameObject;
            }
            if (_sensor == null)
            {
                _sensor = sensorGameObject.AddComponent<MapObjectSensor>();
            }
        }
        //------------------------------------------------------------------------
        protected override void OnInit()
        {
            base.OnInit();
            // Fills only references that are still null after inspector wiring; the Rigidbody2D is
            // not re-fetched here.
            if (_boxCollider2D == null)
            {
                _boxCollider2D = GetComponent<BoxCollider2D>();
            }
            if (_renderer == null)
            {
                _renderer = GetComponentInChildren<MapObjectRenderer>();
            }
            if (_animator == null)
            {
                _animator = GetComponentInChildren<MapObjectAnimator>();
            }
            if (_sensor == null)
            {
                _sensor = GetComponentInChildren<MapObjectSensor>();
            }

            // CameraPoint falls back to this object's own transform.
            if (CameraPoint == null)
            {
                CameraPoint = transform;
            }
            // Each init starts the object un-operated, whatever state it held before.
            _isOperated = false;
        }
        protected override void OnStart()
        {
            base.OnStart();
            // When neither flag is set, nothing is called: _isLocked stays false and no unlock
            // sound plays.
            if (DefaultLocked)
            {
                Lock();
            }
            else if (DefaultUnlocked)
            {
                Unlock();
            }
        }
        //------------------------------------------------------------------------
        public virtual void OnAnimatorSpawnStateEnter() { }
        public virtual void OnAnimatorSpawnStateExit() { }
        public virtual void OnAnimatorDespawnStateEnter() { }
        public virtual void OnAnimatorDespawnStateExit() { }
        public virtual void OnAnimatorOperateStateEnter() { }
        public virtual void OnAnimationOperateEvent() { }
        public virtual void OnAnimationRewardEvent() { }
        public virtual void OnAnimatorUnlockStateExit() { }
        public virtual void OnAnimatorOperateStateExit()
        {
            // 한개의 맵 오브젝트 종료 처리가 2개가 한꺼번에 필요할 경우.
            if (_anotherMapObject != null)
            {
                _anotherMapObject.OnAnimatorOperateStateExit();
            }
        }
        /// <summary>
        /// Sensor callbacks only forward to the animator here; subclasses such as MysteryDice add
        /// their own behaviour on top.
        /// </summary>
        public virtual void OnEnterPlayerSensor()
        {
            if (_animator != null)
            {
                _animator.OnEnterSensor();
            }
        }
        public virtual void OnExitPlayerSensor()
        {
            if (_animator != null)
            {
                _animator.OnExitSensor();
            }
        }
        /// <summary>
        /// Pairs with OnFollowPlayerPoint: input stays locked from this call until that one runs.
        /// </summary>
        public void FollowPlayerPoint()
        {
            GameOption.LockCharacterInput();
        }
        public virtual void OnFollowPlayerPoint()
        {
            GameOption.UnlockCharacterInput();
        }
        //------------------------------------------------------------------------
        public virtual void Spawn()
        {
            if (_isSpawned)
            {
                return;
            }
            // Reactivates the object, which Despawn leaves inactive.
            if (!ActiveInHierarchy)
            {
                SetActive(true);
            }

            if (_animator != null)
            {
                _animator.Spawn();
            }

            // The spawn loop handle is kept until OnDespawn stops it.
            SpawnSpawnSFX();

            _isSpawned = true;
            LogInfo("맵오브젝트를 생성한다.");
        }
        public virtual void Destroy()
        {
            if (_animator != null)
            {
                // When the animator reports that it started a destroy animation, Despawn is
                // skipped here, so the object stays active and _isSpawned stays true.
                if (_animator.Destroy())
                {
                    LogInfo("맵오브젝트 파괴 애니메이션을 재생한다.");
                    return;
                }
            }
            Despawn();
        }
        public virtual void Despawn()
        {
            LogInfo("맵오브젝트를 삭제한다. ");
            // Sounds and effects are stopped, and any OnDespawn override runs, before the flag is
            // cleared and the object is deactivated.
            OnDespawn();
            _isSpawned = false;

            SetActive(false);
        }
        /// <summary>
        /// Each helper does nothing when its handle is null and clears the handle after stopping
        /// it, so calling this again is harmless.
        /// </summary>
        public virtual void OnDespawn()
        {
            DespawnOperateVFX();
            DespawnSpawnSFX();
            DespawnOperateSFX();
            DespawnOperatedVFX();
        }
        public virtual void Lock()
        {
            // TryOperate checks this flag; the animator call only updates the visuals.
            _isLocked = true;

            if (_animator != null)
            {
                _animator.Lock();
            }

            LogInfo("맵오브젝트를 잠근다. ");
        }
        public virtual void Unlock()
        {
            _isLocked = false;

            if (_animator != null)
            {
                _animator.Unlock();
            }

            // The unlock sound plays on every Unlock, including the one OnStart makes when
            // DefaultUnlocked is set.
            SpawnUnlockSFX();
            LogInfo("맵오브젝트를 잠금 해제한다. ");
        }
        /// <summary>
        /// Virtual so subclasses can compute the price; TryOperate and SpawnSensorPriceInteraction
        /// both read it, so the shown price and the charged price match.
        /// </summary>
        protected virtual int GetPrice()
        {
            return Price;
        }
        /// <summary>
        /// Success and Failure only fire animator triggers with those names; they change no state
        /// here.
        /// </summary>
        public void Success()
        {
            if (_animator != null)
            {
                _animator.UpdateAnimatorTrigger("Success");
            }
        }
        public void Failure()
        {
            if (_animator != null)
            {
                _animator.UpdateAnimatorTrigger("Failure");
            }
        }
        /// <summary>
        /// Listeners added here run from Operate (OnOperateCallback) and from Operated
        /// (OnOperatedCallback).
        /// </summary>
        public void AddOnOperateEvent(UnityEngine.Events.UnityAction callback)
        {
            OnOperateCallback.AddListener(callback);
        }
        public void AddOnOperatedEvent(UnityEngine.Events.UnityAction callback)
        {
            OnOperatedCallback.AddListener(callback);
        }
        private void CallOnOperateEvent()
        {
            if (OnOperateCallback != null)
            {
                OnOperateCallback.Invoke();
            }
        }
        private void CallOnOperatedEvent()
        {
            if (OnOperatedCallback != null)
            {
                OnOperatedCallback.Invoke();
            }
        }
        //------------------------------------------------------------------------
        public void ActiveSensor()
        {
            if (_sensor != null)
            {
                _sensor.ResetSensed();
                _sensor.SetActive(true);
            }
        }
        public void DeactiveSensor()
        {
            if (_sensor != null)
            {
                _sensor.SetActive(false);
            }
        }
        public void ResetSense()
        {
            if (_sensor != null)
            {
                _sensor.ResetSensed();
            }
        }
        public void SpawnSensorPriceInteraction()
        {
            if (_sensor != null)
            {
                // The sensor decides whether a price label may appear; only then is the price
                // computed and shown with Currency.
                if (_sensor.TrySpawnPriceInteraction())
                {
                    int price = GetPrice();
                    _sensor.SpawnPriceInteraction(Currency, price);
                }
            }
        }
        public void DespawnSensorInteractions()
        {
            if (_sensor != null)
            {
                _sensor.DespawnInteractions();
            }
        }
        public void SetSecondInteractionValue(int value)
        {
            if (_sensor != null)
            {
                _sensor.SetSecondInteractionValue(value);
            }
        }
        public void DespawnSecondInteraction()
        {
            if (_sensor != null)
            {
                _sensor.DespawnSecondInteraction();
            }
        }
        public void PressRiskInteraction()
        {
            if (_sensor != null)
            {
                _sensor.PressRiskInteraction();
            }
        }
        //------------------------------------------------------------------------
        protected void SpawnSpawnSFX()
        {
            {
                AudioClip audioClip = ResourcesManager.LoadClip(SpawnSFX);
                _ = Audio.AudioManager.PlaySFXOneShot(audioClip, position);
            }
            {
                AudioClip audioClip = ResourcesManager.LoadClip(LoopSpawnSFX);
                _spawnSFX = Audio.AudioManager.PlaySFXLoop(audioClip, position);
            }
        }
        protected void DespawnSpawnSFX()
        {
            if (_spawnSFX != null)
            {
                _ = Audio.AudioManager.StopSFX(_spawnSFX);
                _spawnSFX = null;
            }
        }
        /// <summary>
        /// Same two-part pattern as SpawnSpawnSFX, with the loop handle stored in m_operateSFX.
        /// </summary>
        protected void SpawnOperateSFX()
        {
            {
                AudioClip audioClip = ResourcesManager.LoadClip(OperateSFX);
                _ = Audio.AudioManager.PlaySFXOneShot(audioClip, position);
            }
            {
                AudioClip audioClip = ResourcesManager.LoadClip(LoopOperateSFX);
                m_operateSFX = Audio.AudioManager.PlaySFXLoop(audioClip, position);
            }
        }
        protected void DespawnOperateSFX()
        {
            if (m_operateSFX != null)
            {
                _ = Audio.AudioManager.StopSFX(m_operateSFX);
                m_operateSFX = null;
            }
        }
        /// <summary>
        /// Unlock has only a one-shot sound, so there is nothing to stop later.
        /// </summary>
        protected void SpawnUnlockSFX()
        {
            _ = Audio.AudioManager.PlaySFXOneShot(ResourcesManager.LoadClip(UnlockSFX), position);
        }
        protected void SpawnOperateVFX()
        {
            if (OperateVFX != null)
            {
                XVisualEffect vfx = ResourcesManager.SpawnVFX(OperateVFX, transform, false);
                if (vfx != null)
                {
                    if (vfx.UseRegister)
                    {
                        _operateVFX = vfx;
                    }
                }
            }
        }
        protected void DespawnOperateVFX()
        {
            if (_operateVFX != null)
            {
                _operateVFX.ForceDespawn();
                _operateVFX = null;
            }
        }
        protected void SpawnOperatedVFX()
        {
            if (OperatedVFX != null)
            {
                XVisualEffect vfx = ResourcesManager.SpawnVFX(OperatedVFX, transform, false);
                if (vfx != null)
                {
                    if (vfx.UseRegister)
                    {
                        _operatedVFX = vfx;
                    }
                }
            }
        }
        protected void DespawnOperatedVFX()
        {
            if (_operatedVFX != null)
            {
                _operatedVFX.ForceDespawn();
                _operatedVFX = null;
            }
        }
        public virtual void SpawnProgressBar() { }
        /// <summary>
        /// Releases whatever is stored in _progressBar and clears the field, so a second call does
        /// nothing.
        /// </summary>
        protected void DespawnProgressBar()
        {
            if (_progressBar != null)
            {
                ResourcesManager.Despawn(_progressBar.gameObject, 0f);
                _progressBar = null;
            }
        }
        /// <summary>
        /// This only checks availability and spawns nothing: it returns false when there is no
        /// SecondOperation, and otherwise returns that object's TrySpawnInteraction answer.
        /// </summary>
        public virtual bool TrySpawnSecondInteraction()
        {
            if (SecondOperation != null)
            {
                if (SecondOperation.TrySpawnInteraction())
                {
                    return true;
                }
            }
            return false;
        }
        public virtual void SpawnSecondInteraction()
        {
            if (_sensor != null)
            {
                _sensor.SpawnSecondInteraction();
            }
        }
        //------------------------------------------------------------------------
        private void LogInfo(string content)
        {
        }
        /// <summary>
        /// Subclasses override this to choose the dialog that OpenDialog fetches; the base returns
        /// None.
        /// </summary>
        public virtual DialogNames DialogName
        {
            get
            {
                return DialogNames.None;
            }
        }
        /// <summary>
        /// Runs just before the dialog's Setup, so an override can fill dialogParams in time.
        /// </summary>
        protected virtual void SetDialogParams() { }
        protected void StartOpenDialog()
        {
            GameOption.LockCharacterInput();
            // With a zero delay the dialog opens synchronously; otherwise OpenDialog runs after
            // the timer, and input stays locked during the wait.
            if (ValueTypeEx.IsZero(DialogOpenDelayTime))
            {
                OpenDialog();
                return;
            }
            CoroutineNextTimer(DialogOpenDelayTime, OpenDialog);
        }
        private void OpenDialog()
        {
            dialog = UI.DialogManager.Instance.Get(DialogName);
            if (dialog != null)
            {
                // Order matters here: params are built before Setup receives them, and the closed
                // callback is what unlocks input again.
                SetDialogParams();

                dialog.Open();
                dialog.Setup(dialogParams);
                dialog.SetClosedCallback(OnClosedDialog);

                OnOpenDialog();
            }
            else
            {
                // Without a dialog no close callback will ever run, so input is unlocked here.
                GameOption.UnlockCharacterInput();
            }
        }
        protected virtual void OnOpenDialog() { }
        protected virtual void OnClosedDialog()
        {
            GameOption.UnlockCharacterInput();
        }
        //------------------------------------------------------------------------
        public bool IsLocked { get { return _isLocked; } }
        public bool IsOperated { get { return _isOperated; } }
        /// <summary>
        /// Lock and operated state are checked before payment, so a rejected operation costs
        /// nothing; a failed payment also returns false.
        /// </summary>
        public virtual bool TryOperate(Character character)
        {
            if (IsLocked)
                return false;

            if (IsOperated)
                return false;

            if (Currency != CurrencyNames.None)
            {
                int price = GetPrice();
                if (!GameApp.data.currency.TryUseWithUI(Currency, price))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Does not re-check lock, price or the operated flag; those checks live in TryOperate.
        /// </summary>
        public virtual void Operate()
        {
            if (_animator != null)
            {
                _animator.Operate();
            }
            if (!UseInfiniteOperation)
            {
                DespawnSensorInteractions();
            }
            SpawnOperateVFX();
            SpawnOperateSFX();

            // The flag is set before the callback fires, so listeners already see IsOperated as
            // true.
            _isOperated = true;
            CallOnOperateEvent();
        }
        public virtual void Operated()
        {
            // Does nothing unless Operate has run and Rollback has not cleared the flag since.
            if (_isOperated)
            {
                if (_animator != null)
                {
                    _animator.Operated();
                }
                CallOnOperatedEvent();

                DespawnOperateSFX();
                SpawnOperatedVFX();

                // Moves the object to layer 0 once it is operated; Rollback puts it back on layer
                // 14.
                gameObject.layer = 0;
            }
        }
        public virtual void Rollback()
        {
            // Undoes an operate: it clears the flag so TryOperate accepts again, stops the operate
            // loop, restores the layer, rewinds the animator and resets the sensor; effects
            // spawned by Operate and Operated are left as they are.
            if (_isOperated)
            {
                _isOperated = false;
                DespawnOperateSFX();

                gameObject.layer = 14;
                if (_animator != null)
                {
                    _animator.Rollback();
                }
                ResetSense();
            }
        }
        // Second Informations ------------------------------------------------------------------------
        public virtual bool TrySecondaryOperate(Character character)
        {
            // Without a SecondOperation the second action is never available; otherwise that
            // object's TryOperate decides.
            if (SecondOperation == null)
            {
                return false;
            }

            if (SecondOperation.TryOperate(character))
            {
                return true;
            }

            return false;
        }
        public virtual void SecondaryOperate()
        {
            if (SecondOperation != null)
            {
                SecondOperation.Operate();
            }
            // After operating, the second interaction is removed when no further one may appear,
            // for example when the second operation is now locked.
            if (!TrySpawnSecondInteraction())
            {
                DespawnSecondInteraction();
            }
        }
        public virtual void SecondaryOperated()
        {
            if (SecondOperation != null)
            {
                SecondOperation.Operated();
            }
        }
    }
}
