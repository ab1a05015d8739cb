/*
 * Keeps the ammo state of one attack of a Character: the capacity (LoadedAmmos plus
 * AdditionalLoadedAmmos), the rounds remaining, and whether a reload is running. Initialize finds
 * the owner's attack entity for AttackType and, the first time, copies reload settings from that
 * attack's hitmark data. Firing code checks TryUseFireWithAmmo and spends with UseAmmo, and Reload
 * picks an animation, a timed coroutine or an instant refill. The coroutines set _isReloading and
 * hold _reloadCoroutine so only one runs at a time, and they call the virtual UI hooks that
 * subclasses fill in.
 */
using System.Collections;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix {

    public class XAmmoEntity : XBehaviour {

        /// <summary>
        /// Found in the parent hierarchy by AutoGetComponents or OnInit, and Initialize does
        /// nothing while it is null.
        /// </summary>
        public Character Owner;

        public UCAmmo AmmoGroup;

        public UI.UIProgressBar AmmoProgressBar;

        [Tooltip("탄환 정보를 초기화할 때 남아있는 탄환의 수를 초기화하지 않는다.")]
        public bool IsNotSetRemainingAmmosOnInitialize;

        /// <summary>
        /// Base magazine size taken from hitmark data. A value of 0 means the attack needs no
        /// magazine, and a capacity of 999 or more is treated as infinite.
        /// </summary>
        public int LoadedAmmos;
        /// <summary>
        /// Bonus rounds from the owner's stats, added to LoadedAmmos in every capacity check.
        /// </summary>
        public int AdditionalLoadedAmmos;

        public float ReloadDuration;
        /// <summary>
        /// A fraction cut from the reload time after the fixed cut is taken off, as done in
        /// GetDuration.
        /// </summary>
        public float ReloadDurationReduction;
        public float ReloadDurationFixedReduction;
        public int ReloadAmmoCount = 1;

        public bool UseReloadAnimation;
        public bool UseReloadFloatyText;
        public ProjectileReloadTypes ReloadType;
        public CharacterAttackTypes AttackType;

        public AttackEntity AttackEntity;

        protected int _remainingAmmos;
        /// <summary>
        /// Set while a reload coroutine runs, and cleared by OnDespawnAmmoProgressBar and at the
        /// end of the at-once timer.
        /// </summary>
        protected bool _isReloading;

        /// <summary>
        /// Time since the last one-by-one step, counted in fixed steps.
        /// </summary>
        protected float _elapsedTime;

        /// <summary>
        /// Not null while a reload coroutine runs, and the start methods refuse to start another
        /// one while it is set.
        /// </summary>
        protected Coroutine _reloadCoroutine;

        public override void AutoGetComponents() {
            Owner = this.FindFirstParentCompnent<Character>();
            AmmoGroup = GetComponentInChildren<UCAmmo>();
        }

        public override void AutoSetting() {
        }

        public override void AutoNaming() {
        }

        /// <summary>
        /// Fallback lookup for when AutoGetComponents did not set Owner.
        /// </summary>
        protected override void OnInit() {
            base.OnInit();

            if (Owner == null) {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        /// <summary>
        /// Hides only the ammo group UI and leaves the counts and any running reload as they are.
        /// </summary>
        public void OnDespawn() {
            DespawnUCAmmo();
        }

        public void Initialize() {
            if (Owner == null) {
                return;
            }

            var attackEntity = Owner.attackSystem.GetAttackEntity(AttackType);
            if (attackEntity == null) {
                return;
            }

            // 이미 초기화 되어있다면, 별도의 초기화 진행하지 않는다.
            if (AttackEntity == attackEntity) {
                {
                    // Initializing the same attack again only refills to full capacity and keeps
                    // the current reload settings.
                    _remainingAmmos = LoadedAmmos + AdditionalLoadedAmmos;
                    SetAmmoText();
                    return;
                }
            }

            // 공격근거리별 UI 초기화.
            // 어떤 Hitmark 정보를 가지고 초기화할지 결정한다.
            HitmarkNames hitmarkName = attackEntity.HitmarkName;
            InitializeValues(hitmarkName);

            // Assigned after InitializeValues, so the first-time branch runs only once for each
            // attack entity.
            AttackEntity = attackEntity;
            SetAmmoText();
        }

        protected void InitializeValues(HitmarkNames hitmarkName) {
            // When no hitmark data is found, all settings keep their current values.
            var assetData = AssetManager.FindHitmarkDataClone(hitmarkName);
            if (assetData != null) {
                UseReloadAnimation = assetData.UseReloadAnimation;
                ReloadType = assetData.ReloadType;
                ReloadDuration = assetData.ReloadDuration;
                ReloadAmmoCount = assetData.ReloadAmmoCount;
                LoadedAmmos = assetData.LoadedAmmos;

                AdditionalLoadedAmmos = GetAdditionalAmmos(assetData.Name);
                // With the flag set, the remaining count survives a new initialize even if the
                // capacity changes.
                if (!IsNotSetRemainingAmmosOnInitialize) {
                    _remainingAmmos = LoadedAmmos + AdditionalLoadedAmmos;
                }
            }
        }

        public void SetReloadDurationReduction(float reduction) {
            ReloadDurationReduction = reduction;
        }

        public void SetReloadDurationFixedReduction(float fixedReduction) {
            ReloadDurationFixedReduction = fixedReduction;
        }

        /// <summary>
        /// The fixed cut is taken first, then the percentage, and the result is clamped at zero.
        /// For example, 3 s with a 0.5 s fixed cut and a 0.2 reduction gives (3 - 0.5) × 0.8 = 2 s,
        /// and a 4 s fixed cut on 3 s gives 0.
        /// </summary>
        public float GetDuration() {
            float duration = ReloadDuration;
            if (!ValueTypeEx.IsZero(ReloadDurationFixedReduction)) {
                duration -= ReloadDurationFixedReduction;
            }
            if (!ValueTypeEx.IsZero(ReloadDurationReduction)) {
                duration *= (1f - ReloadDurationReduction);
            }
            return Mathf.Max(0f, duration);
        }

        /// <summary>
        /// Maps the fire and projectile hitmarks of a few attacks to the owner stat that adds
        /// rounds to them, and any other hitmark gets 0. It needs Owner and its statSystem to be
        /// set.
        /// </summary>
        public int GetAdditionalAmmos(HitmarkNames hitmarkName) {
            switch (hitmarkName) {
                case HitmarkNames.KillDash:
                case HitmarkNames.DarcyDash:
                case HitmarkNames.JennyDash: {
                        return Owner.statSystem.FindValueToInt(StatNames.AdditionalDashCount);
                    }
                case HitmarkNames.ElectricBulletFire:
                case HitmarkNames.ElectricBulletProjectile: {
                        return Owner.statSystem.FindValueToInt(StatNames.ElectricBulletAmmos);
                    }
                case HitmarkNames.IgnitionFlameCannonFire:
                case HitmarkNames.IgnitionFlameCannonProjectile: {
                        return Owner.statSystem.FindValueToInt(StatNames.IgnitionFlameCannonAmmos);
                    }
                case HitmarkNames.ColdBombFire:
                case HitmarkNames.ColdBombProjectile: {
                        return Owner.statSystem.FindValueToInt(StatNames.FrozenColdBombAmmos);
                    }
                default: {
                        return 0;
                    }
            }
        }

        public void SetAddtionalLoadedAmmos(int loadedAmmos) {
            // A larger bonus also adds the rounds gained, so going from 1 to 3 adds 2 to the
            // remaining count. A smaller bonus leaves the remaining count as it is, and it can
            // stay above capacity until UseAmmo clamps it.
            if (loadedAmmos > AdditionalLoadedAmmos) {
                int diff = loadedAmmos - AdditionalLoadedAmmos;
                AdditionalLoadedAmmos = loadedAmmos;
                _remainingAmmos += diff;
            } else {
                AdditionalLoadedAmmos = loadedAmmos;
            }

            SetAmmoText();
        }

        public void Reload() {
            // With the animation flag set, the animator handles the reload and none of the timers
            // below run.
            if (UseReloadAnimation) {
                // 재장전 애니메이션 동작.
                bool isReloading = Owner.characterAnimator.TryReload();
                if (isReloading) {
                    Owner.characterAnimator.AnimationReload();
                }
                return;
            }

            // A positive duration reloads over time and is ignored while a reload is already
            // running. A zero or negative duration refills at once, and None or other types do
            // nothing.
            if (ReloadDuration > 0f) {
                if (_isReloading) {
                    return;
                }

                switch (ReloadType) {
                    case ProjectileReloadTypes.ReloadAtOnce: {
                            // 단번에 장전.
                            StartReloadAtOnceTimer();
                            break;
                        }
                    case ProjectileReloadTypes.ReloadOneByOne:
                    case ProjectileReloadTypes.ReloadOneForEachShot: {
                            // 1발씩 장전.
                            StartReloadOneByOneTimer();
                            break;
                        }
                    default: {
                            break;
                        }
                }
            } else {
                switch (ReloadType) {
                    case ProjectileReloadTypes.ReloadAtOnce: {
                            // 단번에 장전.
                            ReloadAtOnce();
                            break;
                        }
                    case ProjectileReloadTypes.ReloadOneByOne:
                    case ProjectileReloadTypes.ReloadOneForEachShot: {
                            // 1발씩 장전.
                            ReloadOneByOne();
                            break;
                        }
                    default: {
                            break;
                        }
                }
            }
        }

        // 단번에 장전.
        public void ReloadAtOnce() {
            _remainingAmmos = LoadedAmmos + AdditionalLoadedAmmos;
            SetAmmoText();
        }

        // 1발씩 장전.
        public void ReloadOneByOne() {
            // Adds ReloadAmmoCount and caps the result at capacity, so 5 of 6 with a count of 2
            // gives 6.
            int calcAmmo = _remainingAmmos + ReloadAmmoCount;
            int loadedAmmo = LoadedAmmos + AdditionalLoadedAmmos;
            _remainingAmmos = Mathf.Min(calcAmmo, loadedAmmo);
            SetAmmoText();
        }

        /// <summary>
        /// Acts only while a coroutine runs. Stopping it skips the pending refill, and the two
        /// despawn calls clear the UI and _isReloading in its place.
        /// </summary>
        public void StopReload() {
            if (_reloadCoroutine != null) {
                StopXCoroutine(ref _reloadCoroutine);

                DespawnAmmoProgressBar();
                OnDespawnAmmoProgressBar();
            }
        }

        /// <summary>
        /// Returns true when the attack has no magazine at all. During a reload, only the
        /// ReloadOneByOne type may fire, and only while a round remains. Outside a reload, firing
        /// needs a remaining round. The round is not spent here; UseAmmo spends it.
        /// </summary>
        public bool TryUseFireWithAmmo() {
            if (CheckHaveMagazine()) {
                if (CheckReloading()) {
                    if (ReloadType == ProjectileReloadTypes.ReloadOneByOne) {
                        // 사용하는 타입이며, 사용을 실패했다면 false를 반환함.
                        if (!TryUseAmmo()) {
                            return false;
                        }
                    } else {
                        return false;
                    }
                } else {
                    // 사용했으며, 사용을 실패했다면 false를 반환함.
                    if (!TryUseAmmo()) {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Allows a manual reload only for an attack that has a magazine and is not already
        /// reloading.
        /// </summary>
        public bool TryCommandReload() {
            if (!CheckHaveMagazine()) {
                return false;
            }

            if (CheckReloading()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when a magazine exists, no reload is running and no round is left,
        /// which is the moment an automatic reload is due.
        /// </summary>
        public bool TryReload() {
            if (!CheckHaveMagazine()) {
                return false;
            }

            if (CheckReloading()) {
                return false;
            }

            if (TryUseAmmo()) {
                return false;
            }

            return true;
        }

        public bool CheckUseReload() {
            if (ReloadType == ProjectileReloadTypes.None) {
                return false;
            }

            return true;
        }

        public bool CheckReloadOneForEachShot() {
            if (ReloadType == ProjectileReloadTypes.ReloadOneForEachShot) {
                return true;
            }

            return false;
        }

        public bool CheckReloading() {
            if (_isReloading) {
                return true;
            }

            return false;
        }

        // 탄창이 있는지 확인한다.
        public bool CheckHaveMagazine() {
            int loadedAmmos = LoadedAmmos + AdditionalLoadedAmmos;
            if (loadedAmmos <= 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only that a round remains, and spends nothing.
        /// </summary>
        public bool TryUseAmmo() {
            if (_remainingAmmos <= 0) {
                // 탄환이 없는 상태.
                return false;
            }

            int loadedAmmo = LoadedAmmos + AdditionalLoadedAmmos;

            // 탄환의 개수가 무한대일 경우.
            if (loadedAmmo >= 999) {
                return true;
            }

            return true;
        }

        // 탄환 사용.
        public void UseAmmo() {
            int loadedAmmo = LoadedAmmos + AdditionalLoadedAmmos;

            // 탄환의 개수가 무한대일 경우.
            if (loadedAmmo >= 999) {
                return;
            }

            // Clamping keeps the count between 0 and capacity, so a count above capacity left by
            // SetAddtionalLoadedAmmos is pulled down here. For example, 8 with a capacity of 6
            // becomes 6.
            _remainingAmmos = Mathf.Clamp(_remainingAmmos - 1, 0, loadedAmmo);

            SetAmmoText();
        }

        public void RefeshFlip(Vector3 scale) {
            transform.localScale = scale;
        }

        /// <summary>
        /// Logs an error instead of starting a second coroutine while one is still referenced.
        /// </summary>
        protected void StartReloadAtOnceTimer() {
            if (_reloadCoroutine == null) {
                _reloadCoroutine = StartXCoroutine(ProcessReloadAtOnceTimer());
            } else {
                Log.Error("장전 Coroutine을 중복으로 호출할 수 없습니다.");
            }
        }

        protected void StartReloadOneByOneTimer() {
            if (_reloadCoroutine == null) {
                _reloadCoroutine = StartXCoroutine(ProcessReloadOneByOneTimer());
            } else {
                Log.Error("장전 Coroutine을 중복으로 호출할 수 없습니다.");
            }
        }

        /// <summary>
        /// Shows the bar in increase-and-despawn mode, where filling it calls
        /// OnDespawnAmmoProgressBar. It then waits the same duration, refills the whole magazine
        /// and clears its own state.
        /// </summary>
        protected IEnumerator ProcessReloadAtOnceTimer() {
            _isReloading = true;

            // 시간대기 시작
            SpawnAmmoProgressBar();
            SetUseIncreseDespawnProgressBar(true);

            // Read once, so a reduction set during the wait applies only to the next reload.
            float duration = GetDuration();
            ReloadAmmoProgressBar(duration, OnDespawnAmmoProgressBar);

            yield return new WaitForSeconds(duration);

            ReloadAtOnce();
            _isReloading = false;

            _reloadCoroutine = null;
        }

        /// <summary>
        /// Adds ReloadAmmoCount each time more than one duration has passed in fixed steps, until
        /// the magazine is full. If it is already full, the coroutine ends at once and only
        /// despawns the bar.
        /// </summary>
        protected IEnumerator ProcessReloadOneByOneTimer() {
            _isReloading = true;
            _elapsedTime = 0f;

            // 시간대기 시작
            SpawnAmmoProgressBar();

            SetUseIncreseDespawnProgressBar(false);

            var _waitForFixedUpdate = new WaitForFixedUpdate();
            float duration = GetDuration();
            // Capacity is read again on each step, so a bonus added mid-reload extends the loop. A
            // zero duration adds rounds on every fixed step.
            while (_remainingAmmos < LoadedAmmos + AdditionalLoadedAmmos) {
                yield return _waitForFixedUpdate;

                _elapsedTime += Time.fixedDeltaTime;
                if (_elapsedTime > duration) {
                    ReloadOneByOne();
                    _elapsedTime = 0f;
                }
            }

            // This bar was not in auto-despawn mode, so it is despawned and the callback is run
            // here by hand.
            DespawnAmmoProgressBar();
            OnDespawnAmmoProgressBar();

            _reloadCoroutine = null;
        }

        public virtual void SpawnUCAmmo() { }

        public virtual void DespawnUCAmmo() { }

        public virtual void SetCountUCAmmo() { }

        public virtual void ReloadOneByOneUIAmmo() { }

        public virtual void ReloadOnlyOneUIAmmo(int index) { }

        public virtual void VisibleUCAmmo() { }

        public virtual void InvisibleUCAmmo() { }

        protected virtual void SpawnAmmoProgressBar() { }

        protected virtual void SetUseIncreseDespawnProgressBar(bool value) { }

        protected virtual void DespawnAmmoProgressBar() { }

        /// <summary>
        /// Overrides must call base so the reloading flag is cleared.
        /// </summary>
        protected virtual void OnDespawnAmmoProgressBar() {
            _isReloading = false;
        }

        protected virtual void ReloadAmmoProgressBar(float duration, UnityAction OnReload = null) { }

        /// <summary>
        /// Does nothing here, and subclasses write the count to their own UI.
        /// </summary>
        public virtual void SetAmmoText() { }
    }
}
