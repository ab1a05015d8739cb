/*
 * Holds one row of passive table data: what triggers the passive, the conditions it checks, how it
 * charges, and the buffs, stacks, hitmark, animation and drop objects it applies. ParseData sets
 * the TID key from Name and fills TriggerAttackMethods from the raw TriggerAttackMethod_ string,
 * and GetKey returns that TID. Clone returns a copy whose arrays and ChangedAttacks entries are
 * its own, so a caller can change the copy without changing the table row.
 */
using System;
using UnityEngine;

namespace ObmeRix.Data
{
    [Serializable]
    public class PassiveData : IData<int>
    {
        public int TID;
        public PassiveNames Name;
        public CharacterTypes OwnerType;                // 패시브를 가지는 캐릭터 종류
        public WeaponNames Weapon;
        public GearNames Gear;
        public PassiveTargetTypes TargetType;
        public bool TargetVitalOffset;
        public Vector3 Offset;
        public bool UseOnce;
        public bool IsLevelUp;
        public bool UseReverseExecute;
        public bool UseLevelByStackCount;
        public bool UseLevelByStackedTargets;

        //==========
        // 발동 (Trigger)
        //==========
        public PassiveTriggerTime TriggerTime;
        /// <summary>
        /// Array fields other than ChangedAttacks start as one-element arrays, so a fresh instance
        /// has a non-null array holding one default element before any data is assigned.
        /// </summary>
        public PassiveTriggerConditions[] TriggerConditions = new PassiveTriggerConditions[1];
        public PassiveTriggerAttackMethods[] TriggerAttackMethods = new PassiveTriggerAttackMethods[1];
        public int TriggerAttackOrder;
        public int TriggetDamageIndex;                  // 1부터 시작, 0 : 사용하지 않음
        public int TriggerIgnoreDamageIndex;            // 1부터 시작, 0 : 사용하지 않음
        public DamageTypes TriggerDamageType;
        public DamageTypes[] IgnoreDamageTypes = new DamageTypes[1];
        public GameMasks TriggerTargetLayer;
        public GameMasks TriggerAttackerLayer;
        public CharacterTypes[] TriggerTargetCharacters = new CharacterTypes[1];
        public CharacterTypes[] TriggerAttackerCharacters = new CharacterTypes[1];
        public CurrencyNames TriggerCurrency;

        //==========
        // 조건 (Condition)
        //==========
        public PassiveConditionTypes Condition;
        public ComparisonTypes Comparison;
        public float ConditionValue;
        public float ConditionAddValue;                 // 레벨 당 조건 값
        public int AllowedLevelConditionValue;          // 레벨 당 조건 값을 적용하는 레벨, 0 : 항상
        public PassiveNames[] ConditionPassives = new PassiveNames[1];
        public int ConditionPassiveMinCount;
        public HitmarkNames[] ConditionHitmarks = new HitmarkNames[1];
        public BuffNames[] ConditionOwnerBuffs = new BuffNames[1];
        public BuffNames[] ConditionTargetBuffs = new BuffNames[1];
        public BuffNames[] IgnoreOwnerBuffs = new BuffNames[1];
        public StackNames ConditionOwnerStack;
        public StackNames ConditionTargetStack;
        public StackNames ConditionIgnoreTargetStack;
        public int ConditionStackCount;
        public bool IsConditionMaxStack;
        public int ConditionTargetStateEffectCount;
        public FVNames ConditionTargetFV;

        //==========
        // 충전 (Charge)
        //==========
        public bool UseCharge;
        public float ChargeTime;
        public float AddChargeTime;                     // 레벨 당 충전 시간
        public float FirstChargeTime;
        public int ChargeMaxCount;
        public string ChargeFX;
        public bool UseChargeText;
        public bool UseChargeOnActivated;
        public bool UseChargedOnActivated;
        public bool UseExecuteOnActivated;
        public bool AutoExecuteOnCharged;
        public bool AutoChargeOnCharged;
        public BuffNames ChargingBuff;

        //==========
        // 적용 (Applied)
        //==========
        public AttackMethods AppliedAttackMethod;
        public HitmarkNames AppliedHitmarkName;
        public string AppliedAnimation;
        /// <summary>
        /// ChangedAttacks starts as an empty array rather than a one-element one, and Clone copies
        /// each entry as a new object instead of sharing it.
        /// </summary>
        public PassiveChangedAttack[] ChangedAttacks = new PassiveChangedAttack[0];
        public BuffNames[] AppliedOwnerBuffs = new BuffNames[1];
        public BuffNames[] AppliedTargetBuffs = new BuffNames[1];
        public BuffNames[] AppliedAttackerBuffs = new BuffNames[1];
        public BuffNames[] ReleaseOwnerBuffs = new BuffNames[1];
        public BuffNames[] ReleaseTargetBuffs = new BuffNames[1];
        public StackNames AppliedOwnerStack;
        public StackNames AppliedTargetStack;
        public StackNames RemoveOwnerStack;
        public StackNames RemoveTargetStack;
        public int StackCount;
        public BlinkNames AppliedOwnerBlink;
        public FVNames AppliedOwnerFV;
        public FVNames AppliedTargetFV;
        public string DamageFX;

