/*
 * Converts the current stage difficulty into buffs on the owning character's buff system, choosing
 * the buffs by character type. Owner is taken from the parent hierarchy in OnInit when it is not
 * already assigned. Initialize therefore has to run after OnInit and after the owner's buff system
 * exists, because it returns silently when either is missing. It also returns without doing
 * anything at difficulty 0.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CharacterDifficultySystem : XBehaviour
    {
        public Character Owner;

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 현재 스테이지의 설정된 난이도
        /// </summary>
        public void Initialize()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            // Any non-zero difficulty reaches the buff inserts below. Each insert passes the
            // difficulty value, or for max health the part of it above 10, as the third argument.
            int difficulty = GameApp.data.stage.GetDifficulty();

            if (difficulty == 0)
            {
                return;
            }

            // Only the excess over 10 feeds max health. For example, difficulty 13 inserts the
            // health buff with 3, while difficulty 10 inserts no health buff at all.
            if (difficulty > 10)
            {
                Owner.buffSystem.Insert(BuffNames.StageDifficultyMaxHealth, 1, difficulty - 10);
            }

            // Character types not listed here get no type-specific buffs, only the health buff
            // when difficulty is above 10.
            switch (Owner.Type)
            {
                case CharacterTypes.Monster:
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyAmountOfGemDropped, 1, difficulty);
                    break;
                case CharacterTypes.Elite:
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyAmountOfGemDropped, 1, difficulty);
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyEliteAttackDamage, 1, difficulty);
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyAmountOfCoinDropped, 1, difficulty);
                    break;
                // MidBoss falls through to Boss, so both get the same three buffs.
                case CharacterTypes.MidBoss:
                case CharacterTypes.Boss:
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyAmountOfGemDropped, 1, difficulty);
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyBossAttackDamage, 1, difficulty);
                    Owner.buffSystem.Insert(BuffNames.StageDifficultyAmountOfChipDropped, 1, difficulty);
                    break;
            }
        }
    }
}
