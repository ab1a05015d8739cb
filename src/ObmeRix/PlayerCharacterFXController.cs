/*
 * Maps a weapon's skill to an effect type played with the weapon core's variant through
 * SpawnWeaponCoreFX. Weapons not listed spawn nothing, and the base player-only check still
 * applies.
 */
namespace ObmeRix
{
    /// <summary>
    /// 플레이어 캐릭터 이펙트 컨트롤러
    /// </summary>
    public class PlayerCharacterFXController : CharacterFXController
    {
        public override void SpawnSkillFX(WeaponNames weaponName)
        {
            switch (weaponName)
            {
                case WeaponNames.Gun:
                    SpawnWeaponCoreFX(CharacterFXTypes.GunSKillFire);
                    break;

                case WeaponNames.Chainsaw:
                    SpawnChainsawSkillFX();
                    break;

                case WeaponNames.Blade:
                    SpawnWeaponCoreFX(CharacterFXTypes.BladeSkill);
                    break;
            }
        }

        private void SpawnChainsawSkillFX()
        {
            // Enhancements are checked in a fixed priority: ChainRake, then TopBlade, then
            // Riptide. The plain chainsaw skill effect is used when none of them is owned.
            if (GameApp.data.enhance.Contains(EnhanceNames.ChainRake))
            {
                SpawnWeaponCoreFX(CharacterFXTypes.ChainRake);
            }
            else if (GameApp.data.enhance.Contains(EnhanceNames.TopBlade))
            {
                SpawnWeaponCoreFX(CharacterFXTypes.TopBlade);
            }
            else if (GameApp.data.enhance.Contains(EnhanceNames.Riptide))
            {
                SpawnWeaponCoreFX(CharacterFXTypes.Riptide);
            }
            else
            {
                SpawnWeaponCoreFX(CharacterFXTypes.ChainsawSkill);
            }
        }
    }
}
