/*
 * Picks which cores a player is offered and builds the number lists that fill core description
 * text. The value builders read a core's static data from JsonDataManager and join its buff
 * numbers, then its passive numbers. Each picker shuffles a Deck of candidates, walks it in that
 * random order through shared filters that read the player's owned cores in GameApp.data.core, and
 * keeps the first survivors up to a requested count. The filters read owned-core state at call
 * time, so results change as cores are gained or levelled, and the shuffling means two identical
 * calls can return different picks.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.Data.Game;

namespace ObmeRix
{
    public static class CoreEx
    {
        /// <summary>
        /// Buff numbers come first and passive numbers follow, so text placeholders must keep that
        /// order. A TID of 0, or a core missing from the data (null or TID 0), yields an empty
        /// array, never null.
        /// </summary>
        public static float[] GetValuesForString(this int coreTID, int grade, int level)
        {
            List<float> ret = new List<float>();

            if (coreTID == 0)
            {
                return ret.ToArray();
            }

            CoreData coreData = JsonDataManager.FindCoreDataClone(coreTID);
            if (coreData == null || coreData.TID == 0) { return ret.ToArray(); }

            float[] buffValues = GetBuffValues(coreData, grade, level);
            float[] passiveValues = GetPassiveValues(coreData, grade, level);

            if (buffValues != null)
            {		// 버프
                if (buffValues.Length > 0)
                {
                    ret.AddRange(buffValues);
                }
            }

            if (passiveValues != null)
            {	// 패시브
                if (passiveValues.Length > 0)
                {
                    ret.AddRange(passiveValues);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Joins the numbers of every non-None passive in slot order. None slots are skipped, not
        /// treated as an end marker, so a passive after an empty slot still contributes.
        /// </summary>
        private static float[] GetPassiveValues(CoreData coreData, int grade, int level)
        {
            List<float> ret = new List<float>();

            for (int i = 0; i < coreData.Passives.Length; i++)
            {
                if (coreData.Passives[i] == PassiveNames.None) { continue; }

                float[] values = PassiveEx.GetPassiveValuesForString(coreData.Passives[i], grade, level);
                if (values != null)
                {
                    if (values.Length > 0)
                    {
                        ret.AddRange(values);
                    }
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// For each non-None buff this appends its damage, then its time values, then its stat
        /// values, in that order. Damage is left out when it is exactly 0.
        /// </summary>
        private static float[] GetBuffValues(CoreData coreData, int grade, int level)
        {
            List<float> ret = new List<float>();

            for (int i = 0; i < coreData.Buffs.Length; i++)
            {
                if (coreData.Buffs[i] == BuffNames.None) { continue; }

                var buffDamage = BuffEx.GetBuffDamage(coreData.Buffs[i], grade, level);
                var timeValues = BuffEx.GetBuffTimeValues(coreData.Buffs[i], level);
                var statValues = BuffEx.GetBuffStatValues(coreData.Buffs[i], grade, level);

                if (buffDamage != 0)
                {
                    ret.Add(buffDamage);
                }

                if (timeValues != null)
                {
                    // Time values are emitted only when the buff also has damage or stat values,
                    // so a buff that only has a duration adds nothing. For example, damage 0 with
                    // null stat values drops the times entirely.
                    if (buffDamage != 0 || statValues != null)
                    {
                        ret.AddRange(timeValues);
                    }
                }

                if (statValues != null)
                {
                    ret.AddRange(statValues);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// 무기타입 코어 후보군 선정하는 함수
        /// </summary>
        public static CoreTypes PickWeaponCoreType()
        {
            // The three weapon types are the whole pool. The result is whatever Deck.Pick yields
            // from the freshly shuffled deck, so each call is a new random choice.
            Deck<CoreTypes> deck = new Deck<CoreTypes>();

            deck.Add(CoreTypes.Electric);
            deck.Add(CoreTypes.Ignition);
            deck.Add(CoreTypes.Frozen);

            deck.Shuffle();

            return deck.Pick();
        }

        /// <summary>
        /// [Old] 무기타입 코어 후보군 선정하는 함수
        /// </summary>
        public static CoreTypes[] PickWeaponCoreTypes(int count)
        {
            // Uses the same three-type pool as the single pick and reads the first count entries
            // of the shuffled deck by index, so only three types exist to draw from.
            Deck<CoreTypes> deck = new Deck<CoreTypes>();

            deck.Add(CoreTypes.Electric);
            deck.Add(CoreTypes.Ignition);
            deck.Add(CoreTypes.Frozen);

            deck.Shuffle();

            CoreTypes[] coreTypes = new CoreTypes[count];
            for (int i = 0; i < count; i++)
            {
                coreTypes[i] = deck.Get(i);
            }
            return coreTypes;
        }

        public static CoreNames[] PickWeaponCoreCandidateNames(CoreTypes coreType)
        {
            // Each weapon core type maps to its fixed A, B and C cores. Any other type returns
            // null, so callers must check the result before iterating it.
            if (coreType == CoreTypes.Electric)
            {
                return new CoreNames[] {
                    CoreNames.ElectricWeapon_A,
                    CoreNames.ElectricWeapon_B,
                    CoreNames.ElectricWeapon_C,
                };
            }
            else if (coreType == CoreTypes.Ignition)
            {
                return new CoreNames[] {
                    CoreNames.IgnitionWeapon_A,
                    CoreNames.IgnitionWeapon_B,
                    CoreNames.IgnitionWeapon_C,
                };
            }
            else if (coreType == CoreTypes.Frozen)
            {
                return new CoreNames[] {
                    CoreNames.FrozenWeapon_A,
                    CoreNames.FrozenWeapon_B,
                    CoreNames.FrozenWeapon_C,
                };
            }

            return null;
        }

        /// <summary>
        /// 코어강화 후보군 선정하는 함수
        /// </summary>
        public static CoreNames[] PickEnhanceCoreCandidateNames(int candidateCount)
        {
            // canNames collects enhanced cores whose prerequisite is not owned. conCoreNames
            // collects those whose EnhanceConditionCore the player already owns, and these are
            // preferred when the result is filled.
            var canNames = new List<CoreNames>();
            var conCoreNames = new List<CoreNames>();

            // Walks every CoreNames value in shuffled order, so the order inside each group is
            // random.
            var coreNames = EnumEx.GetValues<CoreNames>();
            Deck<CoreNames> deck = new Deck<CoreNames>();
            deck.AddRange(coreNames);

            deck.Shuffle();

            for (int i = 0; i < deck.Count; i++)
            {
                CoreData coreData = JsonDataManager.FindCoreDataClone(deck.Get(i));

                // The filters run in order: blocked data, cores that are not enhanced versions,
                // cores already owned, and cores that clash with an owned core.
                if (CheckBlock(coreData)) { continue; }

                if (!coreData.IsEnhanced)
                {
                    // 강화된 코어만 후보로 한다
                    continue;
                }

                if (GameApp.data.core.ContainsKey(coreData.TID))
                {
                    // 이미 획득한 코어는 제외
                    continue;
                }

                if (CheckIncompatible(coreData.Incompatible))
                {
                    // 비호환 코어가 있는 경우 제외
                    continue;
                }

                // Sorts each survivor by whether its required base core is already owned.
                if (GameApp.data.core.ContainsKey(coreData.EnhanceConditionCore))
                {
                    conCoreNames.Add(coreData.Name);
                }
                else
                {
                    canNames.Add(coreData.Name);
                }
            }

            int conCoreCount = conCoreNames.Count;
            // With candidateCount 3, five conditional matches are cut to the first three. One
            // conditional match plus four others yields that one followed by the first two others.
            // The result is shorter than candidateCount when both lists together hold fewer
            // entries.
            if (conCoreCount > candidateCount)
            {
                // 조건부 강화 코어만으로 모자라지 않다면,
                conCoreNames.RemoveRange(candidateCount, conCoreCount - candidateCount);
            }
            else if (conCoreCount < candidateCount)
            {
                // 조건부 강화 후보가 후보 수가 되도록 강화 후보에서 추가
                for (int i = 0; i < candidateCount - conCoreCount && i < canNames.Count; i++)
                {
                    conCoreNames.Add(canNames[i]);
                }
            }

            return conCoreNames.ToArray();

        }

        /// <summary>
        /// 무기 코어 강화 후보군 선정하는 함수
        /// </summary>
        public static CoreNames[] PickEnhanceWeaponCoreCandidateNames(CoreTypes coreType, int candidateCount)
        {
            var result = new List<CoreNames>();

            Deck<CoreNames> deck = new Deck<CoreNames>();
            // Uses only the core names registered for coreType. It applies the same filters as the
            // general enhance pick but does not favour cores whose prerequisite is owned.
            deck.AddRange(JsonDataManager.FindCoreNamesWithType(coreType));

            deck.Shuffle();

            for (int i = 0; i < deck.Count; i++)
            {
                CoreData coreData = JsonDataManager.FindCoreDataClone(deck.Get(i));

                if (CheckBlock(coreData)) { continue; }

                if (!coreData.IsEnhanced)
                {
                    // 강화된 코어만 후보로 한다
                    continue;
                }

                if (GameApp.data.core.ContainsKey(coreData.TID))
                {
                    // 이미 획득한 코어는 제외
                    continue;
                }

                if (CheckIncompatible(coreData.Incompatible))
                {
                    // 비호환 코어가 있는 경우 제외
                    continue;
                }

                result.Add(coreData.Name);
            }

            // Keeps the first candidateCount survivors in shuffled order. If fewer survive, they
            // are returned as they are.
            int count = result.Count;
            if (count > candidateCount)
            {
                result.RemoveRange(candidateCount, count - candidateCount);
            }

            return result.ToArray();
        }

        /// <summary>
        /// 획득 후보군 선정하는 함수
        /// </summary>
        public static CoreNames[] PickCoreCandidateNames(CoreTypes coreType, int candidateCount = 3)
        {
            // Leaves all selection to PickCoreCandidateTIDs and converts each TID with
            // IntToEnum32, which treats the TID as the numeric value of its CoreNames member.
            var coreTIDs = PickCoreCandidateTIDs(coreType, candidateCount);
            var result = new CoreNames[coreTIDs.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = BitConvert.IntToEnum32<CoreNames>(coreTIDs[i]);
            }

            return result;
        }

        /// <summary>
        /// 획득 후보군 선정하는 함수
        /// </summary>
        public static int[] PickCoreCandidateTIDs(CoreTypes coreType, int candidateCount = 3)
        {
            var canTIDs = new List<int>();
            Deck<int> deck = new Deck<int>();
            var coreTIDs = JsonDataManager.FindCoreTIDCloneWithType(coreType);
            deck.AddRange(coreTIDs);
            deck.Shuffle();

            // weaponCandidateCount and cntNormal cap the attack-method cores among the candidates.
            // At most one weapon is allowed, and at most two cores with any attack method, weapons
            // included.
            int weaponCandidateCount = 0;

            int cntNormal = 0;

            const int maxNormalCount = 2;
            // 무기 후보수 상수
            const int maxWeaponCandidateCount = 1;

            for (int i = 0; i < deck.Count; i++)
            {
                CoreData coreData = JsonDataManager.FindCoreDataClone(deck.Get(i));

                if (CheckBlock(coreData)) { continue; }

                // Only cores with Priority 1 or lower pass. A core with a higher Priority value is
                // never offered here.
                if (CheckPriority(coreData, 1)) { continue; }

                if (CheckIncompatible(coreData.Incompatible))
                {
                    continue;
                }

                // Cores that need other cores are offered only once enough of those are owned, and
                // cores that need a buff only while the player character has it.
                if (!CheckCoreConditions(coreData))
                {
                    continue;
                }

                if (!CheckBuffCondition(coreData))
                {
                    continue;
                }

                // Unowned and owned cores are filtered differently. A new core must be a base
                // core, while an owned core stays in the pool only until it reaches its level cap.
                XCore core = GameApp.data.core.Find(coreData.TID);
                if (core == null)
                {
                    // Enhanced versions are never offered for direct acquisition; only the enhance
                    // pickers offer them.
                    if (coreData.IsEnhanced == true)
                    {
                        continue;
                    }

                    if (coreData.IsEnhance == true)
                    {
                        // 강화재료가 좋은 재료인 동시에 강화된 코어이면 패스
                        bool isEnhanced = false;
                        // A core that serves as enhancement material is dropped once any one of
                        // its EnhancedCores is owned. The loop keeps scanning after a match, but
                        // the outcome is the same.
                        for (int j = 0; j < coreData.EnhancedCores.Length; j++)
                        {
                            if (GameApp.data.core.ContainsKey(coreData.EnhancedCores[j]))
                            {
                                isEnhanced = true;
                            }
                        }
                        if (isEnhanced)
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    // 이미 획득한 코어중에 최대레벨인 코어는 제거
                    if (CheckMaxLevel(coreData, core.Level))
                    {
                        continue;
                    }
                }

                // Attack-method cores are capped. Cores whose method is None skip both counters
                // and are limited only by candidateCount.
                if (coreData.CoreAttackMethod != CoreAttackMethods.None)
                {
                    if (coreData.CoreAttackMethod == CoreAttackMethods.Weapon)
                    {
                        // 보유 무기가 2개가 된 상태에서는 모든 후보 무기는 
                        // 교체 조건에 적합하지 않는 한 후보에서 제외해 줘야 한다.
                        if (GameApp.data.core.Contains(CoreAttackMethods.Weapon, 2))
                        {
                            continue;
                        }
                        // 이미 무기 후보 수가 최대 숫자라면, 피해라.
                        if (weaponCandidateCount >= maxWeaponCandidateCount)
                            continue;
                        else
                            weaponCandidateCount++;
                    }

                    // A weapon that reaches this line has already taken the single weapon slot
                    // before this shared cap of two is checked.
                    if (cntNormal >= maxNormalCount) continue;
                    cntNormal++;
                }

                canTIDs.Add(coreData.TID);
            }

            // Cutting happens only after the whole deck is filtered, so the first candidateCount
            // survivors in shuffled order win. With the default of 3 and only two survivors, two
            // TIDs come back.
            if (canTIDs.Count > candidateCount)
            {
                canTIDs.RemoveRange(candidateCount, canTIDs.Count - candidateCount);
            }

            return canTIDs.ToArray();
        }

        /// <summary>
        /// 강화 후보군 선정하는 함수
        /// </summary>
        public static int[] PickUpgradeCoreCandidateTIDs(CoreTypes coreType)
        {
            // Lists owned cores of the type that are still below their MaxLevel, in shuffled order
            // and with no count limit. Cores missing from the data or not owned are skipped.
            var canTIDs = new List<int>();
            Deck<int> deck = new Deck<int>();
            var coreTIDs = JsonDataManager.FindCoreTIDCloneWithType(coreType);
            deck.AddRange(coreTIDs);
            deck.Shuffle();

            for (int i = 0; i < deck.Count; i++)
            {
                var tid = deck.Get(i);
                CoreData coreData = JsonDataManager.FindCoreDataClone(tid);
                XCore core = GameApp.data.core.Find(tid);
                if (coreData == null || core == null)
                {
                    continue;
                }

                // The comparison is strict: a core at level 5 with MaxLevel 5 is excluded. Unlike
                // CheckMaxLevel, a MaxLevel of 0 gets no special case.
                if (coreData.MaxLevel > core.Level)
                {
                    canTIDs.Add(tid);
                }
            }

            return canTIDs.ToArray();
        }

        /// <summary>
        /// Counts the same cores that PickUpgradeCoreCandidateTIDs lists, without shuffling, so the
        /// two agree while their filters match.
        /// </summary>
        public static int GetUpgradeCoreCandidateCount(CoreTypes coreType)
        {
            int canCount = 0;
            int[] tids = JsonDataManager.FindCoreTIDCloneWithType(coreType);
            for (int i = 0; i < tids.Length; i++)
            {
                var tid = tids[i];
                CoreData coreData = JsonDataManager.FindCoreDataClone(tid);
                XCore core = GameApp.data.core.Find(tid);
                if (coreData == null || core == null)
                {
                    continue;
                }

                if (coreData.MaxLevel > core.Level)
                {
                    canCount++;
                }
            }

            return canCount;
        }

        #region PickCoreCandidateNames

        private static bool CheckBlock(CoreData data)
        {
            if (data.IsBlock)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true, meaning reject, when the core's Priority number is above the given
        /// threshold.
        /// </summary>
        private static bool CheckPriority(CoreData data, int priority)
        {
            if (data.Priority > priority)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when any non-None entry is already owned. An empty array, or one holding only None,
        /// never blocks a core.
        /// </summary>
        private static bool CheckIncompatible(CoreNames[] coreNames)
        {
            for (int i = 0; i < coreNames.Length; i++)
            {
                if (coreNames[i] != CoreNames.None)
                {
                    if (GameApp.data.core.ContainsKey(coreNames[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Passes when the data lists no condition cores. Otherwise it counts the listed cores that
        /// are owned and requires at least ConditionCoreCount. For example, conditions A, B and C
        /// with count 2, and A and C owned, give own 2, which passes. A count of 0 always passes.
        /// </summary>
        private static bool CheckCoreConditions(CoreData data)
        {
            if (data.ConditionCores == null) { return true; }
            if (data.ConditionCores.Length == 0) { return true; }

            int own = 0;
            int condition = data.ConditionCoreCount;

            for (int i = 0; i < data.ConditionCores.Length; i++)
            {
                if (GameApp.data.core.ContainsKey(data.ConditionCores[i]))
                {
                    own++;
                }
            }

            if (own < condition)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A core without a buff condition always passes. A core with one fails when there is no
        /// player character or the player lacks that buff.
        /// </summary>
        private static bool CheckBuffCondition(CoreData data)
        {
            if (data.ConditionBuff == BuffNames.None) { return true; }
            if (CharacterManager.playerCharacter != null)
            {
                if (CharacterManager.playerCharacter.buffSystem.ContainsKey(data.ConditionBuff))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A MaxLevel of 0 or below is treated as uncapped, so such a core is never removed as
        /// maxed. For example, MaxLevel 3 at level 3 returns true.
        /// </summary>
        private static bool CheckMaxLevel(CoreData data, int currentLevel)
        {
            if (data.MaxLevel > 0 && data.MaxLevel <= currentLevel)
            {
                return true;
            }

            return false;
        }



        #endregion // PickCoreCandidateNames

        /// <summary>
        /// 공격방식에 해당하는 내 코어의 등급 설정정보를 반환한다. 없다면 일반(0)
        /// </summary>
        public static GradeNames GetMyCoreGrade(CoreAttackMethods coreAttackMethod)
        {
            // Finds the owned core with this attack method and converts its stored Grade number to
            // GradeNames. If there is no such core, Active gets GradeNames.Active and every other
            // method gets GradeNames.Normal.
            XCore coreSt = GameApp.data.core.Find(coreAttackMethod);
            if (coreSt != null)
            {
                return BitConvert.IntToEnum32<GradeNames>(coreSt.Grade);
            }

            // 없다면 특수 코어의 경우는 Active
            if (coreAttackMethod == CoreAttackMethods.Active)
                return GradeNames.Active;
            else
                return GradeNames.Normal;
        }
    }
}
