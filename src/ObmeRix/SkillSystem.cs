/*
 * Decides whether the owner may use a skill, starts it, and controls the window in which it can be
 * cancelled. SetUp loads the cancel settings from hitmark data. Skill then closes the cancel
 * window for cancelDelayTime, and after that CancelSkill can stop the skill while it is still
 * playing.
 */
using System.Collections;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class SkillSystem : XBehaviour
    {
        public Character Owner;
        private bool useCancel;
        private bool isWaitCancel;
        private float cancelDelayTime;

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        public void OnSpawn()
        {
        }

        /// <summary>
        /// If no hitmark data is found, the earlier cancel settings stay in effect.
        /// </summary>
        public void SetUp(HitmarkNames hitmarkName)
        {
            HitmarkAssetData hitmarkData = AssetManager.FindHitmarkDataClone(hitmarkName);
            if (hitmarkData != null)
            {
                useCancel = hitmarkData.UseCancel;
                cancelDelayTime = hitmarkData.CancelDelayTime;
            }
        }

        public bool TrySkill()
        {
            // Checks run from cheapest to costliest. The mana check comes last, so its floating
            // text appears only when every other check has passed.
            if (Owner.IsBlockedState(BuffState.Skill))
            {
                return false;
            }

            if (Owner.characterAnimator.TrySkill() == false)
            {
                return false;
            }

            // A true result from CheckSkillCooldown blocks the skill.
            if (Owner.attackSystem.CheckSkillCooldown())
            {
                return false;
            }

            // Only checks that mana is sufficient; UseMana spends it separately.
            if (TryUseMana() == false)
            {
                return false;
            }

            return true;
        }

        public bool TryCancelSkill()
        {
            if (useCancel && !isWaitCancel && Owner.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Skill))
            {
                return true;
            }

            return false;
        }

        public virtual bool TryUseMana()
        {
            if (Owner == null)
            {
                return false;
            }

            if (Owner.attackSystem == null)
            {
                return false;
            }

            AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);

            if (attackEntity != null)
            {
                return attackEntity.TryManaCostWithFloatyText();
            }
            // An owner without a skill attack entity uses skills for free.
            return true;
        }

        public virtual void UseMana()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.attackSystem == null)
            {
                return;
            }

            AttackEntity attackEntity = Owner.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);

            if (attackEntity != null)
            {
                attackEntity.UseManaCost();
            }
        }

        public void Skill()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.characterAnimator != null)
            {
                Owner.characterAnimator.AnimationSkill();
            }

            if (Owner.characterRenderer != null)
            {
                Owner.characterRenderer.StartBlendColor(ColorNames.BlendSkillAttack);
            }

            Owner.ResetAttackOrder();
            // Example: with cancelDelayTime 0.3, a cancel becomes possible 0.3 seconds after
            // Skill, provided the skill animation is still playing.
            StartXCoroutine(ProcessCancel());
        }

        /// <summary>
        /// Unlike TryCancelSkill, this does not check whether the skill animation is playing.
        /// </summary>
        public void CancelSkill()
        {
            if (useCancel && !isWaitCancel)
            {
                if (Owner.attackSystem != null)
                {
                    Owner.attackSystem.StopSkillAttackAll();
                }

                if (Owner.characterAnimator != null)
                {
                    Owner.characterAnimator.RemovePlayingAnimation(PlayingAnimationStates.Skill);
                    Owner.characterAnimator.AnimationIdle();
                }

                // Removes the PlayerSkill buff only if present.
                if (Owner.buffSystem.ContainsKey(BuffNames.PlayerSkill))
                {
                    Owner.buffSystem.Remove(BuffNames.PlayerSkill);
                }
            }
        }

        private IEnumerator ProcessCancel()
        {
            // Blocks cancelling until the delay has passed.
            isWaitCancel = true;

            yield return new WaitForSeconds(cancelDelayTime);

            isWaitCancel = false;
        }
    }
}
