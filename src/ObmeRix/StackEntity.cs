/*
 * Tracks a named stack count on a character and fires effects as thresholds are crossed.
 * Initialize loads the stack data and derives MaxCount, AttackCount, RemoveCount and Duration from
 * it plus player stat bonuses. Each SetCount then, in a fixed order, inserts the buff, spawns and
 * activates an attack entity, refreshes the UI gauge, removes the stack, and applies the max
 * result with an optional cooldown, then broadcasts an added or level-up event. Removal of the
 * granted buff resets the count through global events chosen by owner type, and monster-owned
 * stacks recompute their limits whenever the player spawns.
 */
#define METHOD_CHECK_STACK

using Lean.Pool;
using System.Collections;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;
using static ObmeRix.AttackEntity;

namespace ObmeRix
{
    //===========================================================
    /// <summary>
    ///  캐릭터 상태(스택) 행동(공격, 버프 등) <br />
    /// 적/AI 캐릭터에 추가되는 객체 <br />
    /// 플레이어 캐릭터에 추가되는 객체 <br /><br />
    /// 
    /// * 스택은 쌓이다 <br />
    /// * 스택은 반드시 최대 수치에 도달해야 행동이 작동될 수 있다 <br />
    /// * 47 (Burn, 화상) <br />
    /// * 48 (Ignition, 발화) <br />
    /// * 50 (Heat, 가열) <br />
    /// * 53 (Frozen, 빙결) <br />
    /// * 57 (GunDiffusion, 총기난사)
    /// * 102 (GaleBlade, 질풍검) <br />
    /// </summary>
    //===========================================================
    public class StackEntity : XBehaviour, IPoolable
    {
        public StackNames Name;						// 스택 타입
        public string StackNameString;				// 스택 타입 이름
        public int Count;							// 스택 수
        public int MaxCount;						// 스택 최대 수

        public int AttackCount;						// 공격 히트마크를 스폰하는 형성을 호출하는 스택 수
        public int RemoveCount;						// 스택을 종료하는 형성을 호출하는 스택 수
        public float Duration;						// 스택 지속시간

        public AttackEntity AttackEntity;
        public UIStackGroup StackGroup;

        public Coroutine TimerCoroutine;

        /// <summary>
        /// Resolved lazily by Owner from the parent hierarchy.
        /// </summary>
        private Character _owner;
        /// <summary>
        /// When set, used instead of the owner as the source of the spawned attack entity.
        /// </summary>
        private Character _attacker;
        /// <summary>
        /// Null until Initialize runs; almost every threshold check reads it.
        /// </summary>
        private StackData _dataStack;
        /// <summary>
        /// While true, AddCount is ignored; SetCount itself is not blocked.
        /// </summary>
        private bool _isCooldowning;
        /// <summary>
        /// Grade and level passed to buff insertion unless the data makes the buff level follow
        /// Count.
        /// </summary>
        private int _grade;
        private int _level;

        public bool UseSave
        {
            get
            {
                return _dataStack != null && _dataStack.UseSave;
            }
        }

        public Character Owner
        {
            get
            {
                // A missing parent is looked up again on every access, since a null result is
                // never cached.
                if (_owner == null)
                {
                    _owner = this.FindFirstParentCompnent<Character>();
                }

                return _owner;
            }
        }

        /// <summary>
        /// Any AttackEntity already under this object is picked up here, and SpawnStackAttackEntity
        /// will then reuse it instead of spawning one.
        /// </summary>
        public override void AutoGetComponents()
        {
            AttackEntity = GetComponentInChildren<AttackEntity>();
        }

        public override void AutoSetting()
        {
            if (Name != StackNames.None)
            {
                StackNameString = Name.ToString();
            }
        }

