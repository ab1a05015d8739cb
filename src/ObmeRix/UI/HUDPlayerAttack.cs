/*
 * Keeps one attack slot of the HUD, chosen by AttackType, in step with the player's weapon,
 * enhances, cores and stats. Weapon changes and spawn rebuild the main item and the enhance items,
 * core changes rebuild only the main item, and mana or mana-stat changes only refresh the main
 * item's cost. AutoSetting runs every refresh once, including the input icon and details, which no
 * event touches later. The mana-value listener is registered only for Skill and SubWeapon slots,
 * and the same test guards its removal so the pair stays matched.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI {
    public class HUDPlayerAttack : XBehaviour {
        public PlayerAttackTypes AttackType;
        public HUDPlayerAttackItem Item;
        public HUDPlayerAttackItem[] EnhanceItems;
        public UIPlayerAttackDetails Details;
        public UIInputIcon InputIcon;

        /// <summary>
        /// Item and EnhanceItems are looked up under the children named #Item Group and #Enhance
        /// Group. InputIcon and Details take the first match in this object or its children.
        /// </summary>
        public override void AutoGetComponents() {
            Item = this.FindComponent<HUDPlayerAttackItem>("#Item Group");
            EnhanceItems = this.FindComponentsInChildren<HUDPlayerAttackItem>("#Enhance Group");
            InputIcon = GetComponentInChildren<UIInputIcon>();
            Details = GetComponentInChildren<UIPlayerAttackDetails>();
        }

        public override void AutoSetting() {
            RefreshItem();
            RefreshEnhanceItems();
            RefreshInputIcon();
            RefreshDetails();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_CHANGED, OnPlayerWeaponChanged);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, OnPlayerWeaponEnhanceAdded);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_WEAPON_ENHANCE_REMOVED, OnPlayerWeaponEnhanceRemoved);
            GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_CORE_REMOVED, OnPlayerCoreRemoved);
            GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_CORE_INFO_CHANGED, OnPlayerCoreLevelChanged);
            GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnCharacterStatChanged);
            GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnCharacterStatChanged);

            // Only Skill and SubWeapon slots listen for mana value changes. Other slot types never
            // refresh their cost on this event.
            if (AttackType == PlayerAttackTypes.Skill || AttackType == PlayerAttackTypes.SubWeapon) {
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED,
                    OnPlayerCharacterManaValueChanged);
            }
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_CHANGED, OnPlayerWeaponChanged);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, OnPlayerWeaponEnhanceAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_WEAPON_ENHANCE_REMOVED, OnPlayerWeaponEnhanceRemoved);
            GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_CORE_ADDED, OnPlayerCoreAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CORE_REMOVED, OnPlayerCoreRemoved);
            GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_CORE_INFO_CHANGED, OnPlayerCoreLevelChanged);
            GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnCharacterStatChanged);
            GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnCharacterStatChanged);

            // Uses the same test as the registration, so only a handler that was actually added
            // gets removed.
            if (AttackType == PlayerAttackTypes.Skill || AttackType == PlayerAttackTypes.SubWeapon) {
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED,
                    OnPlayerCharacterManaValueChanged);
            }
        }

        private void OnPlayerCharacterSpawned() {
            RefreshItem();
            RefreshEnhanceItems();
        }

        private void OnPlayerCharacterManaValueChanged() {
            RefreshManaCost();
        }

        /// <summary>
        /// Both weapon ids are ignored, and the items rebuild from AttackType alone.
        /// </summary>
        private void OnPlayerWeaponChanged(int prevweapon, int currentweapon) {
            RefreshItem();
            RefreshEnhanceItems();
        }

        private void OnPlayerWeaponEnhanceAdded(int enhanceTID) {
            // The cost refresh is pushed one frame later, as in the removal handler below, while
            // the enhance items rebuild at once.
            CoroutineNextFrame(RefreshManaCost);
            RefreshEnhanceItems();
        }

        private void OnPlayerWeaponEnhanceRemoved(int enhanceTID) {
            // 코루틴에서 프레임 뒤로 미루지 않으면 마나비용 갱신 실패
            CoroutineNextFrame(RefreshManaCost);
            RefreshEnhanceItems();
        }

        private void OnPlayerCoreAdded(int coreTID, int coreGrade, int coreLevel) {
            RefreshItem();
        }

        private void OnPlayerCoreRemoved(int coreTID) {
            RefreshItem();
        }

        private void OnPlayerCoreLevelChanged(int coreTID, int coreGrade, int coreLevel) {
            RefreshItem();
        }

        private void OnCharacterStatChanged(StatNames statName) {
            // General mana stats refresh the cost of every slot. The skill and sub-weapon stats
            // only refresh the matching slot, so SkillManaConsumption on a Dash slot does nothing.
            // Charge consumption and any other stat are ignored.
            switch (statName) {
                case StatNames.ManaConsumption:
                case StatNames.ManaFixedConsumption:
                    RefreshManaCost();
                    break;
                case StatNames.SkillManaConsumption:
                    if (AttackType == PlayerAttackTypes.Skill) {
                        RefreshManaCost();
                    }
                    break;
                case StatNames.SubWeaponManaConsumption:
                    if (AttackType == PlayerAttackTypes.SubWeapon) {
                        RefreshManaCost();
                    }
                    break;
                case StatNames.ChargeManaConsumption:
                    break;
            }
        }

        private void RefreshItem() {
            if (Item != null) {
                Item.Setup(AttackType);
            }
        }

        private void RefreshEnhanceItems() {
            // Each enhance item is set up with the same AttackType as the main item.
            if (EnhanceItems != null) {
                for (int i = 0; i < EnhanceItems.Length; i++) {
                    EnhanceItems[i].Setup(AttackType);
                }
            }
        }

        private void RefreshInputIcon() {
            if (InputIcon != null) {
                // Maps each of the four types to its command and name string. Any other type
                // returns before LoadIcon, leaving the icon as it was.
                if (AttackType == PlayerAttackTypes.Attack) {
                    InputIcon.CommandName = CommandNames.Attack;
                    InputIcon.CommandNameString = "Attack";
                } else if (AttackType == PlayerAttackTypes.Skill) {
                    InputIcon.CommandName = CommandNames.Skill;
                    InputIcon.CommandNameString = "Skill";
                } else if (AttackType == PlayerAttackTypes.Dash) {
                    InputIcon.CommandName = CommandNames.Dash;
                    InputIcon.CommandNameString = "Dash";
                } else if (AttackType == PlayerAttackTypes.SubWeapon) {
                    InputIcon.CommandName = CommandNames.SubWeapon;
                    InputIcon.CommandNameString = "SubWeapon";
                } else {
                    return;
                }

                InputIcon.LoadIcon();
            }
        }

        private void RefreshManaCost() {
            if (Item != null) {
                // Only the main item's cost is refreshed; the enhance items are not asked.
                Item.RefreshManaCost(AttackType);
            }
        }

        private void RefreshDetails() {
            if (Details != null) {
                // Type is assigned before Setup is called on the details.
                Details.Type = AttackType;
                Details.Setup();
            }
        }

        /// <summary>
        /// Forwards the icon effect to the main item when one is present.
        /// </summary>
        private void StartIconEffect() {
            if (Item != null) {
                Item.StartIconEffect();
            }
        }
    }
}
