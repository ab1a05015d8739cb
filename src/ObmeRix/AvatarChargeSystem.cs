/*
 * Runs a charged attack for a character found on a parent object, with charge thresholds taken
 * from the equipped weapon or from a charge hitmark. A caller checks TryChargeStart and TryCharge,
 * then calls ExecuteCharge with the growing charge time. Each call goes through Charge, which
 * stores the time, advances animation and attack state, and fires effects once when the minimum
 * and maximum are first reached. Completion goes through CompleteCharge, either automatically at
 * the maximum or from ExecuteChargeUp on release. The reset helpers clear the per-charge flags so
 * the next charge starts again from its first call.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class AvatarChargeSystem : XBehaviour, IChargeSystem
    {
        /// <summary>
        /// Set in AutoGetComponents and again in OnInit if still null. Initialize, TryCharge,
        /// Charge and PlayResetChargeAnimation dereference it without a null check, so it must be
        /// resolved before they run.
        /// </summary>
        public Character Owner;              // 이 컴포넌트는 부모 오브젝트에서 자동으로 할당 받는다.

        /// <summary>
        /// Once true, Initialize returns at once, so hitmark values set by ChangeChargeHitmark are
        /// not overwritten by weapon data. Nothing in this class sets it back to false.
        /// </summary>
        private bool   _isChanged;           // 차지 히드마크를 변경했는가?
        /// <summary>
        /// False marks the next Charge call as the first of a charge, which is when command mana is
        /// spent.
        /// </summary>
        private bool   _isCharged;           // 채워졌는가?
        private bool   _isMinCharged;        // 최소 차지값에 도달했는가?
        private bool   _isMaxCharged;        // 최대 차지값에 도달했는가?
        private bool   _isChargeCompleted;   // 차지가 완료되었는가?

        /// <summary>
        /// Holds the time passed to the previous Charge call. The min and max checks read this
        /// stored value, not the argument of the current call.
        /// </summary>
        private float  _chargingTime;         // 차지 타임
        private float  _startValue;           // 충전이 시작되는 최소 값
        private float  _minValue;             // 최소 충전
        private float  _maxValue;             // 최대 충전
        /// <summary>
        /// Added to _maxValue in CheckChargeMaxValue. No reset method clears it, so it lasts until
        /// SetAdditionalMaxValue is called again.
        /// </summary>
        private float  _additionalMaxValue;   // 추가 최대 충전 값
        private bool   _autoCharged;          // 최대 충전 후, 자동 차지 완료
        private bool   _chargeMaxFloatyText;  // 최대 충전시 플로티 텍스트 출력

        private BuffNames _chargedBuff;       // 차지 완료 후, 지속되는 버프

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        /// <summary>
        /// Loads charge thresholds once per owner weapon. It does nothing without an attack system
        /// or after a hitmark has been applied.
        /// </summary>
        public void Initialize()
        {
            if (_isChanged)
            {
                return;
            }

            if (Owner.attackSystem == null)
            {
                return;
            }

            if (Owner.attackSystem.DataWeapon.ChargeAttack == HitmarkNames.None)
            {
                _startValue = Owner.attackSystem.DataWeapon.StartCharge;
                _minValue = Owner.attackSystem.DataWeapon.MinCharge;
                _maxValue = Owner.attackSystem.DataWeapon.MaxCharge;
                _autoCharged = Owner.attackSystem.DataWeapon.AutoCharged;
                _chargeMaxFloatyText = Owner.attackSystem.DataWeapon.ChargeMaxFloatyText;
            }
            else
            {
                ChangeChargeHitmark(Owner.attackSystem.DataWeapon.ChargeAttack);
            }

            // This runs after ChangeChargeHitmark, so the weapon's ChargeMaxBuff replaces the None
            // that the hitmark path just set.
            _chargedBuff = Owner.attackSystem.DataWeapon.ChargeMaxBuff;
        }

        #region 지원 기능

        /// <summary>
        /// 최소 충전 값을 완료 했는지 체크
        /// </summary>
        public bool CheckChargeMinValue()
        {
            return _minValue <= _chargingTime;
        }

        public bool TryChargeStart(float chargingTime)
        {
            // Mathf.Approximately treats values very close to zero as zero, so a zero charge time
            // never starts a charge.
            if (Mathf.Approximately(chargingTime, 0.0f))
            {
                // 초당 차지 값이 '0'이면 무한 차지상태이다.
                return false;
            }

            // For example, with _startValue 0.2 a time of 0.1 returns false and 0.3 returns true.
            if (_startValue > chargingTime)
            {
                // 차지가 시작되지 않았다.
                return false;
            }

            return true;
        }

        /// <summary>
        /// [플레이]를 차지할 수 있다.
        /// </summary>
        public bool TryCharge()
        {
            // All four checks must pass. Once a charge completes, it stays refused until
            // ResetCharge or ExecuteChargeUp clears _isChargeCompleted.
            if (Owner.IsBlockedState(BuffState.ChargeAttack))
            {
                // 전투 기술 사용이 차단된 상태이면 실행하지 않는다.
                return false;
            }

            if (Owner.IsDied || Owner.IsDespawned)
            {
                return false;
            }
            if (_isChargeCompleted)
            {
                // 차지가 완료된 상태
                return false;
            }

            if (!Owner.characterAnimator.TryCharge())
            {
                // 애니메이션이 차지 시작 상태가 아님, 주의 상태이다.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 차지 
        /// </summary>
        public bool ExecuteCharge(float chargingTime)
        {
            // The max check uses the time stored by the previous call. With _maxValue 1.0 and auto
            // charge on, a call with 1.1 after 0.9 only charges and stores 1.1. The next call sees
            // 1.1 >= 1.0, completes the charge and returns true.
            if (CheckChargeMaxValue())
            {
                if (CheckAutoCharged())
                {
                    CompleteCharge();
                    ResetChargeValue();             // 차지 값 초기화
                    StartRendererMaterialColor(ColorNames.BlendCharged);

                    return true;
                }

                Charge(chargingTime);
            }
            else
            {
                Charge(chargingTime);
            }

            return false;
        }

        public void ExecuteChargeUp()
        {
            // Completion runs before the flags are cleared, so a charge that already
            // auto-completed does not fire its attack a second time.
            CompleteCharge();
            PlayResetChargeAnimation();
            ResetChargeValue();             // 차지 값 초기화
            ResetChargeComplete();          // 차지 완료 상태 초기화
            ResetChargeMin();               // 차지 최소값 달성 상태 초기화
            ResetChargeMax();               // 차지 최대값 달성 상태 초기화
        }

        public void RemoveChargeBuff()
        {
        }

        /// <summary>
        /// Clears all per-charge state without firing the charged attack, then returns the animator
        /// to its pre-charge state.
        /// </summary>
        public void ResetCharge()
        {
            ResetChargeMin();               // 차지 최소값 달성 상태 초기화
            ResetChargeMax();               // 차지 최대값 달성 상태 초기화
            ResetChargeValue();             // 차지 값 초기화
            ResetChargeComplete();          // 차지 완료 상태 초기화

            PlayResetChargeAnimation();     // 애니메이션 상태를 차지 되기전 상태로 변경
        }

        /// セットチャージ追加最大値 
        public void SetAdditionalMaxValue(float chargeDuration)
        {
            // For example, _maxValue 1.5 with 0.5 here moves the max threshold to 2.0.
            _additionalMaxValue = chargeDuration;
        }

        /// <summary>
        /// 차지 타격 값으로 변경
        /// </summary>
        public void ChangeChargeHitmark(HitmarkNames hitmarkName)
        {
            // If no hitmark data is found, no field changes and _isChanged stays false, so a later
            // Initialize still loads weapon data.
            var chargeData = AssetManager.FindHitmarkDataClone(hitmarkName);
            if (chargeData != null)
            {
                _startValue = chargeData.StartCharge;
                _minValue = chargeData.MinCharge;
                _maxValue = chargeData.MaxCharge;
                _autoCharged = chargeData.AutoCharged;
                _chargeMaxFloatyText = chargeData.ChargeMaxFloatyText;
                _chargedBuff = BuffNames.None;
                _isChanged = true;
            }
        }

        public void SetChargingBuff(BuffNames buffName) { }

        #endregion

        #region 서브 기능

        protected void ResetChargeValue()
        {
            _isCharged = false;
            // With _isCharged false, the next Charge call is treated as the start of a new charge.
            _chargingTime = 0;
        }

        protected void ResetChargeComplete()
        {
            _isChargeCompleted = false;
        }

        protected void PlayResetChargeAnimation()
        {
            Owner.characterAnimator.AnimationResetCharge();
        }

        protected void ResetChargeMin()
        {
            _isMinCharged = false;
        }
        protected void ResetChargeMax()
        {
            _isMaxCharged = false;
        }

        #region 마나 비용

        /// <summary>
        /// 공격은 마나를 사용하나요? (마나 비용이 0보다 크면 사용합니다.)
        /// </summary>
        protected bool CheckUseMana()
        {
            // Returns false when there is no attack system or no ChargeAttack entity, so a missing
            // entity counts as no mana cost.
            if (Owner.attackSystem != null)
            {
                AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.ChargeAttack);
                if (attackEntity != null)
                {
                    return attackEntity.GetManaCost() > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 마나 비용을 발생시킨다. 플레이어만 실행한다.
        /// </summary>
        protected bool TryUseMana()
        {
            if (Owner.attackSystem != null)
            {
                AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.ChargeAttack);
                if (attackEntity != null)
                {
                    return attackEntity.TryManaCost();
                }
            }
            return false;
        }

        #endregion

        #region 지휘력 소모량

        /// <summary>
        /// 충분한 지휘력을 보유 했나요?
        /// </summary>
        protected bool TryUseCommandMana()
        {
            // A missing ChargeAttack entity passes, while a missing attack system fails.
            if (Owner.attackSystem != null)
            {
                AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.ChargeAttack);
                if (attackEntity != null)
                {
                    return attackEntity.TryCommandManaCost();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 지휘력을 사용한다.
        /// </summary>
        protected void UseCommandMana()
        {
            if (Owner.attackSystem != null)
            {
                AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.ChargeAttack);
                if (attackEntity != null)
                {
                    attackEntity.UseCommandManaCost();
                }
            }
        }

        #endregion

        /// <summary>
        /// 자동 차지가 발동되는지 체크
        /// </summary>
        protected bool CheckAutoCharged()
        {
            // Requires both the max threshold and the auto flag, so it is never true below the
            // max.
            return CheckChargeMaxValue() && _autoCharged;
        }

        /// <summary>
        /// 최대 충전 값을 완료 했는지 체크
        /// </summary>
        protected bool CheckChargeMaxValue()
        {
            // The threshold is inclusive. A stored time exactly equal to the sum counts as max
            // charged.
            var maxValue = _maxValue + _additionalMaxValue;
            return _chargingTime >= maxValue;
        }

        protected void Charge(float chargingTime)
        {
            if (!_isCharged)
            {
                // Spends command mana only on the first call after a value reset.
                UseCommandMana();
            }

            if (!_isMinCharged)
            {
                // Reads the stored time from the previous call, so the min color change shows one
                // call after the minimum is crossed.
                if (CheckChargeMinValue())
                {
                    StartRendererMaterialColor(ColorNames.BlendCharge);
                    _isMinCharged = true;
                }
            }

            _chargingTime = chargingTime;
            _isCharged = true;

            PlayChargeAnimation();

            if (Owner.attackSystem != null)
            {
                Owner.attackSystem.DoCharge(chargingTime);
            }

            // This check runs after the new time is stored. _isMaxCharged keeps the text and color
            // to once per charge until ResetChargeMax.
            if (CheckChargeMaxValue())
            {
                if (_isMaxCharged == false)
                {
                    SpawnChargeMaxFloatyText();
                    StartRendererMaterialColor(ColorNames.BlendCharged);
                    _isMaxCharged = true;
                }
            }
        }

        protected void CompleteCharge()
        {
            // The flag makes completion fire the attack animation and buff at most once per
            // charge.
            if (!_isChargeCompleted)
            {
                PlayChargeAttackAnimation();
                InsertChargeBuff();

                _isChargeCompleted = true;
            }
        }

        #region 트리거 

        protected void PlayChargeAnimation()
        {
            if (Owner != null && Owner.characterAnimator != null)
            {
                Owner.characterAnimator.AnimationCharge();
            }
        }

        protected void PlayChargeAttackAnimation()
        {
            if (Owner != null && Owner.characterAnimator != null)
            {
                Owner.characterAnimator.AnimationChargeAttack();
            }
        }

        protected void InsertChargeBuff()
        {
            // A None buff is skipped, which happens for example when a hitmark set it and no
            // weapon buff replaced it.
            if (_chargedBuff == BuffNames.None)
            {
                return;
            }

            Owner.buffSystem.Insert(_chargedBuff);
        }

        protected void SpawnChargeMaxFloatyText()
        {
            if (_chargeMaxFloatyText)
            {
                // The max text shows only when enabled and auto charge is off.
                if (!_autoCharged)
                {
                    if (Owner != null && Owner.floatyTextManager != null)
                    {
                        Owner.floatyTextManager.SpawnFloatyStateTextWithKey("ChargeMax");
                    }
                }
            }
        }

        protected void StartRendererMaterialColor(ColorNames colorName)
        {
            if (Owner != null && Owner.characterRenderer != null)
            {
                Owner.characterRenderer.StartMaterialColor(colorName);
            }
        }

        #endregion

        #endregion 서브 기능
    }
}
