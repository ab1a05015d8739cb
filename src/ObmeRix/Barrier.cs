/*
 * Runs a damage-absorbing barrier for a character: Damaged takes hits out of the barrier's value
 * first and passes only the overflow on, through damageInfo. Each hit also restarts a regeneration
 * coroutine, which waits, then tops the barrier up from the owner's BarrierRegeneration stat.
 * Stat-change events keep that rate current. Activate, Deactivate and BreakBarrier switch the
 * active flag, the on-screen gauge and the visual effect together. Player-owned barriers also send
 * global events on damage, break and recharge.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix {
    public class Barrier : VitalItem {
        /// <summary>
        /// When true, emptying the barrier keeps the gauge on screen and only resets its timer and
        /// fill color, instead of removing it.
        /// </summary>
        public bool          BlockDespawnProgressbar;
        public CharacterVFX  BarrierFXSpawner;

        private bool                   _isActive;
        private UIBarrierGauge         _barrierGauge;
        private float                  _regenRate;
        private Coroutine              _regenCoroutine;

        /// <summary>
        /// Seconds to wait after the latest hit before regeneration begins.
        /// </summary>
        private readonly float _regenWaitTime = 3.0f;

        public bool IsActiveBarrier => _isActive;

        public override void AutoGetComponents() {
            BarrierFXSpawner = GetComponentInChildren<CharacterVFX>();
        }

        public override void AutoNaming() {
        }

        /// <summary>
        /// Reads the regeneration rate once at start, because the stat events only report later
        /// changes.
        /// </summary>
        protected override void OnStart() {
            base.OnStart();
            if (Owner != null) {
                OnStatUpdate(Owner.SID, StatNames.BarrierRegeneration);
            }
        }

        protected override void RegisterGlobalEvent() {
            // Player stat events carry only the stat name; monster events also carry an SID, so
            // they reach the overload that ignores other characters.
            if (Owner != null) {
                if (Owner.Type == CharacterTypes.Player) {
                    GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnStatUpdate);
                    GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnStatUpdate);
                } else {
                    GlobalEvent<SID, StatNames>.Register(GlobalEventType.MONSTER_CHARACTER_STAT_ADDED, OnStatUpdate);
                    GlobalEvent<SID, StatNames>.Register(GlobalEventType.MONSTER_CHARACTER_STAT_REMOVED, OnStatUpdate);
                }
            }
        }

        protected override void UnregisterGlobalEvent() {
            if (Owner != null) {
                if (Owner.Type == CharacterTypes.Player) {
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnStatUpdate);
                    GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnStatUpdate);
                } else {
                    GlobalEvent<SID, StatNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STAT_ADDED, OnStatUpdate);
                    GlobalEvent<SID, StatNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STAT_REMOVED, OnStatUpdate);
                }
            }
        }

        /// <summary>
        /// Clears the bar, restores the saved barrier value, then spawns a gauge if the loaded
        /// value is above zero, and redraws it.
        /// </summary>
        public override void SaveOrLoad() {
            ResetProgressBar();
            SetCurrentValue(GameApp.data.vital.CurrentBarrier);
            if (TrySpawnProgressBar()) {
                SpawnProgressBar();
            }
            RefreshProgressBar();
        }

        public override void SetCurrentValue(int newCurrent) {
            base.SetCurrentValue(newCurrent);
        }

        public override void SetMaxValue(int newMaxValue) {
            base.SetMaxValue(newMaxValue);
        }

        public override void SetMaxAndCurrentValue(int newMax) {
            base.SetMaxAndCurrentValue(newMax);
        }

        /// <summary>
        /// A hit lands on the barrier only when the base check passes and the barrier is active.
        /// </summary>
        public override bool TryDamage() {
            if (!base.TryDamage()) {
                return false;
            }
            if (_isActive) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: Current 30 and ResultDamage 50 gives -20, so the barrier breaks and 20 damage
        /// is passed on. With Current 80 the barrier keeps 30 and the damage is fully absorbed. An
        /// empty barrier leaves damageInfo untouched.
        /// </summary>
        public override void Damaged(ref XDamage damageInfo) {
            if (Current > 0) {
                var totalCurrentValue = Current - damageInfo.ResultDamage;
                if (totalCurrentValue <= 0) {
                    totalCurrentValue = 0;
                    damageInfo.SetResultDamage(damageInfo.ResultDamage - Current);
                    Current = totalCurrentValue;
                    OnDie();
                    Deactivate();
                    SendGlobalEventPlayerCharacterBarrierBreaked(damageInfo);
                } else {
                    // Clamps to the maximum in case ResultDamage is negative.
                    if (totalCurrentValue > maxValue) {
                        totalCurrentValue = maxValue;
                    }
                    damageInfo.ResetResultDamage();
                    OnDamage(damageInfo);
                    SendGlobalEventPlayerCharacterBarrierDamaged(damageInfo);
                    if (TrySpawnProgressBar()) {
                        SpawnProgressBar();
                    }
                    // The gauge animates from the old value, so the decrease is shown before
                    // Current is overwritten.
                    DecreaseProgressBar(totalCurrentValue);
                    Current = totalCurrentValue;
                }
                damageInfo.SetDidAttack(true);
            }
        }

        public override void OnDamage(XDamage damageInfo) {
            // Stopping first clears _regenCoroutine, so TryRegeneration can pass and every hit
            // restarts the full wait.
            StopRegeneration();
            if (TryRegeneration()) {
                StartRegeneration();
            }
            PlayHitAnimationVFX();
        }

        /// <summary>
        /// False when there is no capacity or the barrier is already full.
        /// </summary>
        public bool TryRecharge() {
            if (maxValue <= 0) {
                return false;
            }
            if (currentValue >= maxValue) {
                return false;
            }
            return true;
        }

        public void Recharge(int value) {
            // The result is clamped to 0..Max, so a recharge never overfills and a negative value
            // never goes below zero.
            int totalCurrentValue = Mathf.Clamp(Current + value, 0, Max);
            if (TrySpawnProgressBar()) {
                SpawnProgressBar();
            }
            IncreaseProgressBar(Current, totalCurrentValue);
            Current = totalCurrentValue;
            SendGlobalEventPlayerCharacterBarrierRecharged();
        }

        public bool TryActivate() {
            return Current > 0;
        }

        public void Activate() {
            _isActive = true;
            ActivateGaugeTimer();
            SpawnVFX();
        }

        /// <summary>
        /// Always empties the barrier and stops regeneration, even if it was not active.
        /// </summary>
        public void Deactivate() {
            if (_isActive) {
                _isActive = false;
            }
            Current = 0;
            StopRegeneration();
            if (BlockDespawnProgressbar) {
                DeactivateGaugeTimer();
            } else {
                DespawnProgressBar(false);
            }
            DespawnVFX();
        }

        /// <summary>
        /// Does nothing on an empty barrier. Unlike a break in Damaged, it sends no global event.
        /// </summary>
        public void BreakBarrier() {
            if (Current <= 0) {
                return;
            }
            Current = 0;
            OnDie();
            Deactivate();
        }

        private void SendGlobalEventPlayerCharacterBarrierRecharged() {
            if (Owner.Type == CharacterTypes.Player) {
                GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_BARRIER_RECHARGED);
            }
        }

        private void SendGlobalEventPlayerCharacterBarrierDamaged(XDamage damageInfo) {
            if (Owner.Type == CharacterTypes.Player) {
                GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_BARRIER_DAMAGED, damageInfo);
            }
        }

        private void SendGlobalEventPlayerCharacterBarrierBreaked(XDamage damageInfo) {
            if (Owner.Type == CharacterTypes.Player) {
                GlobalEvent<XDamage>.Send(GlobalEventType.PLAYER_CHARACTER_BARRIER_BREAKED, damageInfo);
            }
        }

        /// <summary>
        /// Returns false if a gauge already exists, the owner is missing, the stage is cinematic or
        /// the barrier is empty.
        /// </summary>
        public override bool TrySpawnProgressBar() {
            if (UseSpawnedProgressBar == false) {
                return false;
            }
            if (Owner == null) {
                return false;
            }
            if (_barrierGauge != null) {
                return false;
            }
            StageAsset currentStageAsset = AssetManager.GetCurrentStageAsset();
            if (currentStageAsset != null) {
                if (currentStageAsset.CheckStageType(StageTypes.Cinematic)) {
                    return false;
                }
            }
            return Current > 0;
        }

        public override void SpawnProgressBar() {
            // Only Player and Elite owners get a gauge; for other types _barrierGauge stays null
            // and OnSpawnProgressBar does nothing.
            switch (Owner.Type) {
                case CharacterTypes.Player:
                    _barrierGauge = ResourcesManager.SpawnPlayerBarrierBar(Owner, ProgressBarOffset);
                    break;
                case CharacterTypes.Elite:
                    _barrierGauge = ResourcesManager.SpawnEliteBarrierBar(Owner.HUDPoint, ProgressBarOffset);
                    break;
                default:
                    break;
            }

            OnSpawnProgressBar();
        }

        private void OnSpawnProgressBar() {
            if (_barrierGauge != null) {
                // The gauge starts uncolored; ActivateGaugeTimer colors it once the barrier is
                // activated.
                _barrierGauge.DeactivateFillColor();
                _progressBar = _barrierGauge.ProgressBar;
            }
        }

        public override void DespawnProgressBar(bool isForce = false) {
            // When despawning is blocked and not forced, the bar stays and only its running
            // animations stop.
            if (isForce || (BlockDespawnProgressbar == false)) {
                base.DespawnProgressBar(false);
                _barrierGauge = null;
            } else {
                StopAllProgressCoroutines();
            }
        }

        private void ActivateGaugeTimer() {
            if (_barrierGauge != null) {
                _barrierGauge.ActivateFillColor();
                _barrierGauge.StartTimer();
            }
        }

        private void DeactivateGaugeTimer() {
            if (_barrierGauge != null) {
                _barrierGauge.DeactivateFillColor();
                _barrierGauge.ResetTimer();
            }
        }

        private void StopAllProgressCoroutines() {
            if (_progressBar != null) {
                _progressBar.StopAllProgressCoroutines();
            }
        }

        public void SpawnVFX() {
            if (BarrierFXSpawner != null) {
                // The effect is picked by the type TID of the barrier core in the game data, or 0
                // when there is no such core.
                XCore barrierCore = GameApp.data.core.Find(CoreAttackMethods.Barrier);
                if (barrierCore != null) {
                    BarrierFXSpawner.SpawnVFX(Owner.FacingRight, false, barrierCore.GetCoreTypeTID());
                } else {
                    BarrierFXSpawner.SpawnVFX(Owner.FacingRight, false, 0);
                }
            }
        }

        public void DespawnVFX() {
            if (BarrierFXSpawner != null) {
                BarrierFXSpawner.DespawnFX();
            }
        }

        private void PlayHitAnimationVFX() {
            if (BarrierFXSpawner != null) {
                BarrierFXSpawner.AnimationHit();
            }
        }
        
        private void OnStatUpdate(SID SID, StatNames statName) {
            if (Owner != null) {
                // Ignores stat changes of other characters.
                if (Owner.SID != SID) {
                    return;
                }
                OnStatUpdate(statName);
            }
        }

        /// <summary>
        /// The rate is re-read whatever stat changed. If BarrierRegeneration is missing, the last
        /// rate is kept.
        /// </summary>
        private void OnStatUpdate(StatNames statName) {
            if (Owner != null) {
                if (Owner.statSystem.ContainsKey(StatNames.BarrierRegeneration)) {
                    var stat = Owner.statSystem.Find(StatNames.BarrierRegeneration);
                    if (stat != null) {
                        _regenRate = stat.Value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Requires the regeneration stat, no running coroutine, and a non-empty barrier with
        /// positive capacity.
        /// </summary>
        private bool TryRegeneration() {
            if (Owner.statSystem.ContainsKey(StatNames.BarrierRegeneration) == false) {
                return false;
            }
            if (_regenCoroutine != null) {
                return false;
            }
            if (Current <= 0) {
                return false;
            }
            if (Max <= 0) {
                return false;
            }
            return true;
        }
        
        private void StartRegeneration() {
            _regenCoroutine = StartXCoroutine(ProcessRegeneration());
        }
        
        private void StopRegeneration() {
            StopXCoroutine(ref _regenCoroutine);
        }
        
        /// <summary>
        /// Ticks every 0.25 s until the barrier empties. Example: rate 0.05 and Max 200 gives
        /// RoundToInt(10) = 10 per tick, clamped by Recharge.
        /// </summary>
        private IEnumerator ProcessRegeneration() {
            yield return new WaitForSeconds(_regenWaitTime);
            while (Current > 0) {
                if (Current < Max) {
                    int recharge = Mathf.RoundToInt(_regenRate * Max);
                    Recharge(recharge);
                }
                yield return new WaitForSeconds(0.25f);
            }
        }
    }
}
