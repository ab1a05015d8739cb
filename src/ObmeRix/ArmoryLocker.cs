/*
 * Shows a weapon locker that belongs to one character and lets the player buy its weapon, equip it
 * and then choose a passive for it. At start-up the locker hides itself for other characters.
 * Otherwise it sets animator floats and the interaction text from owned-weapon, equipped-weapon
 * and tutorial data, and it locks with a price prompt when the weapon is not owned. An interaction
 * first goes through TryOperate, which handles buying while locked; Operate then equips the weapon
 * or, if it is already equipped, opens the passive-selection dialog. When the player switches away
 * from this weapon, the weapon-changed event rolls the locker back to its equip state, and a
 * weapon details panel is shown while the player is inside the sensor.
 */
using ObmeRix.Audio;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    public class ArmoryLocker : MapObject
    {
        public CharacterNames Character;
        public WeaponNames LockedWeapon;
        /// <summary>
        /// AutoSetting fills this with the enum name of LockedWeapon and leaves it as is when the
        /// weapon is None.
        /// </summary>
        public string LockedWeaponString;

        /// <summary>
        /// Optional; when set, equipping here also swaps the player character for one carrying the
        /// new weapon.
        /// </summary>
        public PlayerCharacterSpawner PlayerCharacterSpawner;

        public SpriteRenderer LockedBackRenderer;
        public SpriteRenderer LockedWeaponRenderer;
        public SpriteRenderer BackRenderer;
        public SpriteRenderer WeaponRenderer;
        public SpriteRenderer WeaponPassiveRenderer;
        public SpriteRenderer MonitorRenderer;

        public Transform DetailsPoint;
        /// <summary>
        /// The details panel currently shown, or null; at most one exists, because
        /// SpawnUIWeaponDetails spawns only when this is null.
        /// </summary>
        private UIWeaponDetails details;
        /// <summary>
        /// Seconds to wait before the interaction reappears after buying, and between opening the
        /// locker and the forced equip animation.
        /// </summary>
        private const float kDelaySpawnInteraction = 0.5f;
        /// <summary>
        /// Localisation keys for the sensor's interaction text; SetInteractionTextStringKey decides
        /// which one applies.
        /// </summary>
        private const string kInteractionTitleEquip = "Interaction_Equip";
        private const string kInteractionTitlePassive = "Interaction_WeaponPassive";
        private const string kInteractionTitleActivate = "Activate";

        public override DialogNames DialogName => DialogNames.SelectWeaponPassive;

        public override void AutoSetting()
        {
            if (LockedWeapon != WeaponNames.None)
            {
                LockedWeaponString = LockedWeapon.ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            // A locker for another character deactivates itself and skips both the base start and
            // Initialize.
            if (Character != GameApp.data.character.CurrentCharacterName)
            {
                SetActive(false);
                return;
            }

            base.OnStart();
            Initialize();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_CHANGED, OnPlayerWeaponChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_CHANGED, OnPlayerWeaponChanged);
        }

        private void OnPlayerWeaponChanged(int prevWeaponTID, int newWeaponTID)
        {
            // Only a change away from this locker's weapon matters here; equipping it from this
            // locker is handled by Operate.
            if (prevWeaponTID == BitConvert.Enum32ToInt(LockedWeapon))
            {
                Rollback();
            }
        }

        private void Initialize()
        {
            RefreshAnimatorParameters();
            SetInteractionTextStringKey();

            // An owned weapon unlocks the locker. Before the EnterArmory tutorial is complete, the
            // price prompt is removed; after it, the locker shows open only when its weapon is the
            // equipped one.
            if (GameApp.data.weapon.ContainsWeapon(LockedWeapon))
            {
                if (GameApp.data.tutorial.CheckCompleted(TutorialNames.EnterArmory))
                {
                    if (GameApp.data.weapon.CurrentWeaponName == LockedWeapon)
                    {
                        _animator.Operate();
                    }
                }
                else
                {
                    _sensor.DespawnPriceInteraction();
                }

                Unlock();
            }
            else
            {
                Lock();
                SpawnSensorPriceInteraction();
            }
        }

        private void RefreshAnimatorParameters()
        {
            if (_animator != null)
            {
                // Only the last decimal digit of each enum value reaches the animator; for
                // example, an enum value of 23 sets the float to 3.
                int iWeapon = BitConvert.Enum32ToInt(LockedWeapon) % 10;
                _animator.UpdateAnimatorFloat("Weapon", iWeapon);

                int iCharacter = BitConvert.Enum32ToInt(Character) % 10;
                _animator.UpdateAnimatorFloat("Character", iCharacter);
            }
        }

        public override bool TryOperate(Character character)
        {
            // While locked, an interaction can only buy. A successful purchase unlocks through
            // ActiveWeapon, but this call still returns false, so equipping takes a later
            // interaction.
            if (IsLocked)
            {
                if (!GameApp.data.weapon.ContainsWeapon(LockedWeapon))
                {
                    if (GameApp.data.currency.TryUseWithUI(Currency, Price))
                    {
                        ActiveWeapon();
                    }
                    else
                    {
                        if (_sensor != null)
                        {
                            // When the purchase fails, the interaction prompt punches in scale as
                            // feedback.
                            _sensor.PunchScale1Interaction();
                        }
                    }
                }

                return false;
            }

            if (IsOperated)
            {
                return false;
            }

            return true;
        }

        public override void Operate()
        {
            // Operating the locker whose weapon is already in hand opens the passive dialog
            // instead of equipping it again.
            if (GameApp.data.weapon.CurrentWeaponName == LockedWeapon)
            {
                StartOpenDialog();
            }
            else
            {
                // The price is charged only when the weapon is still unowned at this point; an
                // owned weapon equips for free.
                if (!GameApp.data.weapon.ContainsWeapon(LockedWeapon))
                {
                    GameApp.data.currency.Use(Currency, Price);
                }

                GameApp.data.weapon.SetWeapon(LockedWeapon);

                if (PlayerCharacterSpawner != null)
                {
                    PlayerCharacterSpawner.ChangePlayerCharacterWithWeapon();
                }
                _animator.Operate();
            }

            if (_sensor != null)
            {
                // After either branch the prompt offers the passive choice, because the locker's
                // weapon is now the equipped one.
                _sensor.SetInteractionTextStringKey(kInteractionTitlePassive);
            }
        }

        public override void Operated()
        {
            base.Operated();
            PlayOperateSFX();
        }

        private void PlayOperateSFX()
        {
            AudioClip xAudioClip = ResourcesManager.LoadClip(OperateSFX);
            AudioManager.PlaySFXOneShot(xAudioClip, position);
        }

        public override void Rollback()
        {
            // A locked locker holds no equipped state, so there is nothing to roll back.
            if (_isLocked)
            {
                return;
            }

            // Resetting the sensed state and the title means the player is offered equip again on
            // the next approach.
            _sensor.ResetSensed();
            _sensor.InteractionTitle = kInteractionTitleEquip;
            _animator.Rollback();
            gameObject.layer = 14;
        }

        private void ActiveWeapon()
        {
            // Grants the weapon and charges its price, then unlocks; the prompt is hidden here and
            // brought back after kDelaySpawnInteraction.
            GameApp.data.weapon.AddWeapon(LockedWeapon);
            GameApp.data.currency.Use(Currency, Price);
            Unlock();

            if (_sensor != null)
            {
                _sensor.InteractionTitle = kInteractionTitleEquip;
                DespawnSensorInteractions();
            }

            // After 0.5 s the prompt returns only if the player is still inside the sensor, as
            // SpawnInteraction checks.
            CoroutineNextTimer(kDelaySpawnInteraction, SpawnInteraction);
        }

        public void ForceEquip()
        {
            // A coroutine needs an active object, so an inactive locker ignores the request.
            if (ActiveInHierarchy)
            {
                StartXCoroutine(ProcessEquip());
            }
        }

        private System.Collections.IEnumerator ProcessEquip()
        {
            // Player input stays locked for the whole sequence, about 2.5 s (0.5 s, then 2 s),
            // before the weapon is granted and equipped.
            GameOption.LockCharacterInput();
            _animator.Operate();

            yield return new WaitForSeconds(kDelaySpawnInteraction);

            CharacterManager.playerCharacter.characterAnimator.AnimationForceEquip();
            SpawnOperateSFX();

            yield return new WaitForSeconds(2.0f);

            GameApp.data.weapon.AddWeapon(LockedWeapon);
            GameApp.data.weapon.SetWeapon(LockedWeapon);
            // Recording this tutorial lets SetInteractionTextStringKey switch to the passive
            // prompt when this weapon is equipped.
            GameApp.data.tutorial.Add(TutorialNames.EquipUnderCityMainWeapon);

            GameOption.UnlockCharacterInput();
        }

        private void SpawnInteraction()
        {
            if (_sensor != null)
            {
                if (_sensor.IsSense)
                {
                    _sensor.SpawnInteraction();
                }
            }
        }

        private void SetInteractionTextStringKey()
        {
            if (_sensor == null)
            {
                return;
            }

            // The prompt is chosen as follows: an unowned weapon gives Activate; an owned weapon
            // with the equip tutorial done and the weapon equipped gives the passive prompt; any
            // other owned case gives Equip.
            bool isOwnedWeapon = GameApp.data.weapon.ContainsWeapon(LockedWeapon);
            bool isCompleteEquipTutorial = GameApp.data.tutorial.CheckCompleted(TutorialNames.EquipUnderCityMainWeapon);
            bool isEquippedWeapon = GameApp.data.weapon.CurrentWeaponName == LockedWeapon;

            if (isOwnedWeapon)
            {
                if (isCompleteEquipTutorial)
                {
                    if (isEquippedWeapon)
                    {
                        _sensor.SetInteractionTextStringKey(kInteractionTitlePassive);
                    }
                    else
                    {
                        _sensor.SetInteractionTextStringKey(kInteractionTitleEquip);
                    }
                }
                else
                {
                    _sensor.SetInteractionTextStringKey(kInteractionTitleEquip);
                }

                // An owned weapon also unlocks here. With no sensor, the early return above skips
                // this, though Initialize still unlocks owned weapons.
                Unlock();
            }
            else
            {
                _sensor.SetInteractionTextStringKey(kInteractionTitleActivate);
            }
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();
            SpawnUIWeaponDetails();
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();
            DespawnUIWeaponDetails();
        }

        private void SpawnUIWeaponDetails()
        {
            // The panel spawns at DetailsPoint once per sensor entry; repeated enter calls keep
            // the existing panel.
            if (details == null)
            {
                details = ResourcesManager.SpawnWeaponDetails(LockedWeapon, DetailsPoint);
            }
        }

        private void DespawnUIWeaponDetails()
        {
            if (details != null)
            {
                details.Despawn();
                // Cleared so that the next sensor entry spawns a fresh panel.
                details = null;
            }
        }
    }
}
