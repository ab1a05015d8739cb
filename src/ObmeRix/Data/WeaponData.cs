/*
 * Holds one weapon table row: the buffs, passives, weapon passives and enhances the weapon grants,
 * the hitmarks for each kind of attack with their changed variants, the charge thresholds and
 * buffs, and the mana costs. ParseData sets TID from Name so GetKey can return it. Clone gives the
 * copy its own copy of every array field, so editing a clone leaves the source row as it was.
 */
using System;

namespace ObmeRix.Data
{
    [Serializable]
    public class WeaponData : IData<int>
    {
        public int TID;
        public WeaponNames Name;

        /// <summary>
        /// Array fields start as one-element arrays, so a fresh instance has no null array before
        /// data is assigned.
        /// </summary>
        public BuffNames[] Buffs = new BuffNames[1];
        public PassiveNames[] Passives = new PassiveNames[1];
        public WeaponPassiveNames[] WeaponPassives = new WeaponPassiveNames[1];
        public EnhanceNames[] WeaponEnhances = new EnhanceNames[1];

        // 히트마크
        public HitmarkNames[] AirAttack = new HitmarkNames[1];
        public HitmarkNames[] Attack = new HitmarkNames[1];
        public HitmarkNames[] ChangedAirAttack = new HitmarkNames[1];
        public HitmarkNames[] ChangedAttack = new HitmarkNames[1];
        public int AttackMaxOrder;

        /// <summary>
        /// Single-value hitmark fields such as ChargeAttack and Dash are carried over by
        /// MemberwiseClone alone. The array fields in this group, ChangeChargeMinAttack and
        /// ChangeChargeMaxAttack, get new arrays in Clone.
        /// </summary>
        public HitmarkNames ChargeAttack;
        public HitmarkNames ChargeSwapAttack;
        public HitmarkNames ChargeMinAttack;
        public HitmarkNames ChargeMaxAttack;
        public HitmarkNames ChangeChargeAttack;
        public HitmarkNames ChangeChargeSwapAttack;
        public HitmarkNames[] ChangeChargeMinAttack = new HitmarkNames[1];
        public HitmarkNames[] ChangeChargeMaxAttack = new HitmarkNames[1];

        public HitmarkNames[] Skill = new HitmarkNames[1];
        public HitmarkNames[] ChangedSkill = new HitmarkNames[1];
        public HitmarkNames[] SubWeapon = new HitmarkNames[1];
        public HitmarkNames[] ChangedSubWeapon = new HitmarkNames[1];

        public HitmarkNames Dash;
        public HitmarkNames[] DashAttack = new HitmarkNames[1];
        public HitmarkNames[] ChangedDashAttack = new HitmarkNames[1];
        public HitmarkNames[] ForceJumpAttack = new HitmarkNames[1];
        public HitmarkNames[] DiveAttack = new HitmarkNames[1];
        public HitmarkNames[] ParryingAttack = new HitmarkNames[1];
        public HitmarkNames[] DyingAttack = new HitmarkNames[1];
        public HitmarkNames[] ChangedDyingAttack = new HitmarkNames[1];

        // 충전
        public float StartCharge;
        public float MinCharge;
        public float MaxCharge;
        public bool AutoCharged;
        public bool ChargeMaxFloatyText;
        public BuffNames ChargeMaxBuff;
        public BuffNames ChargingBuff;

        // 마나
        public int SkillManaCost;
        public int SubWeaponManaCost;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // The key follows Name, so GetKey returns a key matching Name only after ParseData has
            // run.
            TID = Name.Enum32ToInt();
        }

        public WeaponData Clone()
        {
            // MemberwiseClone copies the numbers, flags, single hitmarks and buffs directly. Each
            // array is then replaced with a copy, so the clone and the source never share one.
            WeaponData clone = (WeaponData)MemberwiseClone();
            // The null-conditional Clone keeps a null array null instead of throwing.
            clone.Buffs = (BuffNames[])Buffs?.Clone();
            clone.Passives = (PassiveNames[])Passives?.Clone();
            clone.WeaponPassives = (WeaponPassiveNames[])WeaponPassives?.Clone();
            clone.WeaponEnhances = (EnhanceNames[])WeaponEnhances?.Clone();
            clone.AirAttack = (HitmarkNames[])AirAttack?.Clone();
            clone.Attack = (HitmarkNames[])Attack?.Clone();
            clone.ChangedAirAttack = (HitmarkNames[])ChangedAirAttack?.Clone();
            clone.ChangedAttack = (HitmarkNames[])ChangedAttack?.Clone();
            clone.ChangeChargeMinAttack = (HitmarkNames[])ChangeChargeMinAttack?.Clone();
            clone.ChangeChargeMaxAttack = (HitmarkNames[])ChangeChargeMaxAttack?.Clone();
            clone.Skill = (HitmarkNames[])Skill?.Clone();
            clone.ChangedSkill = (HitmarkNames[])ChangedSkill?.Clone();
            clone.SubWeapon = (HitmarkNames[])SubWeapon?.Clone();
            clone.ChangedSubWeapon = (HitmarkNames[])ChangedSubWeapon?.Clone();
            clone.DashAttack = (HitmarkNames[])DashAttack?.Clone();
            clone.ChangedDashAttack = (HitmarkNames[])ChangedDashAttack?.Clone();
            clone.ForceJumpAttack = (HitmarkNames[])ForceJumpAttack?.Clone();
            clone.DiveAttack = (HitmarkNames[])DiveAttack?.Clone();
            clone.ParryingAttack = (HitmarkNames[])ParryingAttack?.Clone();
            clone.DyingAttack = (HitmarkNames[])DyingAttack?.Clone();
            clone.ChangedDyingAttack = (HitmarkNames[])ChangedDyingAttack?.Clone();
            return clone;
        }
    }
}
