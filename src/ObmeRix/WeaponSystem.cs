/*
 * Gives a character its weapon and keeps the weapon's buffs and passives on the owner's buff and
 * passive systems. During setup, AutoGetComponents finds the owner and the WeaponEntity,
 * AutoSetting takes the first listed weapon for non-player owners, and AutoAddComponents creates a
 * WeaponEntity when none exists. LoadData must load the weapon data before Initialize, which sets
 * the animator weapon parameter and applies the weapon's default buffs and passives. For the
 * player, Initialize also applies the current weapon passive and owned enhancements, and global
 * events later add, remove or relevel them as that state changes.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class WeaponSystem : XBehaviour
    {
        public Character Owner;
        public WeaponNames WeaponName;
        public WeaponEntity WeaponEntity;

        /// <summary>
        /// Null until LoadData runs; SkillManaCost and SubWeaponManaCost read it directly, so they
        /// need LoadData first.
        /// </summary>
        private WeaponData m_weaponData;
        /// <summary>
        /// m_weaponEnhanceData and m_weaponPassiveData are overwritten by each lookup and hold only
        /// the latest one fetched.
        /// </summary>
        private WeaponEnhanceData m_weaponEnhanceData;
        private WeaponPassiveData m_weaponPassiveData;

        // 스킬 마나 소모량
        public int SkillManaCost => m_weaponData.SkillManaCost;
        // 보조공격 마나 소모량
        public int SubWeaponManaCost => m_weaponData.SubWeaponManaCost;

        #region General

        public override void AutoGetComponents()
        {
            // GetComponentInChildren also checks this GameObject first.
            Owner = this.FindFirstParentCompnent<Character>();
            WeaponEntity = this.GetComponentInChildren<WeaponEntity>();
        }

        public override void AutoAddComponents()
        {
            AddWeaponEntity(WeaponName);
        }

        public override void AutoSetting()
        {
            if (Owner != null && Owner.DataCharacter != null)
            {
                if (Owner is PlayerCharacter == false)
                {
                    // Players keep whatever WeaponName is already set; other owners take the first
                    // weapon from their character data.
                    WeaponName = Owner.DataCharacter.Weapons[0];
                }
            }
        }

        private void AddWeaponEntity(WeaponNames weaponName)
        {
            // AutoAddComponents passes WeaponName, so the field check and the weaponName parameter
            // agree; nothing is created for None or when an entity already exists.
            if (WeaponName != WeaponNames.None)
            {
                if (WeaponEntity == null)
                {
                    // transform.Find looks for a child whose name matches the enum name.
                    var parent = transform.Find(weaponName.ToString());
                    WeaponEntity = CreateWeaponEntity(parent, weaponName);
                    WeaponEntity.WeaponName = WeaponName;
                }
            }
        }

        private WeaponEntity CreateWeaponEntity(Transform parent, WeaponNames weaponName)
        {
            if (parent == null)
            {
                // When there is no such child, a new GameObject with that name is created under
                // this transform to hold the entity.
                return GameObjectEx.CreateGameObject(weaponName.ToString(), transform).AddComponent<WeaponEntity>();
            }
            // An existing child keeps its WeaponEntity, and one is added only if missing.
            var entity = parent.GetComponent<WeaponEntity>();
            if (entity == null)
            {
                entity = parent.gameObject.AddComponent<WeaponEntity>();
            }
            return entity;
        }


        protected override void OnInit()
        {
            base.OnInit();
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // Only player owners listen for weapon passive and enhancement changes; Owner is
            // checked at the moment of the call.
            if (Owner is PlayerCharacter)
            {
                GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_PASSIVE_ADDED, OnPlayerWeaponPassiveAdded);
                GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_PASSIVE_REMOVED, OnPlayerWeaponPassiveRemoved);
                GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_PASSIVE_CHANGED, OnPlayerWeaponPassiveChanged);
                GlobalEvent<int, int, int>.Register(GlobalEventType.PLAYER_WEAPON_PASSIVE_LEVEL_UP, OnPlayerWeaponPassiveLevelUp);

                GlobalEvent<int>.Register(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, OnPlayerWeaponEnhanceAdded);
                GlobalEvent<int>.Register(GlobalEventType.PLAYER_WEAPON_ENHANCE_REMOVED, OnPlayerWeaponEnhanceRemoved);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (Owner is PlayerCharacter)
            {
                GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_PASSIVE_ADDED, OnPlayerWeaponPassiveAdded);
                GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_PASSIVE_REMOVED, OnPlayerWeaponPassiveRemoved);
                GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_PASSIVE_CHANGED, OnPlayerWeaponPassiveChanged);
                GlobalEvent<int, int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_PASSIVE_LEVEL_UP, OnPlayerWeaponPassiveLevelUp);

                GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_WEAPON_ENHANCE_ADDED, OnPlayerWeaponEnhanceAdded);
                GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_WEAPON_ENHANCE_REMOVED, OnPlayerWeaponEnhanceRemoved);
            }
        }


        // 무기 시스템 초기화
        public void Initialize()
        {
            // Runs in this order: animator parameter, default weapon buffs and passives, then the
            // player-only passive and enhancements. Owner must be set, since Owner.Type is read
            // without a check.
            UpdateAnimatorWeaponParameter();
            AddWeaponDefaultPassiveAndBuff();

            // Weapon passive and enhancement state comes from player data, so it is applied only
            // for the player type.
            if (Owner.Type == CharacterTypes.Player)
            {
                RefreshWeaponPassive(GameApp.data.weapon.CurrentWeaponTID);
                RefreshWeaponEnhance(GameApp.data.weapon.CurrentWeaponTID);
            }
        }

        // 로드 데이터
        public override void LoadData()
        {
            m_weaponData = JsonDataManager.FindWeaponDataClone(WeaponName);
            // A Name of None also counts as a failed load; the error is logged and the loaded
            // object is kept as it is.
            if (m_weaponData == null || m_weaponData.Name == WeaponNames.None)
            {
                Log.Error("무기 데이터를 불러오는 데 실패했습니다. {0}, {1}", WeaponName.ToLogString(), this.GetHierarchyPath());
            }
        }

        private void UpdateAnimatorWeaponParameter()
        {
            if (Owner != null)
            {
                if (Owner.characterAnimator != null)
                {
                    Owner.characterAnimator.UpdateAnimatorWeaponParameter(WeaponName.Enum32ToInt());
                }
            }
        }

        // 무기의 스킬 버프, 스킬 패시브 적용
        public void AddWeaponDefaultPassiveAndBuff()
        {
            if (m_weaponData != null)
            {
                // Default lists stop at the first None: Buffs [A, None, B] adds only A, and each
                // entry is added at level 1.
                for (int i = 0; i < m_weaponData.Buffs.Length; i++)
                {
                    if (m_weaponData.Buffs[i] == BuffNames.None)
                    {
                        break;
                    }
                    AddBuff(m_weaponData.Buffs[i], 1);
                }

                for (int i = 0; i < m_weaponData.Passives.Length; i++)
                {
                    if (m_weaponData.Passives[i] == PassiveNames.None)
                    {
                        break;
                    }
                    AddPassive(m_weaponData.Passives[i], 1);
                }
            }
        }

        // 무기의 스킬 버프, 스킬 패시브 제거
        public void RemoveWeaponDefaultPassiveAndBuff()
        {
            if (m_weaponData != null)
            {
                // Same stop-at-None rule as the add method, so removal covers exactly what was
                // added.
                for (int i = 0; i < m_weaponData.Buffs.Length; i++)
                {
                    if (m_weaponData.Buffs[i] == BuffNames.None)
                    {
                        break;
                    }
                    RemoveBuff(m_weaponData.Buffs[i]);
                }

                for (int i = 0; i < m_weaponData.Passives.Length; i++)
                {
                    if (m_weaponData.Passives[i] == PassiveNames.None)
                    {
                        break;
                    }
                    RemovePassive(m_weaponData.Passives[i]);
                }
            }
        }

        // 현재 무기에 설정된 패시브를 추가
        public void RefreshWeaponPassive(int newWeaponTID)
        {
            XWeapon weapon = GameApp.data.weapon.FindWeapon(newWeaponTID);
            if (weapon != null)
            {
                AddWeaponPassive(weapon.CurrentWeaponPassive);
            }
        }

        // 무기 패시브 추가
        private void AddWeaponPassive(int weaponPassiveTID)
        {
            // TID 0 means no weapon passive is set.
            if (weaponPassiveTID == 0)
            {
                return;
            }

            m_weaponPassiveData = JsonDataManager.FindWeaponPassiveDataClone(weaponPassiveTID);
            if (m_weaponPassiveData == null)
            {
                return;
            }

            int passiveLevel = GameApp.data.weapon.GetWeaponPassiveLevel(weaponPassiveTID);
            // A stored level of 0 is applied as level 1.
            if (passiveLevel == 0)
            {
                passiveLevel = 1;
            }

            // Unlike the default lists, these loops do not stop at None; AddPassive skips None
            // entries, and each buff entry is passed to AddBuff.
            for (int i = 0; i < m_weaponPassiveData.Buffs.Length; i++)
            {
                AddBuff(m_weaponPassiveData.Buffs[i], passiveLevel);
            }

            for (int i = 0; i < m_weaponPassiveData.Passives.Length; i++)
            {
                AddPassive(m_weaponPassiveData.Passives[i], passiveLevel);
            }
        }

        // 무기 패시브 제거
        private void RemoveWeaponPassive(int weaponPassiveTID)
        {
            if (weaponPassiveTID == 0)
            {
                return;
            }

            m_weaponPassiveData = JsonDataManager.FindWeaponPassiveDataClone(weaponPassiveTID);
            if (m_weaponPassiveData == null)
            {
                return;
            }

            for (int i = 0; i < m_weaponPassiveData.Buffs.Length; i++)
            {
                RemoveBuff(m_weaponPassiveData.Buffs[i]);
            }

            for (int i = 0; i < m_weaponPassiveData.Passives.Length; i++)
            {
                RemovePassive(m_weaponPassiveData.Passives[i]);
            }
        }

        public void RefreshWeaponEnhance(int newWeaponTID)
        {
            // 강화 데이터 배열 Clone을 사용
            WeaponEnhanceData[] weaponEnhanceDatas = JsonDataManager.GetWeaponEnhanceDatasClone(newWeaponTID);

            if (weaponEnhanceDatas != null)
            {
                // 강화를 적용하면, 기존 능력을 지운다.
                for (int i = 0; i < weaponEnhanceDatas.Length; i++)
                {
                    var enhanceTID = weaponEnhanceDatas[i].TID;
                    // Only enhancements present in the player's enhance data are applied; the rest
                    // of the weapon's list is skipped.
                    if (GameApp.data.enhance.Contains(enhanceTID))
                    {
                        AddWeaponEnhance(enhanceTID);
                    }
                }
            }
        }

        // 무기 강화 적용
        private void AddWeaponEnhance(int enhanceTID)
        {
            m_weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(enhanceTID);
            if (m_weaponEnhanceData == null)
            {
                return;
            }

            // 강화도
            int level = GameApp.data.enhance.GetLevel(enhanceTID);

            // Removals run before additions, so a passive listed in both RemovePassives and
            // Passives ends up present at level 1.
            for (int i = 0; i < m_weaponEnhanceData.RemovePassives.Length; i++)
            {
                RemovePassive(m_weaponEnhanceData.RemovePassives[i]);
            }

            for (int i = 0; i < m_weaponEnhanceData.RemoveBuffs.Length; i++)
            {
                RemoveBuff(m_weaponEnhanceData.RemoveBuffs[i]);
            }

            for (int i = 0; i < m_weaponEnhanceData.Buffs.Length; i++)
            {
                AddBuff(m_weaponEnhanceData.Buffs[i], 1); // 버프 레벨은 1로 고정
            }

            for (int i = 0; i < m_weaponEnhanceData.Passives.Length; i++)
            {
                AddPassive(m_weaponEnhanceData.Passives[i], 1);
            }
        }

        // 무기 강화 제거
        private void RemoveWeaponEnhance(int enhanceTID)
        {
            // Undoes only the Buffs and Passives lists; what the enhancement removed through
            // RemovePassives and RemoveBuffs is not put back here.
            m_weaponEnhanceData = JsonDataManager.FindWeaponEnhanceDataClone(enhanceTID);
            if (m_weaponEnhanceData == null)
            {
                return;
            }

            for (int i = 0; i < m_weaponEnhanceData.Buffs.Length; i++)
            {
                RemoveBuff(m_weaponEnhanceData.Buffs[i]);
            }

            for (int i = 0; i < m_weaponEnhanceData.Passives.Length; i++)
            {
                RemovePassive(m_weaponEnhanceData.Passives[i]);
            }
        }

        // 외부에서 무기 강화 제거
        public void RemoveWeaponEnhnaceExtern(int enhanceTID)
        {
            // Public entry to the same removal that the enhance-removed event performs.
            RemoveWeaponEnhance(enhanceTID);
        }
        
        // 패시브 추가
        private void AddPassive(PassiveNames passiveName, int level)
        {
            if (passiveName == PassiveNames.None)
            {
                return;
            }

            // 이미 있는 패시브는 갱신되어야 하기 때문에 Replace를 호출한다.
            if (Owner.passiveSystem.ContainsKey(passiveName) == false)
            {
                Owner.passiveSystem.Add(passiveName, 1, level);
            }
            else
            {
                Owner.passiveSystem.Replace(passiveName, 1, level);
            }
        }

        // 패시브 제거
        private void RemovePassive(PassiveNames passiveName)
        {
            if (passiveName == PassiveNames.None)
            {
                return;
            }

            if (Owner.passiveSystem.ContainsKey(passiveName))
            {
                Owner.passiveSystem.Remove(passiveName);
            }
        }

        // 버프 추가
        private void AddBuff(BuffNames buffName, int level)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            // Unlike AddPassive, there is no presence check before Insert.
            Owner.buffSystem.Insert(buffName, 1, level);
        }

        // 버프 제거
        private void RemoveBuff(BuffNames buffName)
        {
            if (buffName == BuffNames.None)
            {
                return;
            }

            // Removes only a buff that is present, so a second removal does nothing here.
            if (Owner.buffSystem.ContainsKey(buffName))
            {
                Owner.buffSystem.Remove(buffName);
            }
        }

        #endregion

        #region 무기 패시브Event

        private void OnPlayerWeaponPassiveChanged(int prevWeaponPassive, int newWeaponPassive)
        {
            // The previous passive goes first, so entries shared by both end up present at the new
            // passive's level.
            RemoveWeaponPassive(prevWeaponPassive);
            AddWeaponPassive(newWeaponPassive);
        }

        private void OnPlayerWeaponPassiveAdded(int weaponTID, int passiveTID)
        {
            // Only the passive TID is used; weaponTID is ignored, as in the removed handler.
            AddWeaponPassive(passiveTID);
        }

        private void OnPlayerWeaponPassiveRemoved(int weaponTID, int passiveTID)
        {
            RemoveWeaponPassive(passiveTID);
        }

        private void OnPlayerWeaponPassiveLevelUp(int weaponTID, int weaponPassiveTID, int level)
        {
            // 무기에 설정된 패시브 목록에 해당 패시브가 없는 경우
            if (weaponPassiveTID == 0)
            {
                return;
            }

            // 무기 패시브 데이터
            m_weaponPassiveData = JsonDataManager.FindWeaponPassiveDataClone(weaponPassiveTID);
            if (m_weaponPassiveData == null)
            {
                return;
            }

            // 무기 패시브 레벨 업
            for (int i = 0; i < m_weaponPassiveData.Passives.Length; i++)
            {
                // Skips None entries but, unlike AddWeaponPassive, applies level as given, so a
                // level of 0 is passed through unchanged.
                if (m_weaponPassiveData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                // Replace is called without a ContainsKey check, unlike AddPassive.
                Owner.passiveSystem.Replace(m_weaponPassiveData.Passives[i], 1, level);
            }

            for (int i = 0; i < m_weaponPassiveData.Buffs.Length; i++)
            {
                if (m_weaponPassiveData.Buffs[i] == BuffNames.None)
                {
                    continue;
                }

                // Buffs are releveled through the buff system's Replace in the same way.
                Owner.buffSystem.Replace(m_weaponPassiveData.Buffs[i], 1, level);
            }
        }

        #endregion

        #region 무기 강화Event

        private void OnPlayerWeaponEnhanceAdded(int enhanceTID)
        {
            // Applies the enhancement without checking the player's enhance data, unlike
            // RefreshWeaponEnhance.
            AddWeaponEnhance(enhanceTID);
        }

        private void OnPlayerWeaponEnhanceRemoved(int enhanceTID)
        {
            RemoveWeaponEnhance(enhanceTID);
        }

        #endregion
    }
}
