/*
 * Tracks the player's owned cores by TID, which core fills each attack slot, and every core TID
 * ever owned. Add looks up table data through JsonDataManager, runs AddPlayerAttack to set the
 * slot before the core is stored, removes any condition core, checks set achievements and raises
 * events. Remove, LevelUp, LevelDown and the grade methods route through ContainsKey and Set, so
 * GlobalEvent notifications go out from a few shared places. PlayerAttacks holds TIDs, not cores,
 * and the Find and FindCoreType overloads resolve a slot back to the stored XCore through MyCores.
 */
namespace ObmeRix.Data.Game
{
    using System.Linq;
    using UnityEngine;
    using System.Collections.Generic;

    [System.Serializable]
    public class GameDataCore
    {
        /// <summary>
        /// Returns 0 instead of throwing when MyCores is null, for example after deserialization
        /// leaves the field unset.
        /// </summary>
        public int CoreCount {
            get {
                if (this.MyCores == null)
                {
                    return 0;
                }
                return this.MyCores.Count;
            }
        }

        /// <summary>
        /// Builds a new array on each read, in the dictionary's enumeration order; unlike CoreCount
        /// it does not check MyCores for null.
        /// </summary>
        public int[] CoreKeys => this.MyCores.Keys.ToArray();

        /// <summary>
        /// A new array is built on every access, so loops that read Cores[i] and Cores.Length copy
        /// the values again on each use.
        /// </summary>
        public XCore[] Cores => this.MyCores.Values.ToArray();

        // 보유하고 있는 코어 목록 <TID, 코어>
        public Dictionary<int, XCore> MyCores = new Dictionary<int, XCore>();
        // 공격 방식에 맞는 코어 <코어종류, TID>
        public Dictionary<CoreAttackMethods, int> PlayerAttacks = new Dictionary<CoreAttackMethods, int>();
        // 장착해본적이 있는 코어, 한번이라도 보유한 코어는 저장됨
        public List<int> CoresHaveEverHad = new List<int>();

        public void Add(CoreNames coreName, GradeNames grade, int addLevel)
        {
            Add(BitConvert.Enum32ToInt(coreName), grade, addLevel);
        }

        /// <summary>
        /// TID 0 and TIDs with no table data are ignored. A TID already owned is only levelled up
        /// by addLevel, and the grade argument is dropped. A new core is built at the given grade
        /// and level.
        /// </summary>
        private void Add(int tid, GradeNames grade, int addLevel)
        {
            if (tid == 0)
            {
                return;
            }

            if (ContainsKey(tid))
            {
                LevelUp(tid, addLevel);
                return;
            }

            CoreData data = JsonDataManager.FindCoreDataClone(tid);
            if (data == null)
            {
                return;
            }
            XCore core = new XCore(tid, BitConvert.Enum32ToInt(grade), addLevel);

            // Slot bookkeeping runs while the new core is not yet in MyCores, so any Remove call
            // made inside it cannot remove this core itself.
            AddPlayerAttack(data);

            MyCores.Add(tid, core);

            // 특정 코어가 다른 코어와 묶여있는 경우에는
            if (data.IsEnhanced)
            {
                // 제약 코어를 제거시켜준다.
                Remove(data.EnhanceConditionCore);
            }

            // 하이퍼 코어인 경우
            if (data.CoreAttackMethod == CoreAttackMethods.Active)
            {
                GlobalEvent.Send(GlobalEventType.PLAYER_HYPER_CORE_ADDED);
            }
            // Runs only for a newly added TID, after the core and its slot are stored, and before
            // the core-added event carries its TID, grade and level.
            TryAddCoreAchievement(data);
            GlobalEvent<int, int, int>.Send(GlobalEventType.PLAYER_CORE_ADDED, tid, core.Grade, core.Level);
        }