        public override void AutoNaming()
        {
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        /// <summary>
        /// The UI entry is removed before the object goes back to the pool.
        /// </summary>
        public void Despawn()
        {
            if (StackGroup != null)
            {
                StackGroup.RemoveStack(Name);
            }

            if (gameObject != null)
            {
                ResourcesManager.Despawn(gameObject);
            }
        }

        /// <summary>
        /// LoadStackData must come first, since every Set call reads the loaded data.
        /// </summary>
        public void Initialize()
        {
            LoadStackData();
            SetMaxCount();
            SetAttackCount();
            SetRemoveCount();
            SetDuration();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // Registration depends on the owner's type. Players listen for their buff removal, and
            // monsters listen for SID-tagged buff removal and player spawns. Any other type
            // registers nothing.
            if (Owner == null)
            {
                return;
            }

            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<int>.Register(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnCharacterBuffRemoved);

            }
            else if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, int>.Register(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnCharacterBuffRemoved);
                GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            }
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            if (Owner == null)
            {
                return;
            }

            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED, OnCharacterBuffRemoved);
            }
            else if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, int>.Unregister(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, OnCharacterBuffRemoved);
                GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            }
        }

        private void OnCharacterBuffRemoved(int buffTID)
        {
            // When the buff this stack grants is removed elsewhere, the count returns to zero and
            // the gauge is taken down. The remove event and deactivation buff of RemoveStack are
            // not triggered.
            BuffNames buffName = BitConvert.IntToEnum32<BuffNames>(buffTID);
            if (_dataStack.Buff == buffName)
            {
                ResetCount();
            }
        }

        private void OnCharacterBuffRemoved(SID sid, int buffTID)
        {
            // The monster event is shared by all monsters, so the SID check keeps other monsters'
            // removals from resetting this stack.
            if (Owner.SID != sid)
            {
                return;
            }

            BuffNames buffName = BitConvert.IntToEnum32<BuffNames>(buffTID);
            if (_dataStack.Buff == buffName)
            {
                ResetCount();
            }
        }

        /// <summary>
        /// The bonuses come from the current player's stats, so they are refreshed for a new
        /// player. Count is not re-clamped to the new MaxCount here.
        /// </summary>
        private void OnPlayerCharacterSpawned()
        {
            SetMaxCount();
            SetAttackCount();
            SetRemoveCount();
            SetDuration();
        }

        private void LoadStackData()
        {
            _dataStack = JsonDataManager.FindStackDataClone(Name);
        }

        public void SetAttacker(Character attacker)
        {
            _attacker = attacker;
        }

        /// <summary>
        /// Example: a data MaxCount of 5 and a player HeatStackMaxLevel of 2 give a Heat MaxCount
        /// of 7. Without a player, or for names not listed, the data value is used unchanged.
        /// Ignition reads the burn stat.
        /// </summary>
        public void SetMaxCount()
        {
            var addCount = 0;
            if (CharacterManager.playerCharacter != null)
            {
                switch (Name)
                {
                    case StackNames.Ignition:
                        addCount = CharacterManager.playerCharacter.statSystem.FindValueToInt(StatNames.BurnMaxStackCount);
                        break;

                    case StackNames.Heat:
                        addCount = CharacterManager.playerCharacter.statSystem.FindValueToInt(StatNames.HeatStackMaxLevel);
                        break;

                    case StackNames.GunDiffusion:
                        addCount = CharacterManager.playerCharacter.statSystem.FindValueToInt(StatNames.GunDiffusionStackMaxLevel);
                        break;

                    case StackNames.GaleBlade:
                        addCount = CharacterManager.playerCharacter.statSystem.FindValueToInt(StatNames.GaleBladeMaxLevel);
                        break;
                }
            }

            MaxCount = _dataStack.MaxCount + addCount;
        }

        /// <summary>
        /// Only Ignition gets a bonus, from the burn attack stat, and only when a player character
        /// exists.
        /// </summary>
        public void SetAttackCount()
        {
            AttackCount = _dataStack.AttackStackCount;

            if (CharacterManager.playerCharacter != null)
            {
                switch (Name)
                {
                    case StackNames.Ignition:
                        AttackCount += CharacterManager.playerCharacter.statSystem.FindValueToInt(StatNames.BurnAttackStackCount);
                        break;
                }
            }
        }

        /// <summary>
        /// Only Frozen adds a player stat; a result of 0 disables removal in CheckRemoveCount.
        /// </summary>
        public void SetRemoveCount()
        {
            RemoveCount = _dataStack.RemoveCount;

            switch (Name)
            {
                case StackNames.Frozen:
                    RemoveCount += StatEx.FindPlayerValueToInt(StatNames.FrozenStackRemoveCount);
                    break;
            }
        }

        /// <summary>
        /// Heat and GunDiffusion add player stat seconds to the data duration.
        /// </summary>
        public void SetDuration()
        {
            var addValue = _dataStack.Duration;
            switch (Name)
            {
                case StackNames.Heat:
                    addValue += StatEx.FindPlayerValue(StatNames.HeatStackDuration);
                    break;

                case StackNames.GunDiffusion:
                    addValue += StatEx.FindPlayerValue(StatNames.GunDiffusionStackDuration);
                    break;
            }

            Duration = addValue;
        }

        public void SetLevel(int level)
        {
            _level = level;
        }

        public void SetGrade(int grade)
        {
            _grade = grade;
        }

        /// <summary>
        /// Runs on reaching RemoveCount and as the gauge's expiry callback set in
        /// ActivateStackGroup.
        /// </summary>
        private void RemoveStack()
        {
            ResetCount();
            RemoveBuff();
            AddOnDeactivateBuff();
            SendRemoveStackGlobalEvent();
        }

        public void AddCount()
        {
            // Increments by one unless a max-count cooldown is running.
            if (_isCooldowning == false)
            {
                SetCount(Count + 1);
            }
        }

        /// <summary>
        /// Count is clamped to MaxCount, then each check runs against the new value in order.
        /// Example with MaxCount 5 and AttackCount 2: reaching 4 fires the attack, and reaching 5
        /// runs the max result. If that result is ResetCount, Count is 0 by the final step, so
        /// neither the added nor the level-up event is sent. Removal is checked before the max, so
        /// a stack removed at RemoveCount does not reach the max branch in the same call when
        /// MaxCount is positive.
        /// </summary>
        public void SetCount(int count)
        {
            Count = Mathf.Min(count, MaxCount);

            // Runs on every call at or above the threshold, so the buff is inserted again with
            // each further stack. With UseBuffLevelToStack its level is the current Count.
            if (CheckBuffCount() == true)
            {
                AddBuff();
            }

            if (CheckAttackCount() == true)
            {
                SpawnStackAttackEntity();
                ActivateAttack();
            }

            if (CheckActivateCount() == true)
            {
                ActivateStackGroup();
            }

            if (CheckRemoveCount() == true)
            {
                RemoveStack();
            }

            if (CheckMaxCount() == true)
            {
                ExecuteResult(_dataStack.MaxResult);
                if (_dataStack.Cooldown > 0f)
                {
                    StartXCoroutine(ProcessCooldown());
                }
            }

            // Count 1 is reported as newly added and higher values as a level-up; zero sends
            // nothing.
            if (Count == 1)
            {
                SendAddStackGlobalEvent();
            }
            else if (Count > 1)
            {
                SendLevelUpStackGlobalEvent();
            }
        }

        /// <summary>
        /// Clears the count and the UI gauge only; the buff stays until RemoveBuff.
        /// </summary>
        public void ResetCount()
        {
            Count = 0;
            DeactivateStackGroup();
        }

        public bool CheckBuffCount()
        {
            return Count >= _dataStack.BuffStackCount;
        }

        public bool CheckActivateCount()
        {
            return Count >= _dataStack.ActivateCount;
        }

        public bool CheckRemoveCount()
        {
            // A RemoveCount of zero means the stack is never removed by count.
            if (RemoveCount == 0)
            {
                return false;
            }

            return Count >= RemoveCount;
        }

        public bool CheckMaxCount()
        {
            return Count >= MaxCount;
        }

        private bool CheckAttackCount()
        {
            // The zero check prevents a modulo by zero and disables attacks. Otherwise the attack
            // fires at every multiple; for example, AttackCount 3 fires at 3, 6 and 9.
            if (AttackCount == 0 || Count == 0)
            {
                return false;
            }

            return Count % AttackCount == 0;
        }

        private void SpawnStackAttackEntity()
        {
            // Stacks whose data names no hitmark never spawn an attack entity.
            if (_dataStack.AttackHitmark == HitmarkNames.None)
            {
                return;
            }

            // The entity is spawned once and reused on later attack thresholds. Its grade and
            // level are fixed at 1, and a target-type entity is aimed at the owner's own vital.
            if (AttackEntity != null)
            {
                return;
            }

            AttackEntity attackEntity = SpawnAttackEntity();
            if (attackEntity != null)
            {
                attackEntity.ParentType = ParentTypes.Stack;

                attackEntity.SetGrade(1);
                attackEntity.SetLevel(1);

                if (attackEntity.EntityType == AttackEntityTypes.Target)
                {
                    attackEntity.AddTarget(Owner.MyVital);
                }

                this.AttackEntity = attackEntity;
            }
        }

        private AttackEntity SpawnAttackEntity()
        {
            // The attacker, when set by SetAttacker, is the spawn source; otherwise the owner is.
            if (_attacker != null)
            {
                return ResourcesManager.SpawnAttackEntity(_attacker, _dataStack.AttackHitmark, transform);
            }
            else
            {
                return ResourcesManager.SpawnAttackEntity(Owner, _dataStack.AttackHitmark, transform);
            }
        }

        private void ActivateAttack()
        {
            if (AttackEntity != null)
            {
                AttackEntity.Activate();
            }
        }

        private void AddBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            if (_dataStack.Buff == BuffNames.None)
            {
                return;
            }

            // With UseBuffLevelToStack the buff is inserted at grade 1 with the stack count as its
            // level; otherwise the stored grade and level are used.
            if (_dataStack.UseBuffLevelToStack == true)
            {
                Owner.buffSystem.Insert(_dataStack.Buff, 1, Count);
            }
            else
            {
                Owner.buffSystem.Insert(_dataStack.Buff, _grade, _level);
            }
        }

        public void RemoveBuff()
        {
            // Removes only a buff the owner currently holds.
            if (Owner != null && Owner.buffSystem.ContainsKey(_dataStack.Buff) == true)
            {
                Owner.buffSystem.Remove(_dataStack.Buff);
            }
        }

        /// <summary>
        /// Inserts the follow-up buff that the data names for deactivation, with the same grade and
        /// level rules as AddBuff.
        /// </summary>
        private void AddOnDeactivateBuff()
        {
            if (Owner == null)
            {
                return;
            }

            if (Owner.buffSystem == null)
            {
                return;
            }

            if (_dataStack.OnDeactivedBuff == BuffNames.None)
            {
                return;
            }

            if (_dataStack.UseBuffLevelToStack == true)
            {
                Owner.buffSystem.Insert(_dataStack.OnDeactivedBuff, 1, Count);
            }
            else
            {
                Owner.buffSystem.Insert(_dataStack.OnDeactivedBuff, _grade, _level);
            }
        }

        /// <summary>
        /// Called on every SetCount at or above ActivateCount, pushing the current Duration,
        /// MaxCount and Count to the gauge. RemoveStack is passed as the duration callback.
        /// </summary>
        private void ActivateStackGroup()
        {
            if (StackGroup != null)
            {
                StackGroup.InitializeGauge(Name);
                StackGroup.SetDuration(Name, Duration, RemoveStack);
                StackGroup.SetMaxStack(Name, MaxCount);
                StackGroup.SetStack(Name, Count);
            }
        }

        private void DeactivateStackGroup()
        {
            if (StackGroup != null)
            {
                StackGroup.RemoveStack(Name);
            }
        }

        /// <summary>
        /// Only ResetCount has an effect; any other result value does nothing.
        /// </summary>
        private void ExecuteResult(StackResults result)
        {
            if (result == StackResults.ResetCount)
            {
                ResetCount();
            }
        }

        /// <summary>
        /// Started each time the max is reached with a positive Cooldown; AddCount is blocked for
        /// that many seconds.
        /// </summary>
        private IEnumerator ProcessCooldown()
        {
            _isCooldowning = true;
            yield return new WaitForSeconds(_dataStack.Cooldown);
            _isCooldowning = false;
        }

        /// <summary>
        /// Player stacks send the name only, while monster stacks include the owner SID so
        /// listeners can tell monsters apart. Other owner types send nothing.
        /// </summary>
        public void SendAddStackGlobalEvent()
        {
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StackNames>.Send(GlobalEventType.PLAYER_CHARACTER_STACK_ADDED, Name);
            }
            else if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, StackNames>.Send(GlobalEventType.MONSTER_CHARACTER_STACK_ADDED, Owner.SID, Name);
            }
        }

        private void SendLevelUpStackGlobalEvent()
        {
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StackNames>.Send(GlobalEventType.PLAYER_CHARACTER_STACK_LEVELUP, Name);
            }
            else if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, StackNames>.Send(GlobalEventType.MONSTER_CHARACTER_STACK_LEVELUP, Owner.SID, Name);
            }
        }

        public void SendRemoveStackGlobalEvent()
        {
            if (Owner.Type == CharacterTypes.Player)
            {
                GlobalEvent<StackNames>.Send(GlobalEventType.PLAYER_CHARACTER_STACK_REMOVED, Name);
            }
            else if (Owner.Type.IsMonster())
            {
                GlobalEvent<SID, StackNames>.Send(GlobalEventType.MONSTER_CHARACTER_STACK_REMOVED, Owner.SID, Name);
            }
        }
    }
}
