/*
 * Holds one buff row from the Buff table: timing, per-stat values, immunities, stack, area and
 * release settings, and the effects played on activation and removal. ParseData sets TID from
 * Name. IsVaild tells a loaded row from the empty object JsonDataManager returns when a lookup
 * fails. Clone gives callers their own copy of every array.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class BuffData : IData<int>
    {
        public int TID;
        public BuffNames Name;
        public BuffTimes Time;
        public ApplicationTypes Application;
        public int MaxLevel;
        public int Priority;
        public bool IsInheritLevel;
        public BuffNames Incompatible;
        public float Probability;

        // 시간
        public float Duration;
        public float LevelDuration;
        public float Interval;
        public float DelayTime;

        // 스탯 (Stats 와 같은 순서의 기본 값, 레벨 당 값, 등급 당 값)
        public StatNames[] Stats = new StatNames[0];
        public float[] DefaultValues = new float[0];
        public float[] LevelValues = new float[0];
        public float[] GradeValues = new float[0];
        public StatNames ReleaseApplyStat = StatNames.None;

        // 히트마크
        public HitmarkNames ActivateHitmark;
        public HitmarkNames DeactivateHitmark;

        // 면역
        public BuffNames[] ImmuneBuffs = new BuffNames[1];
        public HitmarkNames[] ImmuneHitmarks = new HitmarkNames[1];
        public FVNames[] ImmuneFVs = new FVNames[1];

        public bool IsStatusEffect;
        public bool IsCrowdControl;
        public bool IsDeleteOnResurrection;

        // 스택
        public bool UseStack;
        public StackNames StackName;

        // 영역
        public bool UseArea;
        public float AreaRadius;
        public BuffNames AppliedBuffInArea;
        public CharacterTypes TargetCharacterInArea;
        public string AreaVFX;

        // 해제
        public BuffNames ReleaseAddBuff;
        public BuffNames ReleaseRemoveBuff;

        // 연출
        public string ActivateVFX;
        public string ApplyVFX;
        public string DeactiveVFX;
        public CoreAttackMethods EnchantCoreVFX;
        public CharacterFXTypes CharacterVFX;
        public string ApplySFX;
        public string DeactiveSFX;
        public ColorNames RendererColor;
        public bool UseFloatyText;
        public bool UseReleaseFloatyText;

        public CoreTypes Core;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // Runs when the table is loaded, before the row is indexed, so the dictionary key
            // always matches Name.
            TID = Name.Enum32ToInt();
        }

        /// <summary>
        /// 데이터 테이블에서 읽어온 버프인지 확인 (찾지 못한 버프는 TID 가 0)
        /// </summary>
        public bool IsVaild()
        {
            // An empty BuffData made by JsonDataManager for a missing or None name never has
            // ParseData called, so its TID stays at the int default of 0.
            return TID != 0;
        }

        public BuffData Clone()
        {
            // Only the arrays need fresh copies. Strings are immutable and the other fields are
            // value types, so the shallow copy already separates them.
            BuffData clone = (BuffData)MemberwiseClone();
            clone.Stats = (StatNames[])Stats?.Clone();
            clone.DefaultValues = (float[])DefaultValues?.Clone();
            clone.LevelValues = (float[])LevelValues?.Clone();
            clone.GradeValues = (float[])GradeValues?.Clone();
            clone.ImmuneBuffs = (BuffNames[])ImmuneBuffs?.Clone();
            clone.ImmuneHitmarks = (HitmarkNames[])ImmuneHitmarks?.Clone();
            clone.ImmuneFVs = (FVNames[])ImmuneFVs?.Clone();
            return clone;
        }
    }
}
