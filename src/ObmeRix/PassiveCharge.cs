/*
 * Runs one passive's charge cycle. StartCharge launches a coroutine that waits a level-scaled
 * duration per step and adds one charge each time, with a stacked effect and floating text, until
 * ChargeMaxCount is reached. It then marks the passive charged, resets the count and may execute
 * the passive or start charging again. IsCharging, IsCharged and _chargeCoroutine together block a
 * second start. RemoveCharge later despawns the oldest charge effect when an attack of the
 * matching method uses the charge. SetPassiveData has to run before any method that reads Data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix {
    public class PassiveCharge : XBehaviour {
        public PassiveEntity Entity;
        public bool UseCharge;
        public bool IsCharging;
        public bool IsCharged;
        public int ChargeCount;

        /// <summary>
        /// Level passed to GetPassiveChargeValue to scale the duration of each charge step; set
        /// through SetLevel.
        /// </summary>
        private int level;
        /// <summary>
        /// False means the next ExecutePassive counts as the first one and may be delayed by
        /// FirstChargeTime; ResetFirstCharge sets it back to false.
        /// </summary>
        private bool isFirst;
        PassiveData Data;
        /// <summary>
        /// Charge effects in spawn order, oldest at index 0, which RemoveChargingFX and
        /// GetChargingFXPosition use.
        /// </summary>
        private List<XVisualEffect> _chargingEffects = new List<XVisualEffect>();
        /// <summary>
        /// Non-null while ProcessCharge is running; StartCharge and RemoveCharge both return early
        /// while it is set.
        /// </summary>
        Coroutine _chargeCoroutine = null;

        public override void AutoGetComponents() {
            Entity = GetComponent<PassiveEntity>();
        }

        protected override void OnInit() {
            base.OnInit();
            // Fallback for when AutoGetComponents did not fill the reference.
            if (Entity == null) {
                Entity = GetComponent<PassiveEntity>();
            }
        }

        public void ResetFirstCharge() {
            isFirst = false;
        }

        public void SetLevel(int level) {
            this.level = level;
        }

        public void SetPassiveData(PassiveData data) {
            Data = data;
            // Every charge entry point checks this copied flag rather than Data.
            UseCharge = Data.UseCharge;
        }

        public Vector3 GetChargingFXPosition() {
            if (_chargingEffects != null && _chargingEffects.Count > 0) {
                // Position of the oldest charge effect; Vector3.zero when there are no effects.
                return _chargingEffects[0].position;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// 충전을 시도한다.
        /// </summary>
        public bool TryCharge() {
            // Only reports whether charging is enabled for this passive; no charge state changes.
            return UseCharge;
        }

        public void ResetCharge() {
            IsCharging = false;
            IsCharged = false;
            // Only the flags and counter are reset; the coroutine and spawned effects are left as
            // they are.
            ChargeCount = 0;
        }

        public void StartCharge() {
            if (!UseCharge) {
                return;
            }

            if (IsCharging) {
                return;
            }

            if (IsCharged) {
                return;
            }

            if (_chargeCoroutine != null) {
                return;
            }

            IsCharging = true;
            IsCharged = false;
            // Seconds per charge step, e.g. ChargeTime 2 and AddChargeTime 0.5 at level 3 give 2 +
            // 0.5 × 2 = 3.
            float duration = PassiveEx.GetPassiveChargeValue(Data, level);
            // With a zero duration no coroutine is started, although IsCharging was already set
            // above.
            if (!duration.IsZero()) {
                _chargeCoroutine = StartXCoroutine(ProcessCharge(duration));
            }
        }

        public void StopCharge() {
            StopXCoroutine(ref _chargeCoroutine);
        }

        /// <summary>
        /// 충전량을 추가 시킨다.
        /// </summary>
        public void AddCharge() {
            // The count never exceeds ChargeMaxCount, e.g. with a maximum of 3 a fourth call keeps
            // it at 3, but an effect and text are still spawned.
            ChargeCount = Mathf.Clamp(ChargeCount + 1, 0, Data.ChargeMaxCount);
            SpawnChargeVFX();
            SpawnChargeText();
        }

        void SpawnChargeVFX() {
            string fxName = Data.ChargeFX;
            if (string.IsNullOrEmpty(fxName)) {
                return;
            }

            XVisualEffect vfx = ResourcesManager.SpawnVFX(fxName, transform, false);
            if (vfx != null) {
                if (vfx.FollowObject != null) {
                    // The offset is the count before this effect is added, so the first effect
                    // gets 0, the second 1, and so on.
                    vfx.FollowObject.SetOffset(_chargingEffects.Count);
                }

                _chargingEffects.Add(vfx);
            }
        }

        void SpawnChargeText() {
            if (Data.UseChargeText) {
                string text = JsonDataManager.FindStringClone("Charge");
                XFloatyTextManager.Instance.SpawnContent(transform, text);
            }
        }

        /// <summary>
        /// 충전 상태를 완료한다.
        /// </summary>
        public void CompleteCharge() {
            IsCharging = false;
            IsCharged = true;
        }

        /// <summary>
        /// UseChargeOnActivated takes precedence; UseChargedOnActivated is checked only when it is
        /// false.
        /// </summary>
        public void AutoChargeOnActivated() {
            if (Data.UseChargeOnActivated) {
                StartCharge();
            } else if (Data.UseChargedOnActivated) {
                CompleteCharge();
            }
        }

        public void AutoExecuteOnActivated() {
            if (Data.UseExecuteOnActivated) {
                // The passive is marked charged before it is executed.
                CompleteCharge();
                ExecutePassive();
            }
        }

        public void RemoveCharge(AttackMethods attackMethod) {
            if (!UseCharge) {
                return;
            }

            if (!IsCharged) {
                return;
            }

            // Only an attack whose method matches AppliedAttackMethod uses the charge.
            if (Data.AppliedAttackMethod != attackMethod) {
                return;
            }

            if (_chargeCoroutine != null) {
                return;
            }

            // Removes a single effect per call and leaves IsCharged and ChargeCount unchanged.
            RemoveChargingFX();
            SpawnFloatyStateText();
        }

        void RemoveChargingFX() {
            if (_chargingEffects == null) {
                return;
            }

            if (_chargingEffects.Count == 0) {
                return;
            }

            XVisualEffect firstVisualEffect = _chargingEffects[0];
            firstVisualEffect.ForceDespawn();
            _chargingEffects.RemoveAt(0);
        }

        public void ClearChargingFX() {
            if (_chargingEffects != null) {
                for (int i = 0; i < _chargingEffects.Count; i++) {
                    _chargingEffects[i].ForceDespawn();
                }

                _chargingEffects.Clear();
            }
        }

        void SpawnFloatyStateText() {
            if (Data.UseChargeText) {
                if (CharacterManager.playerCharacter != null) {
                    if (CharacterManager.playerCharacter.floatyTextManager != null) {
                        CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyStateTextWithKey("ChargeAttack");
                    }
                }
            }
        }

        /// <summary>
        /// 충전을 진행한다.
        /// </summary>
        public IEnumerator ProcessCharge(float duration) {
            // Counts up from the current ChargeCount; if it already equals the maximum, the loop
            // is skipped and charging completes without waiting.
            while (ChargeCount < Data.ChargeMaxCount) {
                yield return new WaitForSeconds(duration);
                AddCharge();
            }

            CompleteCharge();
            // The counter is reset once the cycle is complete so that the next cycle starts from
            // zero.
            ChargeCount = 0;
            // Cleared before the callbacks below so that their StartCharge or RemoveCharge calls
            // are not stopped by the running-coroutine check.
            _chargeCoroutine = null;

            // Executes first and only then checks whether to charge again.
            AutoExecuteOnCharged();
            AutoChargeOnCharged();
        }

        void AutoExecuteOnCharged() {
            if (Data.AutoExecuteOnCharged) {
                ExecutePassive();
            }
        }

        void ExecutePassive() {
            // Only the first execution after a reset is delayed; if FirstChargeTime is 1.5, the
            // entity runs 1.5 seconds later, and every later call runs at once.
            if (isFirst == false) {
                isFirst = true;
                if (!Data.FirstChargeTime.IsZero()) {
                    CoroutineNextTimer(Data.FirstChargeTime, () => {
                        // TryExecute is checked again when the timer fires, not when it is
                        // scheduled.
                        if (Entity.TryExecute()) {
                            Entity.Execute();
                        }
                    });
                    return;
                }
            }

            if (Entity.TryExecute()) {
                Entity.Execute();
            }
        }

        void AutoChargeOnCharged() {
            if (Data.AutoChargeOnCharged) {
                StartCharge();
            }
        }
    }
}
