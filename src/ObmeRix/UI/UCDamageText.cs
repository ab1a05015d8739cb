/*
 * Shows the base damage of a weapon's first normal attack or first skill attack, picked by Type.
 * It refreshes on start and on every enable from the player's current weapon in GameApp.data.
 * Setup can also be called directly for any weapon.
 */
namespace ObmeRix.UI
{
    public class UCDamageText : UCBaseText
    {
        public enum Types
        {
            NormalAttack = 0,
            SkillAttack,
        }
        public Types Type;

        protected override void OnStart()
        {
            base.OnStart();

            Setup(GameApp.data.weapon.CurrentWeaponName);
        }

        protected override void OnEnabled()
        {
            base.OnEnabled();

            Setup(GameApp.data.weapon.CurrentWeaponName);
        }

        public void Setup(WeaponNames weaponName)
        {
            // When there is no player, no attack system or no weapon entity, control falls through
            // to ResetText and the label is cleared.
            if (CharacterManager.playerCharacter != null && CharacterManager.playerCharacter.attackSystem != null)
            {
                // The weapon data is loaded into the attack system first so that FindWeaponEntity
                // can find it.
                CharacterManager.playerCharacter.attackSystem.LoadWeaponData(weaponName);

                WeaponEntity weaponData = CharacterManager.playerCharacter.attackSystem.FindWeaponEntity(weaponName);
                if (weaponData != null)
                {
                    switch (Type)
                    {
                        case Types.NormalAttack:
                            // Index 0 picks the first attack of that kind, and its DefaultDamage
                            // is shown as a plain integer.
                            AttackEntity normalAttackData = weaponData.GetAttackEntity(CharacterAttackTypes.Attack, 0);
                            SetText(normalAttackData.DefaultDamage.ToString());
                            break;

                        case Types.SkillAttack:
                            AttackEntity skillAttackData = weaponData.GetAttackEntity(CharacterAttackTypes.Skill, 0);
                            SetText(skillAttackData.DefaultDamage.ToString());
                            break;
                    }

                    RefreshFont();

                    return;
                }
            }

            ResetText();
        }
    }
}
