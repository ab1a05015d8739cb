/*
 * Collects the CharacterVFX and CharacterSFX components under this object into two lookups keyed
 * by effect type. It then plays or stops them by type when animation events, skills or other code
 * ask for it. The spawn overloads pass facing, grounded state and a variant index through to the
 * effect components. When no facing is given, the owner's current facing is used. The index
 * variants can derive the index from the equipped weapon core's type. OnInit has to run before any
 * spawn call, since the lookups are empty until then and unknown types are silently ignored.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObmeRix
{
    public class CharacterFXController : XBehaviour
    {
        public Character Owner;

        /// <summary>
        /// Holds one component per effect type. When several children share a type, the first one
        /// returned by GetComponentsInChildren wins and later ones are skipped.
        /// </summary>
        private Dictionary<CharacterFXTypes, CharacterVFX> _visualEffects = new Dictionary<CharacterFXTypes, CharacterVFX>();
        private Dictionary<CharacterFXTypes, CharacterSFX> _soundEffects = new Dictionary<CharacterFXTypes, CharacterSFX>();

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        public override void AutoSetting()
        {
            CharacterVFX[] vfxArray = GetComponentsInChildren<CharacterVFX>();
            for (int i = 0; i < vfxArray.Length; i++)
            {
            }

            CharacterSFX[] sfxArray = GetComponentsInChildren<CharacterSFX>();
            for (int i = 0; i < sfxArray.Length; i++)
            {
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            // Registration happens here at runtime. The ContainsKey guard both keeps the first
            // match per type and lets OnInit run again without throwing on duplicate keys.
            CharacterVFX[] vfxArray = GetComponentsInChildren<CharacterVFX>();
            for (int i = 0; i < vfxArray.Length; i++)
            {
                if (!_visualEffects.ContainsKey(vfxArray[i].EffectType))
                {
                    _visualEffects.Add(vfxArray[i].EffectType, vfxArray[i]);
                }
            }

            CharacterSFX[] sfxArray = GetComponentsInChildren<CharacterSFX>();
            for (int i = 0; i < sfxArray.Length; i++)
            {
                if (!_soundEffects.ContainsKey(sfxArray[i].EffectType))
                {
                    _soundEffects.Add(sfxArray[i].EffectType, sfxArray[i]);
                }
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Animation Event
        //---------------------------------------------------------------------------------------------------

        private void OnAnimationEventVFX(CharacterFXTypes FXType)
        {
            // Plays both the visual and the sound registered for the type given by the event.
            SpawnFX(FXType);
        }

        private void OnAnimationEventCoreVFX(CharacterFXTypes FXType)
        {
            // The index defaults to 0 when no weapon core is equipped. Otherwise it is the integer
            // value of the weapon core's type, which selects the prefab and sound variant.
            int index = 0;
            if (GameApp.data.core.Contains(CoreAttackMethods.Weapon))
            {
                index = GameApp.data.core.Find(CoreAttackMethods.Weapon).GetCoreType().Enum32ToInt();
            }

            SpawnFXWithIndex(FXType, index);
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        public void SpawnFX(CharacterFXTypes FXType)
        {
            SpawnVFX(FXType);
            SpawnSFX(FXType);
        }

        public void SpawnFXWithFacing(CharacterFXTypes FXType, bool facingRight)
        {
            // Facing is overridden for the visual only, and the sound plays variant 0.
            SpawnVFX(FXType, facingRight);
            SpawnSFX(FXType);
        }

        public void SpawnFXWithIndex(CharacterFXTypes FXType, int index)
        {
            SpawnVFX(FXType, index);
            SpawnSFX(FXType, index);
        }

        public void SpawnFXWithFacingAndIndex(CharacterFXTypes FXType, bool facingRight, int index)
        {
            // The index reaches only the visual; the sound always plays variant 0.
            SpawnVFX(FXType, facingRight, index);
            SpawnSFX(FXType);
        }

        public void SpawnWeaponCoreFX(CharacterFXTypes FXType)
        {
            // Core-based variants apply only to player characters. For any other owner, or no
            // owner, nothing spawns at all.
            if (Owner == null)
            {
                return;
            }

            if (Owner is PlayerCharacter == false)
            {
                return;
            }

            // Same index rule as OnAnimationEventVFX. A null Find result also leaves the index at
            // 0.
            int index = 0;
            if (GameApp.data.core.Contains(CoreAttackMethods.Weapon))
            {
                Data.XCore xcore = GameApp.data.core.Find(CoreAttackMethods.Weapon);
                if (xcore != null)
                {
                    index = xcore.GetCoreType().Enum32ToInt();
                }
            }

            SpawnFXWithIndex(FXType, index);
        }

        public void DespawnFX(CharacterFXTypes FXType)
        {
            DespawnVFX(FXType);
            DespawnSFX(FXType);
        }

        public void SpawnVFX(CharacterFXTypes FXType)
        {
            if (_visualEffects.ContainsKey(FXType))
            {
                // With no owner, the component's parameterless overload is used instead. It
                // derives facing from its own world scale and treats the character as not
                // grounded.
                if (Owner != null)
                {
                    _visualEffects[FXType].SpawnVFX(Owner.FacingRight, Owner.collisionController.IsGrounded, 0);
                }
                else
                {
                    _visualEffects[FXType].SpawnVFX();
                }
            }
        }

        public void SpawnVFX(CharacterFXTypes FXType, bool facingRight)
        {
            if (_visualEffects.ContainsKey(FXType))
            {
                // This overload and the two below read Owner's grounded state, so they require
                // Owner to be resolved.
                _visualEffects[FXType].SpawnVFX(facingRight, Owner.collisionController.IsGrounded, 0);
            }
        }

        public void SpawnVFX(CharacterFXTypes FXType, int index)
        {
            if (_visualEffects.ContainsKey(FXType))
            {
                _visualEffects[FXType].SpawnVFX(Owner.FacingRight, Owner.collisionController.IsGrounded, index);
            }
        }

        public void SpawnVFX(CharacterFXTypes FXType, bool facingRight, int index)
        {
            if (_visualEffects.ContainsKey(FXType))
            {
                _visualEffects[FXType].SpawnVFX(facingRight, Owner.collisionController.IsGrounded, index);
            }
        }

        public void SpawnSFX(CharacterFXTypes FXType)
        {
            if (_soundEffects.ContainsKey(FXType))
            {
                // Variant 0 is the default sound.
                _soundEffects[FXType].Play(0);
            }
        }

        public void SpawnSFX(CharacterFXTypes FXType, int index)
        {
            if (_soundEffects.ContainsKey(FXType))
            {
                _soundEffects[FXType].Play(index);
            }
        }

        // 비주얼 이펙트 디스폰
        public void DespawnVFX(CharacterFXTypes FXType)
        {
            if (_visualEffects.ContainsKey(FXType))
            {
                // What this stops depends on each entry's UseCustomDespawn setting (see
                // ConditionVFX.DespawnVFX).
                _visualEffects[FXType].DespawnFX();
            }
        }

        // 사운드 이펙트 디스폰 
        public void DespawnSFX(CharacterFXTypes FXType)
        {
            if (_soundEffects.ContainsKey(FXType))
            {
                _soundEffects[FXType].Stop();
            }
        }

        // 모든 이펙트 디스폰 
        public void Clear()
        {
            // The keys are copied before iterating. Only types with a registered visual are
            // visited, so a sound whose type has no visual is not stopped here.
            List<CharacterFXTypes> typeList = _visualEffects.Keys.ToList();
            for (int i = 0; i < typeList.Count; i++)
            {
                DespawnFX(typeList[i]);
            }
        }

        /// <summary>
        /// The base version spawns nothing; PlayerCharacterFXController overrides it to choose an
        /// effect by weapon.
        /// </summary>
        public virtual void SpawnSkillFX(WeaponNames weaponName)
        {
        }
    }
}
