/*
 * Holds the projectiles an owner has fired with skill attack methods, so they can all be ended
 * early together. Register and Unregister ignore attacks that are not skills.
 * ForceDestroySkillProjectile makes each tracked projectile return, then destroys it and empties
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class ProjectileTraceSystem : XBehaviour
    {
        public Character Owner;

        public List<Projectile> SkillProjectiles = new List<Projectile>();

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }
        }

        public void RegisterProjectile(Projectile projectile, AttackMethods attackMethod)
        {
            if (projectile == null)
            {
                return;
            }

            if (!attackMethod.IsSkill())
            {
                return;
            }

            // Each projectile is stored once, whatever the number of registrations.
            if (!SkillProjectiles.Contains(projectile))
            {
                SkillProjectiles.Add(projectile);
            }
        }

        public void UnregisterProjectile(Projectile projectile, AttackMethods attackMethod)
        {
            // An attack method that is not a skill is ignored here too, so removal needs the same
            // attack method that was used to register.
            if (!attackMethod.IsSkill())
            {
                return;
            }

            if (SkillProjectiles.Contains(projectile))
            {
                SkillProjectiles.Remove(projectile);
            }
        }

        public bool ForceDestroySkillProjectile()
        {
            // Returns true only if there was at least one projectile to end; an empty list leaves
            // everything unchanged and returns false.
            if (SkillProjectiles != null && SkillProjectiles.Count > 0)
            {
                for (int i = 0; i < SkillProjectiles.Count; i++)
                {
                    SkillProjectiles[i].ForceApplyReturn();
                    SkillProjectiles[i].Destroy();
                }

                SkillProjectiles.Clear();
                return true;
            }

            return false;
        }
	}
}
