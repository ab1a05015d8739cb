/*
 * Tracks the stack effects on a character as a list of StackEntity components. Child entities are
 * collected in OnInit and new ones are spawned on demand. Initialize must be called afterwards: it
 * spawns the UI stack group under the owner's HUD point, initializes the entities, hands them that
 * group and then restores saved counts. For a player owner, stat-change events refresh the limits
 * and durations of specific entities, and stage-change events save counts under
 * "Player_Stack_<name>" keys in GamePrefs. On load, each saved count is checked against gear,
 * trait, risk trait, weapon passive and enhance ownership before it is restored; if the check
 * fails, the key is deleted.
 */
using System.Collections.Generic;
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
    /// <summary>
    /// 중첩 스택을 관리하는 시스템.
    /// </summary>
    public class StackSystem : XBehaviour
    {
        /// <summary>
        /// Used for death checks, state blocking, the HUD point for the UI group and the
        /// player-only event and save logic. OnInit fills it from the parent hierarchy when it is
        /// left unset.
        /// </summary>
        public Character Owner;

        /// <summary>
        /// Find, ContainsKey and Remove act on the first entry whose Name matches.
        /// </summary>
        private List<StackEntity> entities = new List<StackEntity>();

        /// <summary>
        /// Either spawned by SpawnUIStackGroup or supplied through SetUIStackGroupExtern. It is
        /// pushed to every entity after each change.
        /// </summary>
        private UI.UIStackGroup stackGroup;


        /// <summary>
        /// When true, Initialize spawns no group, so the group must come from
        /// SetUIStackGroupExtern.
        /// </summary>
        public bool BlockSpawnStackGroup;

        #region 유니티 이벤트

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        /// <summary>
        /// Collects the StackEntity components already present under this object before Initialize
        /// runs.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }

            // 스택 엔티티 초기화
            SetEntitesInChildren();
        }

        /// <summary>
        /// The player check is made at registration time, and UnregisterGlobalEvent repeats it, so
        /// both stay paired only while Owner and its Type do not change in between.
        /// </summary>
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            if (Owner != null && Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnCharacterStatUpdated);
                GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnCharacterStatUpdated);
                GlobalEvent<StatNames>.Register(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED, OnCharacterStatUpdated);

                GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnStageMoved);
                GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
                GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
                GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (Owner != null && Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_ADDED, OnCharacterStatUpdated);
                GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_REMOVED, OnCharacterStatUpdated);
                GlobalEvent<StatNames>.Unregister(GlobalEventType.PLAYER_CHARACTER_STAT_UPDATED, OnCharacterStatUpdated);

                GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnStageMoved);
                GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
                GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
                GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnStageMoved);
            }
        }

        /// <summary>
        /// Maps each stat to the entity it affects and to the refresh call it needs. Both burn
        /// stats target the Ignition entity. A missing entity or an unlisted stat is ignored.
        /// </summary>
        private void OnCharacterStatUpdated(StatNames statName)
        {
            // 스택의 유지 시간이나 최대 갯수가 달라질 수 있습니다.
            switch (statName)
            {
                case StatNames.BurnMaxStackCount:
                    StackEntity burn = Find(StackNames.Ignition);
                    if (burn != null)
                    {
                        burn.SetMaxCount();
                    }
                    break;
                case StatNames.FrozenStackRemoveCount:
                    StackEntity frozen = Find(StackNames.Frozen);
                    if (frozen != null)
                    {
                        frozen.SetRemoveCount();
                    }
                    break;
                case StatNames.HeatStackMaxLevel:
                    StackEntity heat = Find(StackNames.Heat);
                    if (heat != null)
                    {
                        heat.SetMaxCount();
                    }
                    break;
                case StatNames.GunDiffusionStackMaxLevel:
                    StackEntity hybesin = Find(StackNames.GunDiffusion);
                    if (hybesin != null)
                    {
                        hybesin.SetMaxCount();
                    }
                    break;
                case StatNames.GaleBladeMaxLevel:
                    StackEntity galeBlade = Find(StackNames.GaleBlade);
                    if (galeBlade != null)
                    {
                        galeBlade.SetMaxCount();
                    }
                    break;
                case StatNames.BurnAttackStackCount:
                    StackEntity burnAttack = Find(StackNames.Ignition);
                    if (burnAttack != null)
                    {
                        burnAttack.SetAttackCount();
                    }
                    break;
                case StatNames.HeatStackDuration:
                    StackEntity heatDuration = Find(StackNames.Heat);
                    if (heatDuration != null)
                    {
                        heatDuration.SetDuration();
                    }
                    break;
                case StatNames.GunDiffusionStackDuration:
                    StackEntity hybesinDuration = Find(StackNames.GunDiffusion);
                    if (hybesinDuration != null)
                    {
                        hybesinDuration.SetDuration();
                    }
                    break;

                default:
                    break;
            }
        }

        private void OnStageMoved()
        {
            SaveInGamePref();
        }

        /// <summary>
        /// The custom-stage event carries a stage id. The id is not used, and the save is the same
        /// as in the other overload.
        /// </summary>
        private void OnStageMoved(int stageTID)
        {
            SaveInGamePref();
        }

        #endregion // 유니티 이벤트

        /// <summary> 초기화 </summary>
        private void SetEntitesInChildren()
        {
            // Unity's GetComponentsInChildren also includes this object and skips inactive
            // children by default.
            StackEntity[] childrenComponents = GetComponentsInChildren<StackEntity>();
            if (childrenComponents != null && childrenComponents.Length > 0)
            {
                for (int i = 0; i < childrenComponents.Length; i++)
                {
                    if (childrenComponents[i] != null)
                    {
                        entities.Add(childrenComponents[i]);
                    }
                }
            }
        }

        /// <summary> 초기화 </summary>
        public void Initialize()
        {
            // UIStackGroup 오브젝트 생성
            SpawnUIStackGroup();

            // 스택 엔티티 초기화
            InitializeStackEntities();

            // 스택 엔티티들에게 스택그룹 설정
            SetUIStackGroupOfEntities();

            // GamePrefs에서 스택 Load
            LoadInGamePref();
        }

        /// <summary> 중첩스택 이펙트 목록에 있는지 체크합니다. </summary>
        public bool ContainsKey(StackNames stackName)
        {
            // Linear scan by name over the registered entities.
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].Name == stackName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary> 스택 엔티티 찾기 </summary>
        public StackEntity Find(StackNames stackName)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].Name == stackName)
                {
                    return entities[i];
                }
            }

            return null;
        }

        #region 스택 관리

        /// <summary>
        /// Rejects the add when the owner is dead, when the name is None, when no stack data
        /// exists, or when the owner currently blocks status effects and this stack is marked as
        /// one.
        /// </summary>
        private bool TryAdd(StackNames stackName)
        {
            if (Owner.MyVital.CheckDied())
            {
                return false;
            }

            if (stackName == StackNames.None)
            {
                return false;
            }

            StackData cloneData = Data.JsonDataManager.FindStackDataClone(stackName);
            if (cloneData == null ||
                cloneData.Name == StackNames.None)
            {
                return false;
            }

            if (Owner != null &&
                Owner.IsBlockedState(BuffState.StateEffect) &&
                cloneData.IsStatusEffect)
            {
                return false;
            }

            return true;
        }

        /// <summary> 추가 </summary>
        public void Add(StackNames stackName, Character attacker, int count = 1)
        {
            // Always spawns a new entity without checking for an existing one. LoadInGamePref
            // checks ContainsKey before calling this method. Reassigning the group afterwards
            // covers the newly spawned entity.
            if (TryAdd(stackName))
            {
                // 오브젝트를 생성하여 엔티티로 등록
                SpawnEntity(stackName, attacker, count);

                // 스택 오브젝트들에게 스택그룹 설정
                SetUIStackGroupOfEntities();
            }
        }

        /// <summary> 삭제 </summary>
        public void Remove(StackNames stackName)
        {
            // Does nothing while the owner is dead, so the stack stays in place.
            if (Owner.MyVital.CheckDied())
            {
                return;
            }

            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].Name == stackName)
                {
                    // Only the first match is despawned and removed. The early return stops the
                    // loop before the removed index would shift later entries.
                    entities[i].Despawn();
                    entities.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void Clear()
        {
            // Detaches the group from the entities first, then despawns it. The entities
            // themselves stay in the list.
            ResetUIStackGroup();
            DespawnUIStackGroup();
        }

        #endregion // 스택 관리


        #region PREF

        /// <summary> GamePrefs에 저장 </summary>
        public void SaveInGamePref()
        {
            // Only entities flagged UseSave are written. Example: a Frozen entity with Count 3
            // stores 3 under "Player_Stack_Frozen", and AddLocalKey registers that key.
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].UseSave)
                {
                    string keyName = string.Format("Player_Stack_{0}", entities[i].Name.ToString());
                    GamePrefs.SetInt(keyName, entities[i].Count);
                    GamePrefs.AddLocalKey(keyName);
                }
            }
        }

        /// <summary> GamePrefs에서 Load </summary>
        public void LoadInGamePref()
        {
            // Non-player characters never restore saved stacks.
            if (Owner.Type != CharacterTypes.Player)
            {
                return;
            }

            string keyName;
            var stackNames = EnumEx.GetValues<StackNames>();
            // Walks every StackNames value, not just the current entities, so a saved stack with
            // no entity is recreated through Add with the owner as attacker.
            foreach (var stackName in stackNames)
            {
                keyName = string.Format("Player_Stack_{0}", stackName.ToString());
                if (GamePrefs.HasKey(keyName))
                {
                    if (CheckStackCondition(stackName))
                    {
                        // The default of 0 is returned only when the key has no stored int. HasKey
                        // has already confirmed that the key exists.
                        int count = GamePrefs.GetInt(keyName, 0);
                        if (!ContainsKey(stackName))
                        {
                            Add(stackName, Owner, count);
                        }
                        else
                        {
                            StackEntity stackEntity = Find(stackName);
                            stackEntity.SetAttacker(Owner);
                            stackEntity.SetCount(count);
                        }
                    }
                    else
                    {
                        // 조건 검사 실패시, PREF에서 삭제
                        GamePrefs.RemoveLocalKey(keyName);
                        GamePrefs.Delete(keyName);
                    }
                }
            }
        }

        /// <summary> GamePrefs에서 Load 시에 조건 검사 </summary>
        private bool CheckStackCondition(StackNames stackName)
        {
            // Each requirement set to anything other than None must be satisfied. The first unmet
            // requirement returns false, and a stack with no requirements passes.
            StackData resulte = Data.JsonDataManager.FindStackDataClone(stackName);

            // 기어 조건 검사
            if (resulte.Gear != GearNames.None)
            {
                if (!GameApp.data.gear.ContainsKey(resulte.Gear))
                {
                    return false;
                }
            }

            // 특성 조건 검사
            if (resulte.CharacterTrait != TraitNames.None)
            {
                if (!GameApp.data.trait.ContainsKey(resulte.CharacterTrait))
                {
                    return false;
                }
            }

            // 위험 특성 조건 검사
            if (resulte.RiskTrait != RiskTraitNames.None)
            {
                if (!GameApp.data.stage.ContaisRiskTrait(resulte.RiskTrait))
                {
                    return false;
                }
            }

            // 무기 패시브 조건 검사
            if (resulte.WeaponPassive != WeaponPassiveNames.None)
            {
                // The passive is checked through its own data, which supplies the weapon it
                // belongs to.
                WeaponPassiveData weaponPassive = Data.JsonDataManager.FindWeaponPassiveDataClone(resulte.WeaponPassive);
                if (!GameApp.data.weapon.ContainsWeaponPassive(weaponPassive.WeaponName, weaponPassive.Name))
                {
                    return false;
                }
            }

            // 강화 조건 검사
            if (resulte.Enhance != EnhanceNames.None)
            {
                if (!GameApp.data.enhance.Contains(resulte.Enhance))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion // PREF


        #region 스택

        /// <summary>
        /// Returns 0 for None or for a stack that has no entity.
        /// </summary>
        public int GetStackCount(StackNames stackName)
        {
            if (stackName == StackNames.None)
            {
                return 0;
            }

            if (!ContainsKey(stackName))
            {
                return 0;
            }

            StackEntity stackEntity = Find(stackName);
            return stackEntity.Count;
        }

        /// <summary>
        /// Attacker, grade and level are set before the count is incremented. When no entity exists
        /// for the name, nothing happens.
        /// </summary>
        public void AddStackCount(StackNames stackName, int grade, int level, Character attacker)
        {
            StackEntity stackEntity = Find(stackName);
            if (stackEntity != null)
            {
                stackEntity.SetAttacker(attacker);
                stackEntity.SetGrade(grade);
                stackEntity.SetLevel(level);
                stackEntity.AddCount();
            }
        }

        /// <summary>
        /// Returns false when the stack has no entity.
        /// </summary>
        public bool CheckStackMaxCount(StackNames stackName)
        {
            if (!ContainsKey(stackName))
            {
                return false;
            }

            StackEntity stackEntity = Find(stackName);

            return stackEntity.CheckMaxCount();
        }

        #endregion // 스택


        #region Spawn

        /// <summary> 스택이펙트 오브젝트를 생성하고 엔티티를 등록한다. </summary>
        private void SpawnEntity(StackNames stackName, Character attacker, int count = 1)
        {
            if (stackName == StackNames.None)
            {
                return;
            }

            // The entity is parented under this transform. If spawning fails, nothing is
            // registered.
            StackEntity entity = ResourcesManager.SpawnStackEntity(transform);
            if (entity != null)
            {
                entities.Add(entity);
                // Name, group and attacker are assigned before Initialize, and the count is
                // applied only after Initialize.
                entity.Name = stackName; // 가장 먼저
                entity.StackGroup = stackGroup;
                entity.SetAttacker(attacker); 
                entity.Initialize();
                entity.SetCount(count);
            }
        }

        /// <summary> 스택 엔티티 초기화 </summary>
        private void InitializeStackEntities()
        {
            // Hands each collected entity the current group before initializing it. This is why
            // SpawnUIStackGroup runs first in Initialize.
            if (entities != null && entities.Count > 0)
            {
                for (int i = 0; i < entities.Count; i++)
                {
                    if (entities[i] != null)
                    {
                        entities[i].StackGroup = stackGroup;
                        entities[i].Initialize();
                    }
                }
            }
        }

        #endregion // Spawn


        /// <summary> UI국은 Spawn 시에 설정해야함에 유의할 것. </summary>
        private void SpawnUIStackGroup()
        {
            // When blocked or without an owner, stackGroup keeps whatever value it already had.
            if (!BlockSpawnStackGroup && Owner != null)
            {
                stackGroup = ResourcesManager.SpawnStackGroup(Owner.HUDPoint);
            }
        }

        /// <summary> 외부에 UIOnPoint가 있을 때, 외부에 속한 Stack을 가져와서 설정 </summary>
        public void SetUIStackGroupExtern(UI.UIStackGroup stackGroup)
        {
            // Replaces the group and pushes it at once to all current entities.
            this.stackGroup = stackGroup;
            SetUIStackGroupOfEntities();
        }

        /// <summary> UI 오브젝트싱 그룹 오브젝트를 엔티티에게 설정 </summary>
        private void SetUIStackGroupOfEntities()
        {
            if (entities != null)
            {
                for (int i = 0; i < entities.Count; i++)
                {
                    entities[i].StackGroup = stackGroup;
                }
            }
        }

        private void DespawnUIStackGroup()
        {
            // The field still holds the despawned group afterwards.
            if (stackGroup != null)
            {
                stackGroup.Despawn();
            }
        }

        private void ResetUIStackGroup()
        {
            // Clears each entity's group reference so none points at a group that is about to be
            // despawned.
            for (int i = 0; i < entities.Count; i++)
            {
                entities[i].StackGroup = null;
            }
        }
    }
}
