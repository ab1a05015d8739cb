/*
 * Skill system variant whose mana check always passes and which never spends mana.
 */
using UnityEngine;

namespace ObmeRix
{
    public class AvatarSkillSystem : SkillSystem
    {
        public override bool TryUseMana()
        {
            return true;
        }

        public override void UseMana()
        {
        }
    }
}
