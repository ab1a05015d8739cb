/*
 * Holds one row of stack table data: count limits and results, duration and cooldown, the linked
 * buffs and hitmark, and the gear, trait, passive or enhance that keeps the stack. ParseData sets
 * the TID key from Name, and GetKey returns it.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class StackData : IData<int>
    {
        public int TID;
        public StackNames Name;
        public ApplicationTypes Application;
        public bool IsStatusEffect;
        public bool UseSave;

        // 스택 수
        public int MaxCount;
        public int AttackStackCount;
        public int BuffStackCount;
        public int ActivateCount;
        public int RemoveCount;
        public StackResults MaxResult;

        public float Duration;
        public float Cooldown;

        public BuffNames Buff;
        public BuffNames OnDeactivedBuff;
        public bool UseBuffLevelToStack;
        public HitmarkNames AttackHitmark;

        // 스택을 유지하는 조건
        public GearNames Gear;
        public TraitNames CharacterTrait;
        public RiskTraitNames RiskTrait;
        public WeaponPassiveNames WeaponPassive;
        public EnhanceNames Enhance;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        public StackData Clone()
        {
            // The class declares no array fields, so a memberwise copy shares no array with the
            // source row.
            return (StackData)MemberwiseClone();
        }
    }
}
