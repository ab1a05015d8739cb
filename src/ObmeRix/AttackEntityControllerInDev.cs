/*
 * Connects one AttackEntity to the live scene so it can be fired outside normal combat. Activate
 * initializes the entity, then chooses its owner and target by weapon type, then activates it.
 * Hitmark data is looked up lazily by the entity's HitmarkTID. The hitmark's ProjectileName then
 * selects the projectile data that CheckMotion compares against.
 */
using ObmeRix.Data;
using UnityEngine;


namespace ObmeRix
{
    public class AttackEntityControllerInDev : XBehaviour
    {
        /// <summary>
        /// Layer given to VitalManager.FindInWorld; the vital found there is the owner for monster
        /// weapons and the target otherwise.
        /// </summary>
        private const int TargetVitalLayer = 12;

        public AttackEntity Entity;

        private HitmarkAssetData hitmarkData;
        private HitmarkAssetData Data
        {
            get
            {
                // Data is reloaded whenever the cache is null or named None, so a failed lookup is
                // tried again on the next access.
                if (hitmarkData == null || hitmarkData.Name == HitmarkNames.None)
                {
                    LoadHitmarkData();
                }
                return hitmarkData;
            }
        }

        private ProjectileData projectileData;


        /// <summary>
        /// True only when the projectile has a motion type and the request is None (meaning any) or
        /// an exact match. A projectile whose motion is None never passes, whatever is requested.
        /// </summary>
        public bool CheckMotion(ProjectileMotionTypes motion)
        {
            // Projectile data is looked up again on every call.
            LoadProjectileData();

            if (projectileData != null && projectileData.MotionType != ProjectileMotionTypes.None)
            {
                if (motion == ProjectileMotionTypes.None)
                {
                    return true;
                }
                else if (projectileData.MotionType == motion)
                {
                    return true;
                }
            }
            return false;
        }

        public void Activate()
        {
            if (Entity != null)
            {
                Entity.Initialize();

                // The roles swap by weapon type: for a monster weapon the layer vital owns the
                // attack and the player's vital is hit. Otherwise the player owns it and the layer
                // vital is hit.
                if (Data.Weapon.IsMonsterWeapon())
                {
                    Vital vital = VitalManager.Instance.FindInWorld(TargetVitalLayer);
                    if (vital != null)
                    {
                        Entity.SetOwner(vital.Owner);
                    }
                    if (CharacterManager.playerCharacter != null)
                    {
                        Entity.AddTarget(CharacterManager.playerCharacter.MyVital);
                    }
                }
                else
                {
                    if (CharacterManager.playerCharacter != null)
                    {
                        Entity.SetOwner(CharacterManager.playerCharacter);
                    }
                    Vital vital = VitalManager.Instance.FindInWorld(TargetVitalLayer);
                    if (vital != null)
                    {
                        Entity.AddTarget(vital);
                    }
                }

                Entity.Activate();
            }
        }

        private void LoadHitmarkData()
        {
            if (Entity != null)
            {
                hitmarkData = AssetManager.FindHitmarkData(Entity.HitmarkTID);
            }
        }

        /// <summary>
        /// If hitmark data is missing or named None, projectileData keeps its previous value.
        /// </summary>
        private void LoadProjectileData()
        {
            if (Data != null && Data.Name != HitmarkNames.None)
            {
                projectileData = JsonDataManager.FindProjectileDataClone(Data.ProjectileName);
            }
        }
    }
}