        /// <summary>
        /// Records the TID once in CoresHaveEverHad, then grants the set achievement only if every
        /// table TID of the same type is in that list. For example, with type TIDs {a, b, c} and a
        /// and b already recorded, adding c grants it. If the table returns no TIDs, the loop finds
        /// nothing missing and the achievement is granted.
        /// </summary>
        private void TryAddCoreAchievement(CoreData data)
        {
            if (!CoresHaveEverHad.Contains(data.TID))
            {
                CoresHaveEverHad.Add(data.TID);
            }

            int[] typeList = JsonDataManager.FindCoreTIDCloneWithType(data.Type);
            for (int i = 0; i < typeList.Length; i++)
            {
                // 같은 속성의 코어를 하나라도 보유하지 않았다면
                if (CoresHaveEverHad.Contains(typeList[i]) == false)
                {
                    return;
                }
            }

            // 같은 속성의 코어를 전부 보유했다면 업적 달성해
            switch (data.Type)
            {
                // Only Electric, Ignition and Frozen have an achievement; other types fall through
                // with no effect.
                case CoreTypes.Electric:
                    GameApp.data.achievements.Add(GameAchievements.Obtain_All_Electric_Cores);
                    break;
                case CoreTypes.Ignition:
                    GameApp.data.achievements.Add(GameAchievements.Obtain_All_Ignition_Cores);
                    break;
                case CoreTypes.Frozen:
                    GameApp.data.achievements.Add(GameAchievements.Obtain_All_Frozen_Cores);
                    break;
            }
        }

        /// <summary>
        /// Weapon cores take the Weapon slot only at priority 1, which first clears the Weapon,
        /// Attack and Skill slots. Other methods except None replace the slot holder for their
        /// method. Barrier cores also overwrite or create the Barrier slot, whatever their attack
        /// method.
        /// </summary>
        private void AddPlayerAttack(CoreData data)
        {
            // 무기인 경우에는 우선순위를 체크한다.
            if (data.CoreAttackMethod == CoreAttackMethods.Weapon)
            {
                // A weapon core with any other priority is still owned but fills no slot.
                if (data.Priority == 1)
                {
                    // 이전에 장착한 공격타입 코어 제거
                    RemoveAttackOrSkill();
                    PlayerAttacks.Add(data.CoreAttackMethod, data.TID);
                }
            }
            // 무기 코어 이외의 코어는
            else
            {
                // 코어 공격 타입이 None 이 아닌 경우에만
                if (data.CoreAttackMethod != CoreAttackMethods.None)
                {
                    // 대채할 공격 방식을 가진 코어를 찾아서
                    if (PlayerAttacks.ContainsKey(data.CoreAttackMethod))
                    {
                        // 제거해 주고
                        Remove(PlayerAttacks[data.CoreAttackMethod]);
                        Remove(data.TID);
                    }
                    // Dictionary.Add throws if the key is still present, so this depends on the
                    // Remove above having dropped the slot through RemovePlayerAttack.
                    PlayerAttacks.Add(data.CoreAttackMethod, data.TID);
                }
            }

            // 배리어 코어인 경우에는
            if (data.IsBarrier)
            {
                // 배리어가 이미 있다면
                if (PlayerAttacks.ContainsKey(CoreAttackMethods.Barrier))
                {
                    // 새로 코어로 변경
                    PlayerAttacks[CoreAttackMethods.Barrier] = data.TID;
                }
                else
                {
                    // 배리어가 없다면 새로 추가
                    PlayerAttacks.Add(CoreAttackMethods.Barrier, data.TID);
                }
            }
        }

        private void Remove(CoreNames coreName)
        {
            Remove(BitConvert.Enum32ToInt(coreName));
        }

        /// <summary>
        /// Does nothing for an unowned TID. It clears the core's slots, deletes it from MyCores and
        /// then raises events, with an extra hyper-core event for Active cores. CoresHaveEverHad is
        /// kept.
        /// </summary>
        public void Remove(int tid)
        {
            if (ContainsKey(tid) == false)
            {
                return;
            }

            CoreData data = JsonDataManager.FindCoreDataClone(tid);
            if (data.CoreAttackMethod == CoreAttackMethods.Weapon)
            {
                // A weapon core clears the weapon-related slots only when it is the one in the
                // Weapon slot; an unequipped weapon core is removed without touching slots.
                if (PlayerAttacks.TryGetValue(CoreAttackMethods.Weapon, out int weaponTid) && weaponTid == tid)
                {
                    RemoveAttackOrSkill();
                }
            }
            else
            {
                RemovePlayerAttack(data);
            }

            MyCores.Remove(tid);

            // 하이퍼 코어인 경우
            if (data.CoreAttackMethod == CoreAttackMethods.Active)
            {
                GlobalEvent.Send(GlobalEventType.PLAYER_HYPER_CORE_REMOVED);
            }

            GlobalEvent<int>.Send(GlobalEventType.PLAYER_CORE_REMOVED, tid);
        }

