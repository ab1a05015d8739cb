/*
 * Shows the loaded ammo of an attack on its cooldown progress bar: no ammo text when nothing is
 * loaded, the localized "Infinity" string at 999 or more, otherwise the remaining count, red below
 * one and white from one up.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    // 탄약 개체
    public class AmmoEntity : XAmmoEntity
    {
        // 탄약 장전량을 갱신한다. - Infinity, 무한대 기호
        public override void SetAmmoText()
        {
            // Both guards return quietly, leaving the bar's text as it was.
            if (AttackEntity == null)
            {
                return;
            }

            if (AttackEntity.CooldownProgressBar == null)
            {
                return;
            }

            // 탄약이 0이라서 미표시
            if (LoadedAmmos == 0)
            {
                AttackEntity.CooldownProgressBar.SetAmmoText(null); // set null
                AttackEntity.CooldownProgressBar.ResetCountText();
            }
            // 999 이상은 무한대로 표시
            else if (LoadedAmmos >= 999)
            {
                AttackEntity.CooldownProgressBar.SetAmmoText(JsonDataManager.FindStringClone("Infinity"));
                AttackEntity.CooldownProgressBar.ResetCountText();
            }
            else
            {
                AttackEntity.CooldownProgressBar.SetAmmoText(null); // set null
                // LoadedAmmos only picks the display mode; the number shown is _remainingAmmos, so
                // with LoadedAmmos 6 and _remainingAmmos 0 the bar shows a red 0.
                AttackEntity.CooldownProgressBar.SetCountText(_remainingAmmos.ToString());

                if (_remainingAmmos < 1)
                {
                    AttackEntity.CooldownProgressBar.SetCountTextColor(Color.red);
                }
                else
                {
                    AttackEntity.CooldownProgressBar.SetCountTextColor(Color.white);
                }
            }
        }
    }
}
