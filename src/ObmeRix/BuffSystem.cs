/*
 * Tracks the buffs on one character and applies or undoes their effects. Insert looks up the
 * buff's data, may wait for its DelayTime, and then adds the buff, levels it up or replaces it,
 * depending on whether an entity with that TID already exists. Add passes the TryAdd gates and
 * then spawns a BuffEntity, an optional BuffArea and a BuffState. It also adds a stack, fills the
 * three immunity lists, shows floaty text and VFX, and sends a global event. Remove undoes the
 * state, area, entity and entity immunities. Entities, Areas, States and the immunity lists are
 * shared by all paths, and Owner must be set before any buff is inserted.
 */
using System.Collections.Generic;
using System.Linq;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    /// <summary>
    /// Component placed under a Character; buffs are keyed everywhere by the integer TID made from
    /// BuffNames with Enum32ToInt.
    /// </summary>
    public class BuffSystem : XBehaviour
    {
        // 초기화
        public override void AutoGetComponents()
        {
            // Fills Owner from the nearest parent Character found by FindFirstParentCompnent.
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Looks Owner up only when nothing has assigned it yet, so an Owner set earlier is
            // kept.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        /// <summary>
        /// Character whose vitals, controllers, stack system and floaty text manager the buffs act
        /// on; TryAdd, TryLevelUp and the event senders read it without a null check, so it must be
        /// set before buffs are inserted.
        /// </summary>
        public Character Owner;

        // IsBlocked

        /// <summary>
        /// 해당 비트 플래그가 차단되었는지 여부를 확인
        /// </summary>
        /// <param name="flag">체크할 비트 플래그 값</param>
        /// <returns>하나라도 차단된 경우 true, 모두 허용된 경우 false</returns>
        public bool IsBlocked(int flag)
        {
            // A state's HasFlag means the action is allowed, so one state lacking the flag is
            // enough to block it; with states that allow and deny NormalAttack the result is true,
            // and with no States at all it is false.
            for (int i = 0; i < States.Count; i++)
            {
                if (!States[i].HasFlag(flag))
                {
                    return true;
                }
            }
            return false;
        }

        // IsBlocked
        // CC기 면역된 버프인지 체크
        public bool IsBlockedFV(int FVTID)
        {
            // Linear scan of the force-velocity immunity list, which may hold the same TID more
            // than once.
            for (int i = 0; i < ImmuneForceVelocity.Count; i++)
            {
                if (ImmuneForceVelocity[i] == FVTID)
                {
                    return true;
                }
            }
            return false;
        }

        // CheckProbability
        private bool CheckProbability(BuffData buffData)
        {
            // A zero Probability is treated as always applying, not as never applying.
            if (buffData.Probability.IsZero())
            {
                return true;
            }
            // Otherwise the roll must be strictly below Probability: with 0.3, a roll of 0.25
            // passes and a roll of 0.5 fails.
            if (RandomEx.GetFloatValue() < buffData.Probability)
            {
                return true;
            }
            return false;
        }

        // ContainsEntity

        public bool ContainsEntity(int buffTID)
        {
            // An empty or null dictionary answers false without a key lookup.
            if (Entities == null || Entities.Count == 0)
            {
                return false;
            }
            return Entities.ContainsKey(buffTID);
        }

        // ContainsKey

        public bool ContainsKey(BuffNames buffName)
        {
            // Converts the name with Enum32ToInt, the same key that Entities, Areas and States
            // use.
            return ContainsEntity(buffName.Enum32ToInt());
        }

        // 추가

        public void Insert(BuffNames buffName)
        {
            // Default grade and level are both 1.
            Insert(buffName, 1, 1);
        }

        public void Insert(BuffNames buffName, int grade, int level)
        {
            // None is ignored before any data lookup.
            if (buffName == BuffNames.None)
            {
                return;
            }

            BuffData buffData = JsonDataManager.FindBuffDataClone(buffName);
            // Buffs whose data fails IsVaild are dropped here, so no delay timer is started for
            // them.
            if (buffData.IsVaild() == false)
            {
                return;
            }

            // With a delay, the choice below is made only when the timer fires, so a copy of the
            // buff added during the wait is leveled up or replaced instead of being added twice.
            if (buffData.DelayTime > 0.0f)
            {
                CoroutineNextTimer(buffData.DelayTime, () =>
                {
                    // Same three-way choice as the immediate path: if the buff is present and
                    // IsInheritLevel is set, Replace uses the given grade and level; if it is
                    // present without that flag it levels up; if it is absent it is added.
                    if (ContainsEntity(buffData.TID))
                    {
                        if (buffData.IsInheritLevel)
                        {
                            Replace(buffName, grade, level);
                            return;
                        }
                        LevelUp(buffName);
                        return;
                    }
                    Add(buffName, grade, level);
                });
                return;
            }

            // Immediate path when DelayTime is zero or less.
            if (ContainsEntity(buffData.TID))
            {
                if (buffData.IsInheritLevel)
                {
                    Replace(buffName, grade, level);
                    return;
                }

                LevelUp(buffName);
                return;
            }
            Add(buffName, grade, level);
        }

        /// <summary>
        /// Caster variant: the caster reaches LevelUp and Add, so the spawned entity and the stack
        /// count are attributed to it; Replace does not take a caster.
        /// </summary>
        public void Insert(BuffNames buffName, int grade, int level, Character caster)
        {
            if (buffName == BuffNames.None)
            {
                return;
            }

            BuffData buffData = JsonDataManager.FindBuffDataClone(buffName);
            if (buffData.IsVaild() == false)
            {
                return;
            }

            if (buffData.DelayTime > 0.0f)
            {
                CoroutineNextTimer(buffData.DelayTime, () =>
                {
                    // ContainsKey(buffName) resolves to the same TID check that the first overload
                    // makes with buffData.TID.
                    if (ContainsKey(buffName))
                    {
                        if (buffData.IsInheritLevel)
                        {
                            Replace(buffName, grade, level);
                            return;
                        }
                        LevelUp(buffName, caster);
                        return;
                    }
                    Add(buffName, grade, level, caster);
                });
                return;
            }

            if (ContainsKey(buffName))
            {
                if (buffData.IsInheritLevel)
                {
                    Replace(buffName, grade, level);
                    return;
                }

                LevelUp(buffName, caster);
                return;
            }
            Add(buffName, grade, level, caster);
        }

        // 추가 가능 여부

        private bool TryAdd(BuffData buffData)
        {
            // Gates are checked in order; a dead owner rejects every new buff.
            if (true == Owner.MyVital.CheckDied())
            {
                return false;
            }

            if (false == buffData.IsVaild())
            {
                return false;
            }

            // IsImmuneBuff can show immunity floaty text as a side effect, so a rejected buff may
            // still display a message.
            if (true == IsImmuneBuff(buffData))
            {
                return false;
            }

            // The random roll is made only after the immunity checks have passed.
            if (false == CheckProbability(buffData))
            {
                return false;
            }

            // Priority decides between incompatible buffs. A higher-priority existing buff blocks
            // the new one, and a lower-priority one is removed, e.g. 2 against a new 3. At equal
            // priority both are kept.
            if (ContainsKey(buffData.Incompatible))
            {
                BuffData incompatible = JsonDataManager.FindBuffDataClone(buffData.Incompatible);
                if (incompatible.Priority > buffData.Priority)
                {
                    return false;
                }

                if (incompatible.Priority < buffData.Priority)
                {
                    // TryAdd therefore has a side effect, and it runs before anything is spawned
                    // for the new buff.
                    Remove(buffData.Incompatible);
                }
            }

            return true;
        }

        // 추가:버프 엔티티 생성

        private void Add(BuffNames buffName, int grade, int level)
        {
            // None never reaches the TID overload.
            if (buffName != BuffNames.None)
            {
                int buffTID = buffName.Enum32ToInt();
                Add(buffTID, grade, level);
            }
        }

        private void Add(BuffNames buffName, int grade, int level, Character caster)
        {
            if (buffName != BuffNames.None)
            {
                int buffTID = buffName.Enum32ToInt();
                Add(buffTID, grade, level, caster);
            }
        }

        // 추가:버프 엔티티 생성

        private void Add(int buffTID, int grade, int level)
        {
            // 버프 데이터 가져오기 실패
            BuffData buffData = JsonDataManager.FindBuffDataClone(buffTID);
            // Any failing gate stops the add before an entity, area or state is created.
            if (TryAdd(buffData) == false)
            {
                return;
            }

            // 버프 독립체 생성
            BuffEntity buffEntity = SpawnBuffEntity(buffTID, grade, level, Owner);

            // 버프 독립체 추가
            if (ContainsEntity(buffTID) == false)
            {
                // Entities holds one entity per TID; when the TID is already present, the stored
                // entity stays, an error is logged, and the steps below still run.
                Entities.Add(buffTID, buffEntity);
            }
            else
            {
                Log.Error("{0}, 이미 추가된 버프 독립체를 추가하려합니다.", buffData.Name.ToLogString());
            }

            // 버프 영역 생성
            SpawnBuffArea(buffData, level);

            // 버프 지속시간 상태 추가
            AddState(buffTID, buffData.Duration);

            // 스택 추가
            AddStack(buffData, grade, level, Owner);

            // 버프 면역
            AddImmuneBuffs(buffData.ImmuneBuffs);

            // 히트마크 면역
            AddImmuneHitmarks(buffData.ImmuneHitmarks);

            // 힘가속도 면역
            AddImmuneForceVelocitys(buffData.ImmuneFVs);

            // 상태 문구 생성
            SpawnFloatyText(buffData);

            // 캐릭터 VFX 생성
            SpawnVFX(buffData.CharacterVFX);

            // This variant uses Owner as the caster for the entity and the stack; the event goes
            // to player or monster listeners by owner type.
            SendGlobalEventOnBuffAdded(buffTID);
        }

        /// <summary>
        /// Same sequence as the Owner overload, except that the caster is passed to SpawnBuffEntity
        /// and AddStack and the added event is sent inline.
        /// </summary>
        private void Add(int buffTID, int grade, int level, Character caster)
        {
            // 버프 데이터 가져오기 실패
            BuffData buffData = JsonDataManager.FindBuffDataClone(buffTID);
            if (TryAdd(buffData) == false)
            {
                return;
            }

            // 버프 독립체 생성
            BuffEntity buffEntity = SpawnBuffEntity(buffTID, grade, level, caster);

            // 버프 독립체 추가
            if (ContainsEntity(buffTID) == false)
            {
                Entities.Add(buffTID, buffEntity);
            }
            else
            {
                Log.Error("{0}, 이미 추가된 버프 독립체를 추가하려합니다.", buffData.Name.ToLogString());
            }

            // 버프 영역 생성
            SpawnBuffArea(buffData, level);

            // 버프 지속시간 상태 추가
            AddState(buffTID, buffData.Duration);

            // 스택 추가
            AddStack(buffData, grade, level, caster);

            // 버프 면역
            AddImmuneBuffs(buffData.ImmuneBuffs);

            // 히트마크 면역
            AddImmuneHitmarks(buffData.ImmuneHitmarks);

            // 힘가속도 면역
            AddImmuneForceVelocitys(buffData.ImmuneFVs);

            // 상태 문구 생성
            SpawnFloatyText(buffData);

            // 캐릭터 VFX 생성
            SpawnVFX(buffData.CharacterVFX);
            // Same routing as SendGlobalEventOnBuffAdded: players get the player event, monster
            // types get the monster event with Owner.SID, and other types send nothing.
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED, buffTID);
                return;
            }
            if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, int>.Send(GlobalEventType.MONSTER_CHARACTER_BUFF_ADDED, Owner.SID, buffTID);
                return;
            }
        }

        // LevelUp

        private void LevelUp(BuffNames buffName)
        {
            // Without a caster, the owner is credited with the level-up stack.
            LevelUp(buffName.Enum32ToInt(), Owner);
        }

        private void LevelUp(BuffNames buffName, Character caster)
        {
            LevelUp(buffName.Enum32ToInt(), caster);
        }

        // LevelUp 가능 여부

        private bool TryLevelUp(BuffData buffData)
        {
            // Gates for a level-up: the owner is alive, the data is valid, and an entity with this
            // TID exists.
            if (true == Owner.MyVital.CheckDied())
            {
                return false;
            }

            // 버프 데이터 가져오기 실패
            if (false == buffData.IsVaild())
            {
                return false;
            }

            if (false == ContainsEntity(buffData.TID))
            {
                return false;
            }

            // FindEntity returns null when the entity is inactive, even though ContainsEntity
            // above was true.
            BuffEntity buffEntity = FindEntity(buffData.TID);
            // Only Overlap buffs stack levels; any other application type is left unchanged.
            if (buffData.Application != ApplicationTypes.Overlap)
            {
                // 중첩 타입이 아니면 레벨업 실패
                return false;
            }

            // A MaxLevel of zero or less means no cap.
            if (buffData.MaxLevel > 0)
            {
                // 버프 레벨 최대일 때
                if (buffEntity.Level >= buffData.MaxLevel)
                {
                    // At the cap the entity is replaced with its own grade and level instead of
                    // gaining a level; e.g. MaxLevel 3 with Level 3 replaces at level 3, and no
                    // stack is added.
                    Replace(buffData.TID, buffEntity.Grade, buffEntity.Level);
                    return false;
                }
            }

            return true;
        }

        private void LevelUp(int buffTID, Character caster)
        {
            // 버프 데이터 가져오기 실패
            BuffData buffData = JsonDataManager.FindBuffDataClone(buffTID);
            if (TryLevelUp(buffData) == false)
            {
                return;
            }

            // The entity gains its level first, and the steps after that read the updated entity.
            BuffEntity buffEntity = FindEntity(buffTID);
            buffEntity.Levelup();

            // 지속시간 상태 갱신
            if (ContainsState(buffTID) == false)
            {
                // The state is added only when missing, e.g. after it was removed while the entity
                // stayed; an existing state is left as it is and its effects are not applied
                // again.
                AddState(buffTID, buffData.Duration);
            }

            // 스택 추가
            AddStack(buffData, buffEntity.Grade, buffEntity.Level + 1, caster);

            // 상태 문구 생성
            SpawnFloatyText(buffData);
        }

        // Replace

        public void Replace(BuffNames buffName, int grade, int level)
        {
            // Public entry point; the buff is replaced only if it is present and active.
            Replace(buffName.Enum32ToInt(), grade, level);
        }

        private void Replace(int buffTID, int grade, int level)
        {
            // Absent or inactive buffs are left untouched, because FindEntity returns null for
            // inactive ones.
            if (ContainsEntity(buffTID))
            {
                BuffEntity buffEntity = FindEntity(buffTID);
                if (buffEntity != null)
                {
                    buffEntity.Replace(grade, level);
                }
            }
        }

        // 제거

        public void RemoveRange(int[] buffTID)
        {
            // A null or empty array does nothing.
            if (buffTID == null)
            {
                return;
            }
            if (buffTID.Length == 0)
            {
                return;
            }

            for (int i = 0; i < buffTID.Length; i++)
            {
                Remove(buffTID[i]);
            }
        }

        public void Remove(BuffNames buffName)
        {
            Remove(buffName.Enum32ToInt());
        }

        public void Remove(int buffTID)
        {
            // A TID of zero is ignored.
            if (buffTID == 0)
            {
                return;
            }

            // The data is loaded up front so the release text and the error log can use its flags
            // and name.
            BuffData buffData = JsonDataManager.FindBuffDataClone(buffTID);

            // 버프 지속시간 상태 제거
            RemoveState(buffTID);

            // 버프 영역 제거
            RemoveBuffArea(buffTID);

            // 버프 독립체 제거
            if (ContainsEntity(buffTID))
            {
                BuffEntity buffEntity = FindEntity(buffTID);

                // The entry is removed from the map before Deactivated and Despawn run, so calls
                // made during deactivation no longer find this buff.
                Entities.Remove(buffTID);
                // For an inactive entity FindEntity returned null; its entry is still dropped from
                // the map, but only an active entity has its immunities released and is despawned.
                if (buffEntity != null)
                {
                    // Immunities are released from the entity's own lists, not from the buff data.
                    RemoveImmuneBuffs(buffEntity.ImmuneBuffs);
                    RemoveImmuneHitmarks(buffEntity.ImmuneHitmarks);
                    RemoveImmuneForceVelocitys(buffEntity.ImmuneFVs);

                    buffEntity.Deactivated();
                    buffEntity.Despawn();
                }

                // The release text and the removed event are sent whenever the TID was in the map.
                SpawnReleaseFloatyText(buffData);

                SendGlobalEventOnBuffRemoved(buffTID);
                return;
            }
            // Removing an absent TID only logs an error; the state and area cleanup above has
            // already run by then.
            Log.Error("[System] {0}, 포함되지 않은 버프를 삭제하려합니다. ", buffData.Name.ToLogString());
        }

        // 구속을 제거하는 버프 적용

        public void RemoveBarrierBuff()
        {
            // Removes each name in GameDefine.BARRIER_BUFF_NAMES; names that are not applied only
            // cause the error log in Remove.
            for (int i = 0; i < GameDefine.BARRIER_BUFF_NAMES.Length; i++)
            {
                Remove(GameDefine.BARRIER_BUFF_NAMES[i]);
            }
        }

        // FindEntity

        public BuffEntity FindEntity(BuffNames buffName)
        {
            return FindEntity(buffName.Enum32ToInt());
        }

        /// <summary>
        /// Returns an entity only when it is active both itself and in the hierarchy; otherwise it
        /// logs an error and returns null.
        /// </summary>
        public BuffEntity FindEntity(int buffTID)
        {
            if (Entities == null || Entities.Count == 0)
            {
                return null;
            }

            if (ContainsEntity(buffTID))
            {
                if (false == Entities[buffTID].ActiveSelf)
                {
                    Log.Error("{0}, 버프 독립체를 찾을 수 없습니다. 버프 독립체가 비활성화되어있습니다.", Entities[buffTID].BuffName.ToLogString());
                }
                else if (false == Entities[buffTID].ActiveInHierarchy)
                {
                    Log.Error("{0}, 버프 독립체를 찾을 수 없습니다. 버프 독립체가 비활성화되어있습니다. (in hierarchy)", Entities[buffTID].BuffName.ToLogString());
                }
                else
                {
                    return Entities[buffTID];
                }
            }
            return null;
        }

        // 찾기

        /// <summary>
        /// 상태이상 타입이 StateEffect 인 버프들을 찾음
        /// </summary>
        public int[] FindStateEffectEntity()
        {
            // Collects the TIDs whose buff data has IsStatusEffect set, and returns an empty array
            // when there are no entities.
            List<int> buffList = new();

            if (Entities != null && Entities.Count > 0)
            {
                // The keys are copied first because callers remove the returned buffs, which
                // changes Entities.
                List<int> keys = Entities.Keys.ToList();

                for (int i = 0; i < keys.Count; i++)
                {
                    BuffData buffData = JsonDataManager.FindBuffDataClone(keys[i]);
                    if (buffData.IsStatusEffect)
                    {
                        buffList.Add(keys[i]);
                    }
                }
            }

            return buffList.ToArray();
        }

        /// <summary>
        /// 상태이상 타입이 CrowdControl 인 버프들을 찾음
        /// </summary>
        public int[] FindCrowdControlEntity()
        {
            // Same as FindStateEffectEntity, but it selects by IsCrowdControl in the data.
            List<int> buffList = new();

            if (Entities != null && Entities.Count > 0)
            {
                List<int> keys = Entities.Keys.ToList();

                for (int i = 0; i < keys.Count; i++)
                {
                    BuffData buffData = JsonDataManager.FindBuffDataClone(keys[i]);
                    if (buffData.IsCrowdControl)
                    {
                        buffList.Add(keys[i]);
                    }
                }
            }

            return buffList.ToArray();
        }

        // Clear

        public void Clear()
        {
            // Each buff goes through Remove so its effects, area and immunities are released; the
            // keys are copied because Remove changes the dictionary.
            if (Entities != null && Entities.Count > 0)
            {
                List<int> keys = Entities.Keys.ToList();
                // Remove()에서 딕셔너리를 수정하기 때문에 딕셔너리 Key값으로 삭제
                for (int i = 0; i < keys.Count; i++)
                {
                    Remove(keys[i]);
                }
            }

            // Whatever Remove left behind is then dropped without running release effects, such as
            // States or immunity entries without a matching entity.
            Entities.Clear();
            States.Clear();
            ImmuneBuffs.Clear();
            ImmuneHitmarks.Clear();
            ImmuneForceVelocity.Clear();
        }

        // BuffArea

        /// <summary>
        /// 버프 영역 생성
        /// </summary>
        private void SpawnBuffArea(BuffData buffData, int level)
        {
            // Only data with UseArea spawns an area under this transform; Dictionary.Add throws if
            // an area for this TID is already stored.
            if (buffData.UseArea)
            {
                BuffArea buffArea = ResourcesManager.SpawnBuffArea(transform);
                if (buffArea != null)
                {
                    buffArea.SetData(buffData);
                    buffArea.SetOwner(Owner);
                    buffArea.SetLevel(level);
                    buffArea.Initialize();

                    Areas.Add(buffData.TID, buffArea);
                }
            }
        }

        /// <summary>
        /// 버프 영역 제거
        /// </summary>
        private void RemoveBuffArea(int buffTID)
        {
            // Only an area found active is despawned and taken out of Areas.
            BuffArea buffArea = FindArea(buffTID);
            if (buffArea != null)
            {
                buffArea.Despawn();
                Areas.Remove(buffTID);
            }
        }

        /// <summary>
        /// 찾기
        /// </summary>
        private bool ContainsArea(BuffNames buffName)
        {
            int buffTID = buffName.Enum32ToInt();
            return ContainsArea(buffTID);
        }

        private bool ContainsArea(int buffTID)
        {
            // Plain key check with no active test; FindArea adds that test.
            return Areas.ContainsKey(buffTID);
        }

        /// <summary>
        /// 버프 영역을 찾음
        /// </summary>
        private BuffArea FindArea(BuffNames buffName)
        {
            return FindArea(buffName.Enum32ToInt());
        }

        private BuffArea FindArea(int buffTID)
        {
            // Same activity rules and error logging as FindEntity, applied to areas.
            if (Areas == null || Areas.Count == 0)
            {
                return null;
            }

            if (ContainsArea(buffTID))
            {
                if (false == Areas[buffTID].ActiveSelf)
                {
                    Log.Error("{0}, 버프 영역을 찾을 수 없습니다. 버프 독립체가 비활성화되어있습니다.", BitConvert.IntToEnum32<BuffNames>(buffTID).ToLogString());
                }
                else if (false == Areas[buffTID].ActiveInHierarchy)
                {
                    Log.Error("{0}, 버프 영역을 찾을 수 없습니다. 버프 독립체가 비활성화되어있습니다. (in hierarchy)", BitConvert.IntToEnum32<BuffNames>(buffTID).ToLogString());
                }
                else
                {
                    return Areas[buffTID];
                }
            }
            return null;
        }

        /// <summary>
        /// 스택 시스템
        /// </summary>
        private void AddStack(BuffData data, int grade, int level, Character caster)
        {
            // The stack goes on Owner's stack system even when another character cast the buff; it
            // needs UseStack and a StackName other than None.
            if (Owner == null) { return; }
            if (Owner.stackSystem == null) { return; }
            if (false == data.UseStack) { return; }
            if (StackNames.None == data.StackName) { return; }

            // A missing stack is created for Owner with the value 1 before counts are added.
            if (false == Owner.stackSystem.ContainsKey(data.StackName))
            {
                Owner.stackSystem.Add(data.StackName, Owner, 1);
            }

            // Grade, level and caster are passed through, so the same buff adds different amounts
            // at different levels.
            Owner.stackSystem.AddStackCount(data.StackName, grade, level, caster);
        }

        // 버프 면역

        public bool IsImmuneBuff(int buffTID)
        {
            // Convenience overloads that load the data and use the BuffData check.
            return IsImmuneBuff(JsonDataManager.FindBuffDataClone(buffTID));
        }

        public bool IsImmuneBuff(BuffNames buffName)
        {
            return IsImmuneBuff(JsonDataManager.FindBuffDataClone(buffName));
        }

        public bool IsImmuneBuff(BuffData buffData)
        {
            if (buffData != null)
            {
                // The explicit immunity list is checked first; only the two monster rigidity buffs
                // show the Unstoppable text, while other immune buffs are rejected without text.
                if (ImmuneBuffs.Contains(buffData.TID))
                {
                    if (buffData.Name == BuffNames.MonsterRigidity || buffData.Name == BuffNames.MonsterRigidityByGun)
                    {
                        SpawnImmuneFloatyText(StateNames.Unstoppable);
                    }

                    return true;
                }

                // Category immunity comes from Owner.IsBlockedState with the StateEffect or
                // CrowdControl flag, and shows the matching immunity text.
                if (buffData.IsStatusEffect && Owner.IsBlockedState(BuffState.StateEffect))
                {
                    SpawnImmuneFloatyText(StateNames.StateEffectImmunity);
                    return true;
                }

                if (buffData.IsCrowdControl && Owner.IsBlockedState(BuffState.CrowdControl))
                {
                    SpawnImmuneFloatyText(StateNames.CrowdControlImmunity);
                    return true;
                }
            }
            // Null data counts as not immune.
            return false;
        }

        // 버프 면역

        public void AddImmuneBuffs(BuffNames[] immuneBuffs)
        {
            // Each name gains an immunity entry and also removes any current buff with that TID.
            for (int i = 0; i < immuneBuffs.Length; i++)
            {
                AddImmuneBuff(immuneBuffs[i]);
            }
        }

        // 버프 면역

        private void AddImmuneBuff(BuffNames immuneBuff)
        {
            if (immuneBuff != BuffNames.None)
            {
                int buffTID = immuneBuff.Enum32ToInt();
                // The list accepts duplicates, so two buffs that grant the same immunity add two
                // entries and stay independent: releasing one leaves the other's entry.
                ImmuneBuffs.Add(buffTID);
                // Remove logs an error when the buff is not currently applied.
                Remove(buffTID);
            }
        }

        // 버프 면역

        public void RemoveImmuneBuffs(BuffNames[] immunes)
        {
            if (immunes == null)
            {
                return;
            }

            for (int i = 0; i < immunes.Length; i++)
            {
                if (immunes[i] != BuffNames.None)
                {
                    int immune = immunes[i].Enum32ToInt();
                    // List.Remove deletes only the first occurrence, so one entry is released per
                    // name.
                    if (ImmuneBuffs.Contains(immune))
                    {
                        ImmuneBuffs.Remove(immune);
                    }
                }
            }
        }

        // 히트마크 면역

        public bool IsImmuneHitmark(int hitmarkTID)
        {
            // Returns true when the hitmark TID is in the immunity list.
            if (ImmuneHitmarks.Contains(hitmarkTID))
            {
                BitConvert.IntToEnum32<HitmarkNames>(hitmarkTID);
                return true;
            }
            return false;
        }

        // 히트마크 면역

        public void AddImmuneHitmarks(HitmarkNames[] immuneHitmarks)
        {
            for (int i = 0; i < immuneHitmarks.Length; i++)
            {
                AddImmuneHitmark(immuneHitmarks[i]);
            }
        }

        // 히트마크 면역

        private void AddImmuneHitmark(HitmarkNames immuneHitmark)
        {
            if (immuneHitmark == HitmarkNames.None)
            {
                return;
            }

            int hitmarkTID = immuneHitmark.Enum32ToInt();
            // As with buff immunities, duplicate TIDs are kept so that overlapping grants stay
            // counted.
            ImmuneHitmarks.Add(hitmarkTID);
        }

        // 히트마크 면역

        public void RemoveImmuneHitmarks(HitmarkNames[] immunes)
        {
            // Releases hitmark immunities listed on a removed buff entity; a null array does
            // nothing.
            if (immunes == null)
            {
                return;
            }

            for (int i = 0; i < immunes.Length; i++)
            {
                if (immunes[i] == HitmarkNames.None)
                {
                    return;
                }

                int immune = immunes[i].Enum32ToInt();
                if (ImmuneHitmarks.Contains(immune))
                {
                    ImmuneHitmarks.Remove(immune);
                }
            }
        }

        /// <summary>
        /// 면역 ForceVelocity 추가
        /// </summary>
        public void AddImmuneForceVelocitys(FVNames[] forcevelocityNames)
        {
            // Adds one force-velocity immunity entry per name that is not None.
            for (int i = 0; i < forcevelocityNames.Length; i++)
            {
                AddImmuneForceVelocity(forcevelocityNames[i]);
            }
        }

        /// <summary>
        /// 면역 ForceVelocity 추가
        /// </summary>
        private void AddImmuneForceVelocity(FVNames forcevelocityName)
        {
            if (forcevelocityName == FVNames.None)
            {
                return;
            }

            int forcevelocityTID = forcevelocityName.Enum32ToInt();

            // Duplicates are kept, and IsBlockedFV matches any entry.
            ImmuneForceVelocity.Add(forcevelocityTID);
        }

        /// <summary>
        /// 면역 ForceVelocity 제거
        /// </summary>
        public void RemoveImmuneForceVelocitys(FVNames[] immunes)
        {
            // Releases force-velocity immunities for a removed entity, one occurrence per name.
            if (immunes == null)
            {
                return;
            }

            for (int i = 0; i < immunes.Length; i++)
            {
                if (immunes[i] == FVNames.None)
                {
                    return;
                }

                int immune = immunes[i].Enum32ToInt();
                if (ImmuneForceVelocity.Contains(immune))
                {
                    ImmuneForceVelocity.Remove(immune);
                }
            }
        }


        /// <summary>
        /// Boss characters and owners without a floaty text manager show no immunity text.
        /// </summary>
        public void SpawnImmuneFloatyText(StateNames stateName)
        {
            // 보스 제외
            if (Owner is BossCharacter)
            {
                return;
            }

            if (Owner.floatyTextManager == null)
            {
                return;
            }

            // The state name is resolved into display text through StringGetter.
            string stateString = StringGetter.GetStateName(stateName);
            Owner.floatyTextManager.SpawnFloatyImmuneText(stateString);
        }


        /// <summary>
        /// Removes every active buff whose entity is marked IsDeleteOnResurrection.
        /// </summary>
        public void RemoveOnResurrection()
        {
            List<int> buffTIDs = new();
            // The TIDs are collected before any removal because Remove changes Entities; inactive
            // entities are skipped because FindEntity returns null for them.
            List<int> keys = Entities.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                BuffEntity buffEntity = FindEntity(keys[i]);
                if (buffEntity != null)
                {
                    if (buffEntity.IsDeleteOnResurrection)
                    {
                        buffTIDs.Add(buffEntity.TID);
                    }
                }
            }
            RemoveRange(buffTIDs.ToArray());
        }

        // 버프 독립체

        private BuffEntity SpawnBuffEntity(int buffTID, int grade, int level, Character caster)
        {
            // The entity is spawned under this transform and set up in this order: owner lookup,
            // data, grade, level, then activation with the caster; it stays null if spawning
            // fails.
            BuffEntity buffEntity = ResourcesManager.SpawnBuffEntity(transform);
            if (buffEntity != null)
            {
                buffEntity.FindOwnerInParent();
                buffEntity.SetData(buffTID);
                buffEntity.SetGrade(grade);
                buffEntity.SetLevel(level);
                buffEntity.Activated(caster);
            }
            return buffEntity;
        }

        // VFX

        private void SpawnVFX(CharacterFXTypes VFXType)
        {
            // Skips None types and owners without an FX controller; otherwise it delegates to
            // SpawnWeaponCoreFX.
            if (VFXType == CharacterFXTypes.None)
            {
                return;
            }

            if (Owner == null)
            {
                return;
            }

            if (Owner.FXController == null)
            {
                return;
            }

            Owner.FXController.SpawnWeaponCoreFX(VFXType);
        }

        // 초기화

        public void Initialize()
        {
            // Spawn buffs are applied first, so their entities also receive InitializeAttackEntity
            // below.
            ApplyCharacterSpawnBuff();

            List<int> keys = Entities.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                BuffEntity buffEntity = FindEntity(keys[i]);
                if (buffEntity != null)
                {
                    buffEntity.InitializeAttackEntity();
                }
            }
        }

        // 캐릭터 생성 시 적용되는 버프들

        public void ApplyCharacterSpawnBuff()
        {
            // Each spawn buff is inserted at grade 1 and Owner.Level.
            if (Owner.DataCharacter.SpawnBuffs == null)
            {
                return;
            }

            for (int i = 0; i < Owner.DataCharacter.SpawnBuffs.Length; i++)
            {
                // A None entry ends the list: [A, B, None, C] applies only A and B.
                if (Owner.DataCharacter.SpawnBuffs[i] == BuffNames.None)
                {
                    break;
                }
                Insert(Owner.DataCharacter.SpawnBuffs[i], 1, Owner.Level);
            }
        }

        // 현재 걸린 상태이상 버프 갯수

        public int GetStateEffectBuffCount()
        {
            // Counts active entities whose CheckStateEffect is true; inactive ones are skipped
            // because FindEntity returns null.
            int count = 0;

            List<int> keys = Entities.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                BuffEntity buffEntity = FindEntity(keys[i]);
                if (buffEntity != null)
                {
                    if (buffEntity.CheckStateEffect())
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        // Event

        private void SendGlobalEventOnBuffAdded(int buffTID)
        {
            // Player owners send the player event, monster types send the monster event with
            // Owner.SID, and other types send nothing.
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED, buffTID);
                return;
            }

            if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, int>.Send(GlobalEventType.MONSTER_CHARACTER_BUFF_ADDED, Owner.SID, buffTID);
                return;
            }
        }

        private void SendGlobalEventOnBuffRemoved(int buffTID)
        {
            // Mirrors the added events, using the REMOVED event types.
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, buffTID);
                return;
            }

            if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, int>.Send(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, Owner.SID, buffTID);
                return;
            }
        }


        /// <summary>
        /// Shows text only for data with UseFloatyText; the key is "Buff_State_" followed by the
        /// enum name of the buff.
        /// </summary>
        private void SpawnFloatyText(BuffData buffData)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.floatyTextManager == null)
            {
                return;
            }

            if (buffData.UseFloatyText)
            {
                string key = string.Format("Buff_State_{0}", buffData.Name.ToString());
                Owner.floatyTextManager.SpawnFloatyStateTextWithKey(key);
            }
        }

        /// <summary>
        /// Release text works the same way, with the "Release_Buff_State_" prefix and the
        /// UseReleaseFloatyText flag.
        /// </summary>
        private void SpawnReleaseFloatyText(BuffData buffData)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.floatyTextManager == null)
            {
                return;
            }

            if (buffData.UseReleaseFloatyText)
            {
                string key = string.Format("Release_Buff_State_{0}", buffData.Name.ToString());
                Owner.floatyTextManager.SpawnFloatyStateTextWithKey(key);
            }
        }

        #region Container

        /// <summary>
        /// Active buff entities keyed by TID, with at most one per TID.
        /// </summary>
        public Dictionary<int, BuffEntity> Entities = new Dictionary<int, BuffEntity>();
        /// <summary>
        /// Areas keyed by TID, present only for buffs with UseArea.
        /// </summary>
        public Dictionary<int, BuffArea> Areas = new Dictionary<int, BuffArea>();

        // 지속시간
        public List<BuffState> States = new List<BuffState>();

        // 버프 면역
        public List<int> ImmuneBuffs = new List<int>();

        // 히트마크 면역
        public List<int> ImmuneHitmarks = new List<int>();

        // 면역 ForceVelocity
        public List<int> ImmuneForceVelocity = new List<int>();
        #endregion Container

        #region 상태

        /// <summary>
        /// 지속시간 버프가 있는지 찾음
        /// </summary>
        private bool ContainsState(int buffTID)
        {
            // Linear search by TID.
            for (int i = 0; i < States.Count; i++)
            {
                if (States[i].TID == buffTID)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddState(int buffTID, float buffDuration)
        {
            // A state object is fetched from AssetManager on each call; a TID with no state asset
            // adds nothing.
            BuffState buffState = AssetManager.GetBuffStateClone(buffTID);
            if (buffState != null)
            {
                buffState.UpdateState();

                // The effects are applied even when a state for this TID is already listed, but
                // only the first state object is stored.
                ApplyState(buffState, buffDuration);

                if (false == ContainsState(buffTID))
                {
                    States.Add(buffState);
                }
            }
        }

        /// <summary>
        /// Applies the state to each owner subsystem in order; the last two steps can remove other
        /// buffs.
        /// </summary>
        private void ApplyState(BuffState buffState, float buffDuration)
        {
            if (Owner == null)
            {
                return;
            }

            ApplyStatePhysics(buffState);
            ApplyStateAttack(buffState);
            ApplyStateAnimator(buffState);
            ApplyStateRenderer(buffState, buffDuration);
            ApplyStateTrail(buffState);
            ApplyStateImmunity(buffState);
            ApplyBlockStateEffet(buffState);
            ApplyBlockCrowdControl(buffState);
        }

        // Movement

        private void ApplyStatePhysics(BuffState buffState)
        {
            // A state that does not allow owner force velocity resets any that is currently
            // applied.
            if (Owner.physicsController != null)
            {
                if (false == buffState.HasFlag(BuffState.ForceVelocityOwner))
                {
                    if (Owner.physicsController.CheckAppliedOwnerForceVelocity())
                    {
                        Owner.physicsController.ResetForceVelocityExtern();
                    }
                }
            }
        }

        // Attack

        private void ApplyStateAttack(BuffState buffState)
        {
            // Each attack kind the state does not allow is stopped; a blocked charge attack also
            // resets the charge system.
            if (Owner.attackSystem != null)
            {
                if (false == buffState.HasFlag(BuffState.NormalAttack))
                {
                    Owner.attackSystem.StopNormalAttack();
                }

                if (false == buffState.HasFlag(BuffState.ChargeAttack))
                {
                    Owner.attackSystem.StopChargeAttack();
                    if (Owner.chargeSystem != null)
                    {
                        Owner.chargeSystem.ResetCharge();
                    }
                }

                if (false == buffState.HasFlag(BuffState.Skill))
                {
                    Owner.attackSystem.StopSkillAttack();
                }

                if (false == buffState.HasFlag(BuffState.DashAttack))
                {
                    Owner.attackSystem.StopDashAttack();
                }

                if (false == buffState.HasFlag(BuffState.ForceJumpAttack))
                {
                    Owner.attackSystem.StopForceJumpAttack();
                }
            }
        }

        // Animator

        private void ApplyStateAnimator(BuffState buffState)
        {
            // Animation and the no-weapon look are applied only when a character animator exists;
            // the no-weapon look goes to characterRenderer.
            if (Owner.characterAnimator != null)
            {
                if (buffState.HasAnimation())
                {
                    buffState.ApplyAnimation(Owner.characterAnimator);
                }

                if (buffState.NoWeaponType != NoWeaponTypes.HaveWeapon)
                {
                    buffState.ApplyNoWeaponType(Owner.characterRenderer);
                }
            }
        }

        // Renderer

        private void ApplyStateRenderer(BuffState buffState, float buffDuration)
        {
            // Disabling the renderer takes precedence over blinking; a blink lasts for the buff
            // duration at the state's BlinkInterval.
            if (Owner.characterRenderer != null)
            {
                if (buffState.IsDisableRenderer)
                {
                    Owner.DisableRenderer();
                    return;
                }
                if (buffState.IsBlinkRenderer)
                {
                    Owner.BlinkRenderer(buffDuration, buffState.BlinkInterval);
                }
            }
        }


        private void ApplyStateTrail(BuffState buffState)
        {
            // Activates the state's trail when it names one.
            if (Owner.trailController != null)
            {
                if (buffState.TrailName != CharacterTrailNames.None)
                {
                    Owner.trailController.ActivateTrail(buffState.TrailName);
                }
            }
        }

        // 면역

        private void ApplyStateImmunity(BuffState buffState)
        {
            // Hands the owner's vital to the state so that the state can set immunity on it.
            if (Owner == null)
            {
                return;
            }

            if (Owner.MyVital == null)
            {
                return;
            }

            buffState.SetImmunityVital(Owner.MyVital);
        }

        /// <summary>
        /// 상태이상
        /// </summary>
        private void ApplyBlockStateEffet(BuffState buffState)
        {
            // A state that does not allow StateEffect removes every current status-effect buff
            // through Owner.buffSystem.
            if (!buffState.HasFlag(BuffState.StateEffect))
            {
                // 증상이 피해를 입을 경우, 추가 될 수 없음 (지속적으로 버프 차단)
                int[] buffList = FindStateEffectEntity();
                for (int i = 0; i < buffList.Length; i++)
                {
                    Owner.buffSystem.Remove(buffList[i]);
                }
            }
        }

        /// <summary>
        /// CC기
        /// </summary>
        private void ApplyBlockCrowdControl(BuffState buffState)
        {
            // Same as the status-effect check, for crowd-control buffs and the CrowdControl flag.
            if (!buffState.HasFlag(BuffState.CrowdControl))
            {
                // 증상이 피해를 입을 경우, 추가 될 수 없음 (지속적으로 버프 차단)
                int[] buffList = FindCrowdControlEntity();
                for (int i = 0; i < buffList.Length; i++)
                {
                    Owner.buffSystem.Remove(buffList[i]);
                }
            }
        }

        // 버프 지속시간 상태 제거

        private void RemoveState(int buffTID)
        {
            // Removes only the first state with this TID; with one state per TID, that is all of
            // them.
            for (int i = 0; i < States.Count; i++)
            {
                if (States[i].TID == buffTID)
                {
                    States.RemoveAt(i);
                    break;
                }
            }

            // Release effects use a fresh state from AssetManager, not the stored object, and run
            // even when no state was listed.
            BuffState buffState = AssetManager.GetBuffStateClone(buffTID);
            if (buffState != null)
            {
                ReleaseStateAnimation(buffState);
                ReleaseStateRenderer(buffState);
                ReleaseStateTrail(buffState);
                ReleaseStateImmunity(buffState);
                ReleaseStateNoWeapon(buffState);
            }
        }

        private void ReleaseStateAnimation(BuffState buffState)
        {
            // After the animation is released, any remaining state that uses the same parameter
            // applies its animation again, so an overlapping state keeps control of that
            // parameter.
            if (buffState.HasAnimation())
            {
                buffState.ReleaseAnimation(Owner.characterAnimator);

                // 다른 State 중 같은 파라메터 찾아서 적용
                for (int i = 0; i < buffState.Animations.Length; i++)
                {
                    BuffAnimation buffAnimation = buffState.Animations[i];
                    for (int j = 0; j < States.Count; j++)
                    {
                        if (false == string.IsNullOrEmpty(buffAnimation.ParameterName))
                        {
                            if (States[j].HasAnimationParameter(buffAnimation.ParameterName))
                            {
                                States[j].ApplyAnimation(Owner.characterAnimator);
                            }
                        }
                    }
                }
            }
        }

        private void ReleaseStateRenderer(BuffState buffState)
        {
            // Only the disable flag is undone here; blinking is not handled on release.
            if (buffState.IsDisableRenderer)
            {
                Owner.EnableRenderer();
            }
        }

        private void ReleaseStateTrail(BuffState buffState)
        {
            // Deactivates the trail this state activated.
            if (Owner.trailController != null)
            {
                if (buffState.TrailName != CharacterTrailNames.None)
                {
                    Owner.trailController.DeactivateTrail(buffState.TrailName);
                }
            }
        }

        // 면역

        private void ReleaseStateImmunity(BuffState buffState)
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.MyVital == null)
            {
                return;
            }

            // Undoes the immunity that the state set on the owner's vital.
            buffState.ResetImmunityVital(Owner.MyVital);
        }

        // 무기 약탈

        private void ReleaseStateNoWeapon(BuffState buffState)
        {
            // If another remaining state has a no-weapon type, the first one found is applied
            // again and the weapon stays hidden; only when none remains is the no-weapon look
            // released.
            for (int i = 0; i < States.Count; i++)
            {
                if (buffState.Name != States[i].Name)
                {
                    if (States[i].NoWeaponType != NoWeaponTypes.HaveWeapon)
                    {
                        States[i].ApplyNoWeaponType(Owner.characterRenderer);
                        return;
                    }
                }
            }

            buffState.ReleaseNoWeaponType(Owner.characterRenderer);
        }

        #endregion
    }
}
