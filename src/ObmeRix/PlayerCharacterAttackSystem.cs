/*
 * Player attack system that sets up attack orders from weapon data. It also shows a cooldown
 * warning whenever a base cooldown check returns true.
 */
namespace ObmeRix
{
    public class PlayerCharacterAttackSystem : AttackSystem
    {
        public void ApplyData()
        {
            RefreshMaxAttackOrder();
            // The highest dash order is the last index of DashAttack; 3 dash attacks give 2, and
            // an empty array gives -1.
            SetMaxDashOrder(DataWeapon.DashAttack.Length - 1);
            Owner.ResetAttackOrder();
        }

        public override bool CheckSkillCooldown()
        {
            // When the base check returns true, a Cooldown warning text is spawned before passing
            // that result on.
            if (base.CheckSkillCooldown())
            {
                SpawnFloatyWarningText();
                return true;
            }
            return false;
        }

        public override bool CheckSubWeaponCooldown()
        {
            if (base.CheckSubWeaponCooldown())
            {
                SpawnFloatyWarningText();
                return true;
            }
            return false;
        }

        private void SpawnFloatyWarningText()
        {
            // The warning is skipped when there is no owner or no text manager, and the cooldown
            // result is unchanged.
            if (Owner != null && Owner.floatyTextManager != null)
            {
                Owner.floatyTextManager.SpawnFloatyWarningText(WarningTypes.Cooldown);
            }
        }
    }
}
