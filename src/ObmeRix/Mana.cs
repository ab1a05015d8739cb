/*
 * Mana pool of a character, built on VitalItem's current and max values and its progress bar.
 * TryUse only checks whether a stat-adjusted cost is affordable, Use spends that cost after a
 * random free-use roll, and Recovery adds mana back with clamping. Both spending and recovering
 * animate the bar and send PLAYER_CHARACTER_MANA_VALUE_CHANGED.
 */
using UnityEngine;

namespace ObmeRix
{
    public class Mana : VitalItem
    {
        private const string VFXName = "fx_recovery_mana";

        /// <summary>
        /// Bar animations are cleared before the saved CurrentMana is loaded; SetCurrentValue
        /// ignores that value while Max is still 0.
        /// </summary>
        public override void SaveOrLoad()
        {
            ResetProgressBar();

            SetCurrentValue(GameApp.data.vital.CurrentMana);

            if (TrySpawnProgressBar())
            {
                SpawnProgressBar();
            }

            RefreshProgressBar();
        }

        public override void ResetValue(bool resetCurrent = false)
        {
            // The base call refills Current to Max when it is 0 or resetCurrent is set; the event
            // goes out only for a nonzero maximum.
            base.ResetValue(resetCurrent);

            if (maxValue != 0)
            {
                GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED);
            }
        }

        #region Use

        /// <summary>
        /// Checks affordability without spending: zero cost passes, otherwise the stat-adjusted
        /// cost is compared with Current, and the infinite-mana option passes anything.
        /// </summary>
        public virtual bool TryUse(int useMana)
        {
            if (useMana == 0)
            {
                return true;
            }

            int newMana = CalculateUseMana(useMana);

            if (Current >= newMana)
            {
                return true;
            }

            if (GameOption.UseManaInfinity)
            {
                return true;
            }

            return false;
        }

        public bool TryUseWithFloatyText(int useMana)
        {
            if (TryUse(useMana) == false)
            {
                if (Owner != null && Owner.floatyTextManager != null)
                {
                    Owner.floatyTextManager.SpawnFloatyWarningText(WarningTypes.ManaCost);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the pool ends at 0. A free-use roll or a zero cost returns false
        /// with no change and no event. The roll comes first, so it draws a random number even for
        /// a zero cost.
        /// </summary>
        public virtual bool Use(int useMana)
        {
            if (TryFreeUse())
            {
                // 마나를 사용 하지 않았습니다.
                return false;
            }

            if (useMana == 0)
            {
                return false;
            }

            int newMana = CalculateUseMana(useMana);

            // Clamped to 0..maxValue, so a cost larger than Current empties the pool instead of
            // going negative.
            int value = Mathf.Clamp(Current - newMana, 0, maxValue);
            Current = value;
            DecreaseProgressBar(Current);

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED);

            return Current <= 0;
        }

        /// <summary>
        /// A missing Owner or stat, or a stat still at its default value, means no free use.
        /// </summary>
        private bool TryFreeUse()
        {
            if (Owner != null)
            {
                CharacterStat manaFreeRate = Owner.statSystem.Find(StatNames.ManaFreeRate);
                if (manaFreeRate != null && manaFreeRate.IsDefaultValue == false)
                {
                    if (RandomEx.GetFloatValue() < manaFreeRate.Value)
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Adds the flat ManaFixedConsumption first, then scales by 1 minus ManaConsumption, floors
        /// at 0 and rounds. For example, a cost of 10 with fixed +2 and consumption 0.25 gives
        /// (10+2)*0.75 = 9. Without an Owner the raw cost is returned.
        /// </summary>
        private int CalculateUseMana(int useMana)
        {
            if (Owner != null)
            {
                CharacterStat manaConsumption = Owner.statSystem.Find(StatNames.ManaConsumption);
                CharacterStat manaFixedConsumption = Owner.statSystem.Find(StatNames.ManaFixedConsumption);

                float newMana = useMana;

                // 마나 고정 소모 증감량을 더합니다.
                if (manaFixedConsumption != null && manaFixedConsumption.IsDefaultValue == false)
                {
                    newMana = newMana + manaFixedConsumption.Value;
                }

                // 마나 소모 증감량을 곱합니다.
                if (manaConsumption != null && manaConsumption.IsDefaultValue == false)
                {
                    newMana = newMana * (1f - manaConsumption.Value);
                }

                // 마나 소모량은 음수가 될 수 없습니다.
                newMana = Mathf.Max(newMana, 0f);
                return Mathf.RoundToInt(newMana);
            }
            return useMana;
        }

        #endregion // Use

        #region Recovery

        public bool TryRecovery()
        {
            return Current < Max;
        }

        /// <summary>
        /// The bar animation reads the old Current before it is overwritten, so it grows from the
        /// previous amount to the clamped result.
        /// </summary>
        public virtual void Recovery(int value)
        {
            int result = Mathf.Clamp(Current + value, 0, maxValue);

            IncreaseProgressBar(Current, result);
            Current = result;

            GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED);
        }

        public void SpawnRecoveryVFX()
        {
            ResourcesManager.SpawnVFX(VFXName, this.transform, Owner.FacingRight);
        }

        public void SpawnFloatyText(int value)
        {
            // 스폰된 VFX가 이펙트가 재생되는 도중에 파괴될 수 있기 때문에, VFX 대신 FloatyText 플로티 텍스트를 스폰합니다.
            if (Owner != null)
            {
                XFloatyTextManager.Instance.SpawnDamage(value, FloatyTextTypes.Mana, Owner.HUDPoint);
            }
            else
            {
                XFloatyTextManager.Instance.SpawnDamage(value, FloatyTextTypes.Mana, this.transform);
            }
        }

        #endregion // Recovery
    }
}