        // 드랍 오브젝트
        public DropObjectTypes DropObjectType = DropObjectTypes.None;
        public int DropObjectCount;
        public int DropObjectAddCount;                  // 레벨 당 개수
        public float DropObjectValue;
        public float DropObjectAddValue;                // 레벨 당 값
        public float DropObjectSpawnDelayTime;

        // 로더에서 읽고 파싱하는 문자열 (Convert Property)
        public string TriggerAttackMethod_;

        /// <summary>
        /// Returns TID as ParseData set it; before ParseData runs it holds whatever the field
        /// already had, which is 0 on a fresh instance.
        /// </summary>
        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // The key follows Name, so two rows with the same Name get the same TID.
            TID = Name.Enum32ToInt();
            // Replaces any TriggerAttackMethods array assigned earlier with the values
            // DataConverter.ToEnumArray produces from the TriggerAttackMethod_ string, passing a
            // new one-element array as its second argument.
            TriggerAttackMethods = DataConverter.ToEnumArray<PassiveTriggerAttackMethods>(TriggerAttackMethod_, new PassiveTriggerAttackMethods[1]);
        }

        public PassiveData Clone()
        {
            // MemberwiseClone copies every field shallowly. Numbers, flags, strings and Vector3
            // can be carried over, because strings cannot be changed in place and Vector3 is a
            // struct. Each array, however, would still be shared with the source, so the lines
            // below replace the arrays.
            PassiveData clone = (PassiveData)MemberwiseClone();
            // The null-conditional Clone leaves a null array null in the copy instead of throwing.
            clone.TriggerConditions = (PassiveTriggerConditions[])TriggerConditions?.Clone();
            clone.TriggerAttackMethods = (PassiveTriggerAttackMethods[])TriggerAttackMethods?.Clone();
            clone.IgnoreDamageTypes = (DamageTypes[])IgnoreDamageTypes?.Clone();
            clone.TriggerTargetCharacters = (CharacterTypes[])TriggerTargetCharacters?.Clone();
            clone.TriggerAttackerCharacters = (CharacterTypes[])TriggerAttackerCharacters?.Clone();
            clone.ConditionPassives = (PassiveNames[])ConditionPassives?.Clone();
            clone.ConditionHitmarks = (HitmarkNames[])ConditionHitmarks?.Clone();
            clone.ConditionOwnerBuffs = (BuffNames[])ConditionOwnerBuffs?.Clone();
            clone.ConditionTargetBuffs = (BuffNames[])ConditionTargetBuffs?.Clone();
            clone.IgnoreOwnerBuffs = (BuffNames[])IgnoreOwnerBuffs?.Clone();
            clone.ChangedAttacks = CloneChangedAttacks(ChangedAttacks);
            clone.AppliedOwnerBuffs = (BuffNames[])AppliedOwnerBuffs?.Clone();
            clone.AppliedTargetBuffs = (BuffNames[])AppliedTargetBuffs?.Clone();
            clone.AppliedAttackerBuffs = (BuffNames[])AppliedAttackerBuffs?.Clone();
            clone.ReleaseOwnerBuffs = (BuffNames[])ReleaseOwnerBuffs?.Clone();
            clone.ReleaseTargetBuffs = (BuffNames[])ReleaseTargetBuffs?.Clone();
            return clone;
        }

        // 바뀌는 공격은 클래스이므로 항목까지 복제합니다. (복제본을 바꿔도 테이블은 그대로)
        private static PassiveChangedAttack[] CloneChangedAttacks(PassiveChangedAttack[] changedAttacks)
        {
            // A null source gives null, the same as the null-conditional array copies in Clone.
            if (changedAttacks == null)
            {
                return null;
            }

            // The copy has the source's length, so entries keep their indexes; an empty source
            // gives an empty copy.
            PassiveChangedAttack[] clone = new PassiveChangedAttack[changedAttacks.Length];
            for (int i = 0; i < changedAttacks.Length; i++)
            {
                // A null entry stays null in the copy, because a new array starts out filled with
                // nulls.
                if (changedAttacks[i] != null)
                {
                    // CharacterAttack and ChangedAnimation are assigned as they are, while
                    // ChangedHitmarks gets its own array copy, or null when the source entry has
                    // none.
                    clone[i] = new PassiveChangedAttack()
                    {
                        CharacterAttack = changedAttacks[i].CharacterAttack,
                        ChangedAnimation = changedAttacks[i].ChangedAnimation,
                        ChangedHitmarks = (HitmarkNames[])changedAttacks[i].ChangedHitmarks?.Clone(),
                    };
                }
            }
            return clone;
        }
    }
}