        /// <summary>
        /// Drops the slot for the core's attack method whichever TID holds it, but drops the
        /// Barrier slot only when this core is the one in it.
        /// </summary>
        private void RemovePlayerAttack(CoreData data)
        {
            if (PlayerAttacks.ContainsKey(data.CoreAttackMethod))
            {
                PlayerAttacks.Remove(data.CoreAttackMethod);
            }
            if (data.IsBarrier && PlayerAttacks.TryGetValue(CoreAttackMethods.Barrier, out int barrierTid) && barrierTid == data.TID)
            {
                PlayerAttacks.Remove(CoreAttackMethods.Barrier);
            }
        }

        /// <summary>
        /// Empties the Weapon, Attack and Skill slots and removes the equipped weapon core from
        /// MyCores.
        /// </summary>
        public void RemoveAttackOrSkill()
        {
            // 공격을 무기로 바꿀 경우에는 장착하고 있던 무기 공격을 제거하고 기본공격 코어를 장착한다
            if (PlayerAttacks.ContainsKey(CoreAttackMethods.Weapon))
            {
                int tid = PlayerAttacks[CoreAttackMethods.Weapon];
                // The key is dropped before calling Remove, so Remove's check that this TID is the
                // equipped weapon fails and it does not call back into this method.
                PlayerAttacks.Remove(CoreAttackMethods.Weapon);
                Remove(tid);
            }

            if (PlayerAttacks.ContainsKey(CoreAttackMethods.Attack))
            {
                PlayerAttacks.Remove(CoreAttackMethods.Attack);
            }
            if (PlayerAttacks.ContainsKey(CoreAttackMethods.Skill))
            {
                PlayerAttacks.Remove(CoreAttackMethods.Skill);
            }
        }

        /// <summary>
        /// Ownership and slots are reset, but CoresHaveEverHad is kept, so achievement progress
        /// survives.
        /// </summary>
        public void Clear()
        {
            MyCores.Clear();
            PlayerAttacks.Clear();
        }

        // 특정 코어의 보유 여부를 판단합니다.
        public bool ContainsKey(int tid)
        {

            // Guards a null or empty dictionary so callers get false instead of an exception.
            if (this.MyCores == null || this.MyCores.Count == 0)
            {
                return false;
            }
            return this.MyCores.ContainsKey(tid);
        }

        public bool ContainsKey(CoreNames coreName)
        {
            return ContainsKey(BitConvert.Enum32ToInt(coreName));
        }

        // 이러한 종류의 코어들 중 레벨업이 가능한 코어를 하나라도 보유하고 있는지 확인합니다.
        public bool Contains(CoreTypes coreType)
        {
            if (this.MyCores == null || this.MyCores.Count == 0)
            {
                return false;
            }

            // Returns true on the first core of the type whose level is below the table MaxLevel;
            // cores with no table data are skipped, and a type whose owned cores are all at max
            // gives false.
            for (int i = 0; i < this.Cores.Length; i++)
            {
                // 코어타입이 같은 경우에
                if (this.Cores[i].GetCoreType() == coreType)
                {
                    CoreData data = JsonDataManager.FindCoreDataClone(this.Cores[i].TID);
                    if (data == null)
                    {
                        continue;
                    }

                    // 레벨업이 가능한 코어
                    if (this.Cores[i].Level < data.MaxLevel)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // 공격 방식에 해당하는 코어를 보유하고 있는지 판단합니다.
        public bool Contains(CoreAttackMethods method)
        {
            return PlayerAttacks.ContainsKey(method);
        }

        // 공격 방식에 해당하고 우선순위가 일치하는 코어를 보유하고 있는지 판단합니다.
        public bool Contains(CoreAttackMethods method, int priority)
        {
            // Scans owned cores against table data rather than slots, so it also finds weapon
            // cores whose priority kept them out of the Weapon slot.
            for (int i = 0; i < this.Cores.Length; i++)
            {
                CoreData iData = JsonDataManager.FindCoreDataClone(this.Cores[i].TID);
                if (iData.CoreAttackMethod == method && iData.Priority == priority)
                {
                    return true;
                }
            }
            return false;
        }

        // 공격 방식으로 코어를 찾습니다
        public XCore Find(AttackMethods method)
        {
            // Attack and Skill fall back to the Weapon slot only when their own slot is empty;
            // other methods are looked up as converted.
            CoreAttackMethods coreAttackMethod = XAttackComparer.ConvertToCore(method);

            // 공격 방식이 기본 또는 보조 공격 을 하고 있다면
            if (coreAttackMethod == CoreAttackMethods.Attack
                || coreAttackMethod == CoreAttackMethods.Skill)
            {
                // 현재 장착 중인 공격 방식에 기본 또는 보조 공격이 없다면
                if (PlayerAttacks.ContainsKey(coreAttackMethod) == false)
                {
                    // 무기 공격으로 변경합니다.
                    coreAttackMethod = CoreAttackMethods.Weapon;
                }
            }

            if (PlayerAttacks.ContainsKey(coreAttackMethod))
            {
                return Find(PlayerAttacks[coreAttackMethod]);
            }
            return null;
        }

        /// <summary>
        /// Returns the stored instance, not a copy, so edits to it change the saved state without
        /// raising events.
        /// </summary>
        public XCore Find(int tid)
        {
            if (ContainsKey(tid))
            {
                return this.MyCores[tid];
            }
            return null;
        }

        public XCore Find(CoreNames coreName)
        {
            return Find(BitConvert.Enum32ToInt(coreName));
        }

        // 공격 방식에 해당하는 코어를 찾습니다.
        public XCore Find(CoreAttackMethods coreAttackMethod)
        {
            // None and empty slots give null, as does a slot whose TID is no longer in MyCores.
            if (coreAttackMethod != CoreAttackMethods.None)
            {
                if (PlayerAttacks.ContainsKey(coreAttackMethod))
                {
                    return Find(PlayerAttacks[coreAttackMethod]);
                }
            }
            return null;
        }

        // 코어 종류에 해당하는 코어 목록
        public XCore[] FindCoresByType(CoreTypes coreType)
        {
            // Returns clones, so changes to the result do not reach MyCores.
            List<XCore> result = new List<XCore>();

            for (int i = 0; i < this.Cores.Length; i++)
            {
                if (coreType == this.Cores[i].GetCoreType())
                {
                    result.Add(this.Cores[i].Clone());
                }
            }
            return result.ToArray();
        }

        // 코어 종류에 해당하는 코어 목록
        public CoreNames[] FindCoreNamesByType(CoreTypes coreType)
        {
            List<CoreNames> result = new List<CoreNames>();

            for (int i = 0; i < this.Cores.Length; i++)
            {
                if (coreType == this.Cores[i].GetCoreType())
                {
                    result.Add(this.Cores[i].Name);
                }
            }
            return result.ToArray();
        }

        // 공격 방식으로 코어의 종류를 찾습니다.
        public CoreTypes FindCoreType(CoreAttackMethods coreAttackMethod)
        {
            // None and unfilled slots map to CoreTypes.None.
            if (coreAttackMethod == CoreAttackMethods.None)
            {
                return CoreTypes.None;
            }

            if (PlayerAttacks.ContainsKey(coreAttackMethod) == false)
            {
                return CoreTypes.None;
            }

            int tid = PlayerAttacks[coreAttackMethod];
            XCore core = Find(tid);
            return core.GetCoreType();
        }

        // 공격 방식으로 코어의 종류를 찾습니다.
        public CoreTypes FindCoreType(AttackMethods attackMethod)
        {
            CoreAttackMethods coreAttackMethod = XAttackComparer.ConvertToCore(attackMethod);

            // 공격 방식이 기본 또는 보조 공격 을 하고 있다면
            if (coreAttackMethod == CoreAttackMethods.Attack
                || coreAttackMethod == CoreAttackMethods.Skill)
            {
                // Unlike Find(AttackMethods), Attack and Skill are always mapped to Weapon here,
                // even when their own slot is filled.
                coreAttackMethod = CoreAttackMethods.Weapon;
            }

            return FindCoreType(coreAttackMethod);
        }

        // 공격 방식에 데이터 레벨
        public int GetCoreLevel(CoreAttackMethods coreAttackMethod)
        {
            // Returns 0 for None, an empty slot, or a slot whose core is no longer owned.
            if (coreAttackMethod == CoreAttackMethods.None)
            {
                return 0;
            }

            if (PlayerAttacks.ContainsKey(coreAttackMethod) == false)
            {
                return 0;
            }

            int tid = PlayerAttacks[coreAttackMethod];
            XCore core = Find(tid);
            if (core != null)
            {
                return core.Level;
            }
            return 0;
        }

        public void LevelUp(CoreNames coreName, int addLevel)
        {
            LevelUp(BitConvert.Enum32ToInt(coreName), addLevel);
        }

        /// <summary>
        /// Raises the level by addLevel, capped at the table MaxLevel, and keeps the grade. With
        /// MaxLevel 5 and level 3, addLevel 4 gives 7, so the level is set to 5, while addLevel 1
        /// gives 4. A core already at or above MaxLevel is left alone and no event is raised.
        /// </summary>
        public void LevelUp(int tid, int addLevel)
        {
            if (ContainsKey(tid) == false)
            {
                return;
            }

            CoreData data = JsonDataManager.FindCoreDataClone(tid);

            // 레벨업이 가능한 코어인 경우에만
            if (data.MaxLevel > this.MyCores[tid].Level)
            {
                // 레벨 제한에 걸리는 경우
                if (data.MaxLevel <= this.MyCores[tid].Level + addLevel)
                {
                    Set(tid, this.MyCores[tid].Grade, data.MaxLevel);
                }
                else
                {
                    Set(tid, this.MyCores[tid].Grade, this.MyCores[tid].Level + addLevel);
                }
            }
        }

        public void LevelDown(CoreNames coreName)
        {
            LevelDown(BitConvert.Enum32ToInt(coreName));
        }

        /// <summary>
        /// Level 1 drops to removal, with its slot cleanup and removal events, instead of reaching
        /// 0; higher levels go down by exactly 1 through Set.
        /// </summary>
        public void LevelDown(int tid)
        {
            if (ContainsKey(tid) == false)
            {
                return;
            }

            // 코어 레벨이 1보다 작아지면 제거해주기
            if (this.MyCores[tid].Level == 1)
            {
                Remove(tid);
            }
            else
            {
                Set(tid, this.MyCores[tid].Grade, this.MyCores[tid].Level - 1);
            }
        }

        /// <summary>
        /// Raises the grade by 1, capped at the integer value of GradeNames.Epic; the level is
        /// unchanged.
        /// </summary>
        public void Upgrade(int tid)
        {
            if (ContainsKey(tid))
            {
                int level = this.MyCores[tid].Level;
                int newGrade = this.MyCores[tid].Grade + 1;
                newGrade = Mathf.Min(BitConvert.Enum32ToInt(GradeNames.Epic), newGrade);
                Set(tid, newGrade, level);
            }
        }

        public void Downgrade(int tid)
        {
            if (ContainsKey(tid))
            {
                // Lowers the grade by 1 but never below 1.
                Set(tid, Mathf.Max(1, this.MyCores[tid].Grade - 1), this.MyCores[tid].Level);
            }
        }

        /// <summary>
        /// Writes the grade without clamping, unlike Upgrade and Downgrade.
        /// </summary>
        public void SetGrade(int tid, int grade)
        {
            if (ContainsKey(tid))
            {
                Set(tid, grade, this.MyCores[tid].Level);
            }
        }

        public void Set(CoreNames coreName, GradeNames gradeName, int level)
        {
            int tid = BitConvert.Enum32ToInt(coreName);
            int grade = BitConvert.Enum32ToInt(gradeName);
            Set(tid, grade, level);
        }

        /// <summary>
        /// Works only on owned TIDs and writes grade and level with no range check. Every grade or
        /// level change in this class ends here, so the info-changed event, plus the hyper-core
        /// event for Active cores, follows each one.
        /// </summary>
        public void Set(int tid, int grade, int level)
        {
            if (ContainsKey(tid) == false)
            {
                return;
            }

            this.MyCores[tid].Grade = grade;
            this.MyCores[tid].Level = level;

            CoreData data = JsonDataManager.FindCoreDataClone(tid);
            if (data.CoreAttackMethod == CoreAttackMethods.Active)
            {
                GlobalEvent.Send(GlobalEventType.PLAYER_HYPER_CORE_CHANGED);
            }

            GlobalEvent<int, int, int>.Send(GlobalEventType.PLAYER_CORE_INFO_CHANGED, tid, this.MyCores[tid].Grade, this.MyCores[tid].Level);
        }

        #region 인게임 데이터


        /// <summary>
        /// Does the same as Clear: owned cores and slots go, the ever-owned list stays.
        /// </summary>
        public void RemoveIngameData()
        {
            MyCores.Clear();
            PlayerAttacks.Clear();
        }

        #endregion !인게임 데이터

        /// <summary>
        /// Returns an instance with empty collections and no slots filled.
        /// </summary>
        public static GameDataCore CreateDefault()
        {
            GameDataCore core = new GameDataCore();
            core.MyCores = new Dictionary<int, XCore>();
            core.PlayerAttacks = new Dictionary<CoreAttackMethods, int>();
            core.CoresHaveEverHad = new List<int>();
            return core;
        }
    }
}
