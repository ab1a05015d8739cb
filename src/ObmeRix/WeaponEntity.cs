/*
 * Holds the hitmark lists for one weapon and the AttackEntity behind each hitmark, and starts or
 * stops those entities when the owning Character attacks, charges, dashes, uses a skill or fires a
 * sub weapon. SetHitmarks fills every hitmark field from the weapon data looked up by WeaponName.
 * The editor-side Auto* hooks find or create one child object per hitmark and register its entity.
 * At runtime OnInit registers each child AttackEntity under its own HitmarkName in the shared
 * attackEntities dictionary, which must be filled before InitializeWeapon, the Get* lookups or the
 * Start/Do/Stop methods can find anything. ChangeAttackEntity replaces a category's hitmarks at
 * runtime if the priority check allows it, moves the cooldown progress bar to the new entities and
 * re-registers them with the owner's ammo system.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// Overrides the Auto* hooks and OnInit of XBehaviour. The Auto* hooks load hitmarks and build
    /// child entities; OnInit loads the hitmarks again and rebuilds the dictionary from the
    /// children that exist at that point.
    /// </summary>
    public class WeaponEntity : XBehaviour
    {
        /// <summary>
        /// Key passed to JsonDataManager.FindWeaponDataClone in SetHitmarks, so it selects every
        /// hitmark list below. It also names the weapon in error logs and is the fallback source
        /// for WeaponNameString.
        /// </summary>
        public WeaponNames WeaponName;
        /// <summary>
        /// Filled from WeaponName.ToString() by AutoSetting, but only while it is empty and
        /// WeaponName is not None, so a hand-entered value is kept.
        /// </summary>
        public string WeaponNameString;

        /// <summary>
        /// Resolved by walking up the parent hierarchy in AutoGetComponents and OnInit. It is given
        /// to every entity in SetAttackEntity and dereferenced by ChangeAttackEntity to reach the
        /// attack, charge and skill systems.
        /// </summary>
        public Character Owner = null;
        /// <summary>
        /// All AttackEntity components on this object and its children. Unity's parameterless
        /// GetComponentsInChildren returns only active ones. OnInit keys them into attackEntities,
        /// and InitializeWeapon walks this array.
        /// </summary>
        public AttackEntity[] Entities = null;

        /// <summary>
        /// Index into this array is the order passed to WeaponAirAttack; an entry of None makes
        /// that order a no-op.
        /// </summary>
        public HitmarkNames[] AirAttack;
        /// <summary>
        /// Normal attack chain. The order passed to WeaponAttack and StopWeaponAttack indexes this
        /// array directly, and GetAttackEntitesLength reports its raw length.
        /// </summary>
        public HitmarkNames[] Attacks;

        /// <summary>
        /// The Changed* lists are loaded by SetHitmarks and get entities in AddAttackEntities next
        /// to the current ones, so a later ChangeAttackEntity call that passes these hitmarks finds
        /// registered entities.
        /// </summary>
        public HitmarkNames[] ChangedAirAttack;
        public HitmarkNames[] ChangedAttack;

        /// <summary>
        /// The charge hitmarks are single values rather than arrays; None means the weapon has no
        /// such attack, and ContainsEntity turns every use of None into a no-op.
        /// </summary>
        public HitmarkNames ChargeAttack;
        public HitmarkNames ChargeSwapAttack;
        /// <summary>
        /// Fired by DoChargeMinAttack, but its charge rate is measured against ChargeAttack's
        /// MaxCharge, not its own.
        /// </summary>
        public HitmarkNames ChargeMinAttack;
        /// <summary>
        /// Fired by DoChargeMaxAttack, and its entity's AutoCharged flag decides whether
        /// DoChargeAttack also fires it at full charge.
        /// </summary>
        public HitmarkNames ChargeMaxAttack;

        public HitmarkNames ChangedChargeAttack;
        public HitmarkNames ChangedChargeSwapAttack;
        public HitmarkNames[] ChangedChargeMinAttack;
        public HitmarkNames[] ChangedChargeMaxAttack;

        /// <summary>
        /// Skill hitmarks; the order passed to StartSkillAttack and StopSkillAttack indexes this
        /// array.
        /// </summary>
        public HitmarkNames[] Skill;
        public HitmarkNames[] ChangedSkill;

        /// <summary>
        /// Sub weapon hitmarks; DoSubWeaponFire without an order fires index 0.
        /// </summary>
        public HitmarkNames[] SubWeapon;
        public HitmarkNames[] ChangedSubWeapon;

        /// <summary>
        /// Single dash hitmark. GetAttackEntities and GetHitmarkTIDs wrap it in a one-element array
        /// so callers see the same shape as the array categories.
        /// </summary>
        public HitmarkNames Dash;

        /// <summary>
        /// Dash attack chain indexed by the order passed to StartDashAttack and StopDashAttack.
        /// </summary>
        public HitmarkNames[] DashAttack;
        public HitmarkNames[] ChangedDashAttack;

        /// <summary>
        /// The force jump, dive, parrying and dying lists below each follow the same pattern: index
        /// by order, start with ResetAnotherCount then Activate.
        /// </summary>
        public HitmarkNames[] ForceJumpAttack;

        public HitmarkNames[] DiveAttack;

        public HitmarkNames[] ParryingAttack;

        public HitmarkNames[] DyingAttack;
        public HitmarkNames[] ChangedDyingAttack;

        // Data
        protected WeaponData weaponData;

        // Charge Rate
        protected float additionalMaxValue;

        /// <summary>
        /// Maps each hitmark to the one entity that plays it. Both SetAttackEntity and OnInit skip
        /// keys that are already present, so the first entity registered for a hitmark is kept.
        /// Lookups go through ContainsEntity, so a None key is never read.
        /// </summary>
        protected Dictionary<HitmarkNames, AttackEntity> attackEntities = new Dictionary<HitmarkNames, AttackEntity>();

        /// <summary>
        /// Decides whether a replacement hitmark list may replace the current one. A null or empty
        /// new list is refused, a null or empty current list is always replaced, and a longer new
        /// list wins without a priority check. For example, current {A,B} and new {C,D,E} returns
        /// true at the length test.
        /// </summary>
        private bool TryChangeAttackEntity(HitmarkNames[] currentHitmark, HitmarkNames[] newHitmark)
        {
            if (null == newHitmark)
                return false;

            if (null == currentHitmark)
                return true; // 현재 Hitmark가 없으면 무조건 바꾸도록 함.

            if (0 == newHitmark.Length)
                return false; // 바꿀려는 Hitmark가 없으면 바꾸지 않음.

            if (0 == currentHitmark.Length)
                return true; // 현재 Hitmark가 없으면 무조건 바꾸도록 함.

            if (currentHitmark.Length < newHitmark.Length)
                return true; // 기존보다 큰 Hitmark로 바꾸는 경우는 무조건 바꾸도록 함.

            // Lists of equal or shorter length are judged only by their first entries through the
            // priority rule. For example, current {A,B,C} and new {D} compares the priorities of A
            // and D.
            return TryChangeAttackEntity(currentHitmark[0], newHitmark[0]);
        }

        /// <summary>
        /// Compares the asset priorities of two single hitmarks. Ties go to the new hitmark because
        /// of &lt;=: current priority 3 and new 3 returns true, while current 5 and new 2 returns
        /// false and logs.
        /// </summary>
        private bool TryChangeAttackEntity(HitmarkNames currentHitmark, HitmarkNames newHitmark)
        {
            if (newHitmark == HitmarkNames.None)
                return false; // 바꿀려는 Hitmark가 없으면 바꾸지 않음.

            if (currentHitmark == HitmarkNames.None)
                return true; // 현재 Hitmark가 없으면 무조건 바꾸도록 함.

            // Both assets are dereferenced without a null check, so each hitmark passed here must
            // have hitmark asset data.
            HitmarkAssetData currentAsset = AssetManager.FindHitmarkDataClone(currentHitmark);
            HitmarkAssetData newAsset = AssetManager.FindHitmarkDataClone(newHitmark);

            if (currentAsset.Priority <= newAsset.Priority)
                return true;

            // A refused swap is logged as an error with both names and priorities. The caller then
            // leaves the field and the entities as they were.
            Log.Error("우선순위가 밀려 Hitmark를 교체하지 않습니다. Current: {0}({2}), New: {1}({3})",
                LogStringEx.ToLogString(currentHitmark), LogStringEx.ToLogString(newHitmark),
                currentAsset.Priority, newAsset.Priority);
            return false;
        }

        /// <summary>
        /// Single-hitmark overload. Each array category goes through the same steps: priority
        /// check, move the cooldown bar off the old entities, in some cases apply cooldown
        /// reduction, assign the field, then register the new entities with the ammo system.
        /// InheritCooldownProgressBar has to run before the field is assigned: afterwards the old
        /// and new lists would share a first entry and it would return early.
        /// </summary>
        public void ChangeAttackEntity(CharacterAttackTypes attackType, HitmarkNames hitmark)
        {
            if (attackEntities == null)
                return;

            // Wrapped in a one-element array so the array-based helpers can be reused. After a
            // swap, array categories hold exactly this one hitmark.
            var hitmarks = new HitmarkNames[] {
                hitmark
            };

            switch (attackType)
            {
                case CharacterAttackTypes.Attack:
                    // After a swap, Attacks has a single entry, so the attack system refreshes its
                    // maximum attack order and the owner resets its attack order. This overload
                    // calls Owner.attackSystem without a null check, so Owner and its attack
                    // system must exist.
                    if (TryChangeAttackEntity(Attacks, hitmarks))
                    {
                        InheritCooldownProgressBar(Attacks, hitmarks);

                        Attacks = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);

                        Owner.attackSystem.RefreshMaxAttackOrder();
                        Owner.ResetAttackOrder();
                    }
                    break;
                case CharacterAttackTypes.AirAttack:
                    if (TryChangeAttackEntity(AirAttack, hitmarks))
                    {
                        InheritCooldownProgressBar(AirAttack, hitmarks);

                        AirAttack = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                // Charge hitmarks are compared as single values. Only ChargeAttack notifies the
                // charge system; none of the charge cases move a cooldown bar or touch ammo.
                case CharacterAttackTypes.ChargeAttack:
                    if (TryChangeAttackEntity(ChargeAttack, hitmark))
                    {
                        ChargeAttack = hitmark;
                        if (Owner.chargeSystem != null)
                        {
                            Owner.chargeSystem.ChangeChargeHitmark(hitmark);
                        }
                    }
                    break;
                case CharacterAttackTypes.ChargeSwapAttack:
                    if (TryChangeAttackEntity(ChargeSwapAttack, hitmark))
                    {
                        ChargeSwapAttack = hitmark;
                    }
                    break;
                case CharacterAttackTypes.ChargeMinAttack:
                    if (TryChangeAttackEntity(ChargeMinAttack, hitmark))
                    {
                        ChargeMinAttack = hitmark;
                    }
                    break;
                case CharacterAttackTypes.ChargeMaxAttack:
                    if (TryChangeAttackEntity(ChargeMaxAttack, hitmark))
                    {
                        ChargeMaxAttack = hitmark;
                    }
                    break;
                // Cooldown reduction is applied to the new entities before they become the current
                // skill. The skill system is then set up with the new hitmark and the maximum
                // skill order is refreshed.
                case CharacterAttackTypes.Skill:
                    if (TryChangeAttackEntity(Skill, hitmarks))
                    {
                        InheritCooldownProgressBar(Skill, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        Skill = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);

                        if (Owner.skillSystem != null)
                        {
                            Owner.skillSystem.SetUp(hitmark);
                        }
                        if (Owner.attackSystem != null)
                        {
                            Owner.attackSystem.RefreshMaxSkillOrder();
                        }
                    }
                    break;
                case CharacterAttackTypes.SubWeapon:
                    if (TryChangeAttackEntity(SubWeapon, hitmarks))
                    {
                        InheritCooldownProgressBar(SubWeapon, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        SubWeapon = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                // Dash is a single field, so the scalar overloads of TryChangeAttackEntity and
                // InheritCooldownProgressBar are used. Cooldown reduction and ammo still take the
                // wrapped array or the single name.
                case CharacterAttackTypes.Dash:
                    if (TryChangeAttackEntity(Dash, hitmark))
                    {
                        InheritCooldownProgressBar(Dash, hitmark);

                        ApplyCooldownReductionStat(hitmarks);

                        Dash = hitmark;
                        SetAttackEntityToAmmo(Dash);
                    }
                    break;
                case CharacterAttackTypes.DashAttack:
                    if (TryChangeAttackEntity(DashAttack, hitmarks))
                    {
                        InheritCooldownProgressBar(DashAttack, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        DashAttack = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                // For force jump, dive, parrying and dying only the field is replaced; there is no
                // cooldown bar hand-over, no cooldown reduction and no ammo registration.
                case CharacterAttackTypes.ForceJumpAttack:
                    if (TryChangeAttackEntity(ForceJumpAttack, hitmarks))
                    {
                        ForceJumpAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.DiveAttackStart:
                    if (TryChangeAttackEntity(DiveAttack, hitmarks))
                    {
                        DiveAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.Parrying:
                    if (TryChangeAttackEntity(ParryingAttack, hitmarks))
                    {
                        ParryingAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.Dying:
                    if (TryChangeAttackEntity(DyingAttack, hitmarks))
                    {
                        DyingAttack = hitmarks;
                    }
                    break;
                // These categories have no replaceable hitmark on a weapon and are ignored.
                case CharacterAttackTypes.Charge:
                case CharacterAttackTypes.ChargeSkill:
                case CharacterAttackTypes.HyperCore:
                case CharacterAttackTypes.BossAttack:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Array overload, used to install a whole list such as a multi-step chain. A null or empty
        /// list is refused by the array priority check. The charge cases read hitmarks[0] before
        /// any check, so for them the array must be non-null with at least one element.
        /// </summary>
        public void ChangeAttackEntity(CharacterAttackTypes attackType, HitmarkNames[] hitmarks)
        {
            if (attackEntities == null)
                return;

            switch (attackType)
            {
                case CharacterAttackTypes.Attack:
                    if (TryChangeAttackEntity(Attacks, hitmarks))
                    {
                        InheritCooldownProgressBar(Attacks, hitmarks);

                        Attacks = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);

                        // Unlike the single-hitmark overload, this one checks that the attack
                        // system exists before refreshing it; the owner's attack order is still
                        // reset.
                        if (Owner.attackSystem != null)
                        {
                            Owner.attackSystem.RefreshMaxAttackOrder();
                        }
                        Owner.ResetAttackOrder();
                    }
                    break;
                case CharacterAttackTypes.AirAttack:
                    if (TryChangeAttackEntity(AirAttack, hitmarks))
                    {
                        InheritCooldownProgressBar(AirAttack, hitmarks);

                        AirAttack = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                case CharacterAttackTypes.ChargeAttack:
                    // Only the first element is used for the single-valued charge hitmarks; any
                    // further elements are ignored.
                    if (TryChangeAttackEntity(ChargeAttack, hitmarks[0]))
                    {
                        ChargeAttack = hitmarks[0];
                        if (Owner.chargeSystem != null)
                        {
                            Owner.chargeSystem.ChangeChargeHitmark(hitmarks[0]);
                        }
                    }
                    break;
                case CharacterAttackTypes.ChargeSwapAttack:
                    if (TryChangeAttackEntity(ChargeSwapAttack, hitmarks[0]))
                    {
                        ChargeSwapAttack = hitmarks[0];
                    }
                    break;
                case CharacterAttackTypes.ChargeMinAttack:
                    if (TryChangeAttackEntity(ChargeMinAttack, hitmarks[0]))
                    {
                        ChargeMinAttack = hitmarks[0];
                    }
                    break;
                case CharacterAttackTypes.ChargeMaxAttack:
                    if (TryChangeAttackEntity(ChargeMaxAttack, hitmarks[0]))
                    {
                        ChargeMaxAttack = hitmarks[0];
                    }
                    break;
                case CharacterAttackTypes.Skill:
                    if (TryChangeAttackEntity(Skill, hitmarks))
                    {
                        InheritCooldownProgressBar(Skill, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        Skill = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);

                        // The skill system is set up only with the first hitmark of the new list,
                        // and only when one exists.
                        if (hitmarks != null && hitmarks.Length > 0 &&
                            Owner.skillSystem != null)
                        {
                            Owner.skillSystem.SetUp(hitmarks[0]);
                        }
                        if (Owner.attackSystem != null)
                        {
                            Owner.attackSystem.RefreshMaxSkillOrder();
                        }
                    }
                    break;
                case CharacterAttackTypes.SubWeapon:
                    if (TryChangeAttackEntity(SubWeapon, hitmarks))
                    {
                        InheritCooldownProgressBar(SubWeapon, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        SubWeapon = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                case CharacterAttackTypes.DashAttack:
                    if (TryChangeAttackEntity(DashAttack, hitmarks))
                    {
                        InheritCooldownProgressBar(DashAttack, hitmarks);

                        ApplyCooldownReductionStat(hitmarks);

                        DashAttack = hitmarks;
                        SetAttackEntitiesToAmmo(hitmarks);
                    }
                    break;
                case CharacterAttackTypes.ForceJumpAttack:
                    if (TryChangeAttackEntity(ForceJumpAttack, hitmarks))
                    {
                        ForceJumpAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.DiveAttackStart:
                    if (TryChangeAttackEntity(DiveAttack, hitmarks))
                    {
                        DiveAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.Parrying:
                    if (TryChangeAttackEntity(ParryingAttack, hitmarks))
                    {
                        ParryingAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.Dying:
                    if (TryChangeAttackEntity(DyingAttack, hitmarks))
                    {
                        DyingAttack = hitmarks;
                    }
                    break;
                case CharacterAttackTypes.Charge:
                case CharacterAttackTypes.ChargeSkill:
                // This overload leaves Dash alone; changing the dash hitmark goes through the
                // single-hitmark overload.
                case CharacterAttackTypes.Dash:
                case CharacterAttackTypes.HyperCore:
                case CharacterAttackTypes.BossAttack:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves the cooldown progress bar from the old list's entities to the new list's entities.
        /// It takes the bar from the first old hitmark whose registered entity has one, and gives
        /// it to every registered entity in the new list. For example, with old {A,B} where only B
        /// has bar X and new {C,D}, C and D receive X and B's bar is cleared.
        /// </summary>
        private void InheritCooldownProgressBar(HitmarkNames[] prevHitmark, HitmarkNames[] newHitmark)
        {
            if (null == prevHitmark)
                return;

            if (null == newHitmark)
                return;

            // Lists that start with the same hitmark are treated as the same attack, and the bars
            // stay where they are.
            if (prevHitmark.Length > 0 &&
                newHitmark.Length > 0 &&
                prevHitmark[0] == newHitmark[0])
                return;

            var prevHitmarkName = HitmarkNames.None;
            UICooldownProgressBar prevHitmarkBar = null;
            // If no old entity has a bar, the loop ends with prevHitmarkName set to the last old
            // entry and nothing is handed over.
            for (int i = 0; i < prevHitmark.Length; i++)
            {
                prevHitmarkName = prevHitmark[i];
                if (attackEntities.ContainsKey(prevHitmarkName) &&
                    attackEntities[prevHitmarkName].CooldownProgressBar != null)
                {
                    prevHitmarkBar = attackEntities[prevHitmarkName].CooldownProgressBar;
                    break;
                }
            }

            var newHitmarkName = HitmarkNames.None;
            if (prevHitmarkBar != null)
            {
                for (int i = 0; i < newHitmark.Length; i++)
                {
                    newHitmarkName = newHitmark[i];
                    if (attackEntities.ContainsKey(newHitmarkName))
                    {
                        attackEntities[newHitmarkName].SetCooldownProgressBar(prevHitmarkBar);
                    }
                }
            }

            // The old name is compared only with the last new name visited, so an entity that is
            // in both lists keeps the bar. For example, old {A} and new {B,A}: A and B both get
            // A's bar, the last visited name is A, and A is not cleared.
            if (attackEntities.ContainsKey(prevHitmarkName) &&
                prevHitmarkName != newHitmarkName)
            {
                attackEntities[prevHitmarkName].SetCooldownProgressBar(null);
            }
        }

        /// <summary>
        /// Scalar form used for Dash. Both hitmarks must be registered, or nothing happens. The new
        /// entity gets the old bar, which may be null, and the old one is cleared unless the names
        /// match.
        /// </summary>
        private void InheritCooldownProgressBar(HitmarkNames prevHitmarkName, HitmarkNames newHitmarkName)
        {
            if (!attackEntities.ContainsKey(prevHitmarkName))
                return;

            if (!attackEntities.ContainsKey(newHitmarkName))
                return;

            UICooldownProgressBar prevHitmarkBar = null;
            if (attackEntities[prevHitmarkName].CooldownProgressBar != null)
            {
                prevHitmarkBar = attackEntities[prevHitmarkName].CooldownProgressBar;
            }

            attackEntities[newHitmarkName].SetCooldownProgressBar(prevHitmarkBar);
            if (prevHitmarkName != newHitmarkName)
            {
                attackEntities[prevHitmarkName].SetCooldownProgressBar(null);
            }
        }

        /// <summary>
        /// Reached only after the array priority check has accepted a non-null list. Each hitmark
        /// that resolves to an entity gets its own cooldown reduction; an unregistered hitmark is
        /// logged by GetAttackEntity and skipped.
        /// </summary>
        private void ApplyCooldownReductionStat(HitmarkNames[] hitmarkNames)
        {
            for (int i = 0; i < hitmarkNames.Length; i++)
            {
                var attack = GetAttackEntity(hitmarkNames[i]);
                if (attack != null)
                {
                    attack.ApplyCooldownReductionStat();
                }
            }
        }

        public override void AutoNaming()
        {
        }

        /// <summary>
        /// Fills the display name, then reloads every hitmark field from weapon data, which
        /// discards any earlier ChangeAttackEntity swaps on this object.
        /// </summary>
        public override void AutoSetting()
        {
            if (string.IsNullOrEmpty(WeaponNameString))
            {
                if (WeaponName != WeaponNames.None)
                {
                    WeaponNameString = WeaponName.ToString();
                }
            }

            SetHitmarks();
        }

        /// <summary>
        /// Same lookups as the start of OnInit, done through the editor-side hook.
        /// </summary>
        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            Entities = GetComponentsInChildren<AttackEntity>();
        }

        /// <summary>
        /// Builds entities from the hitmark fields as they are now, so SetHitmarks (through
        /// AutoSetting or OnInit) must have run first, or nothing is created.
        /// </summary>
        public override void AutoAddComponents()
        {
            AddAttackEntities();
        }

        /// <summary>
        /// Overwrites every hitmark field from the weapon data clone for WeaponName. A null lookup
        /// result would throw at the first assignment. Runtime swaps made by ChangeAttackEntity do
        /// not survive a call to this method.
        /// </summary>
        public void SetHitmarks()
        {
            weaponData = JsonDataManager.FindWeaponDataClone(WeaponName);

            AirAttack = weaponData.AirAttack;
            Attacks = weaponData.Attack;

            ChangedAirAttack = weaponData.ChangedAirAttack;
            ChangedAttack = weaponData.ChangedAttack;

            ChargeAttack = weaponData.ChargeAttack;
            ChargeSwapAttack = weaponData.ChargeSwapAttack;
            ChargeMinAttack = weaponData.ChargeMinAttack;
            ChargeMaxAttack = weaponData.ChargeMaxAttack;

            ChangedChargeAttack = weaponData.ChangeChargeAttack;
            ChangedChargeSwapAttack = weaponData.ChangeChargeSwapAttack;
            ChangedChargeMinAttack = weaponData.ChangeChargeMinAttack;
            ChangedChargeMaxAttack = weaponData.ChangeChargeMaxAttack;

            Skill = weaponData.Skill;

            ChangedSkill = weaponData.ChangedSkill;

            SubWeapon = weaponData.SubWeapon;
            ChangedSubWeapon = weaponData.ChangedSubWeapon;

            ChangedDashAttack = weaponData.ChangedDashAttack;

            Dash = weaponData.Dash;
            DashAttack = weaponData.DashAttack;

            ForceJumpAttack = weaponData.ForceJumpAttack;

            DiveAttack = weaponData.DiveAttack;

            ParryingAttack = weaponData.ParryingAttack;

            DyingAttack = weaponData.DyingAttack;
            ChangedDyingAttack = weaponData.ChangedDyingAttack;
        }

        /// <summary>
        /// HitmarkName에서 AttackEntity를 붙여 자동으로 생성하고 Hitmarks에 저장합니다.
        /// </summary>
        private void AddAttackEntities()
        {
            // A hitmark that appears in more than one list resolves to the same child by name, and
            // the dictionary keeps its first registration, so the duplicate adds nothing.
            AddAttackEntities(AirAttack);
            AddAttackEntities(Attacks);

            AddAttackEntities(ChangedAirAttack);
            AddAttackEntities(ChangedAttack);

            AddAttackEntity(ChargeAttack);
            AddAttackEntity(ChargeSwapAttack);
            AddAttackEntity(ChargeMinAttack);
            AddAttackEntity(ChargeMaxAttack);

            AddAttackEntity(ChangedChargeAttack);
            AddAttackEntity(ChangedChargeSwapAttack);
            AddAttackEntities(ChangedChargeMaxAttack);

            AddAttackEntities(Skill);
            AddAttackEntities(ChangedSkill);

            AddAttackEntities(SubWeapon);
            AddAttackEntities(ChangedSubWeapon);

            AddAttackEntity(Dash);
            AddAttackEntities(DashAttack);
            AddAttackEntities(ChangedDashAttack);

            AddAttackEntities(ForceJumpAttack);

            AddAttackEntities(DiveAttack);

            AddAttackEntities(ParryingAttack);

            AddAttackEntities(DyingAttack);
            AddAttackEntities(ChangedDyingAttack);
        }

        /// <summary>
        /// A null list is skipped. None entries are skipped one by one inside AddAttackEntity.
        /// </summary>
        private void AddAttackEntities(HitmarkNames[] hitmarkNames)
        {
            if (hitmarkNames == null)
                return;

            for (int i = 0; i < hitmarkNames.Length; i++)
            {
                AddAttackEntity(hitmarkNames[i]);
            }
        }

        /// <summary>
        /// Reuses a child named after the hitmark if there is one; otherwise it creates one.
        /// Transform.Find with a plain name searches only direct children.
        /// </summary>
        private void AddAttackEntity(HitmarkNames hitmarkName)
        {
            if (hitmarkName == HitmarkNames.None)
                return;

            var parent = transform.Find(hitmarkName.ToString());
            var entity = SpawnAttackEntity(parent, hitmarkName);
            if (entity != null)
            {
                SetAttackEntity(entity, hitmarkName);
            }
        }

        /// <summary>
        /// An existing child returns its own AttackEntity, which can be null if the child has none;
        /// AddAttackEntity then registers nothing. Only a missing child triggers creation.
        /// </summary>
        private AttackEntity SpawnAttackEntity(Transform parent, HitmarkNames hitmarkName)
        {
            if (parent == null)
            {
                var asset = AssetManager.FindHitmarkDataClone(hitmarkName);
                // A hitmark asset whose Name is None is taken to mean that no data exists for this
                // hitmark, and no object is created.
                if (asset.Name == HitmarkNames.None)
                {
                    Log.Error("AttackEntity를 생성할 수 없습니다. HitmarkData를 찾을 수 없습니다. WeaponName: {0}, HitmarkName: {1}, Path: {2}",
                        LogStringEx.ToLogString(WeaponName), LogStringEx.ToLogString(hitmarkName), ComponentEx.GetHierarchyPath(this));
                    return null;
                }

                // The new child is named after the hitmark, so a later AddAttackEntity pass finds
                // it through transform.Find and does not create a second one.
                var attackGameObject = GameObjectEx.CreateGameObject(hitmarkName.ToString(), transform);

                // The asset's AttackEntityType picks the concrete component. Unlisted types fall
                // back to the base AttackEntity.
                switch (asset.AttackEntityType)
                {
                    case AttackEntityTypes.Target:
                        return attackGameObject.AddComponent<AttackTargetEntity>();
                    case AttackEntityTypes.Area:
                        return attackGameObject.AddComponent<AttackAreaEntity>();
                    case AttackEntityTypes.Projectile:
                        return attackGameObject.AddComponent<AttackProjectileEntity>();
                    case AttackEntityTypes.Operate:
                        return attackGameObject.AddComponent<AttackOperateEntity>();
                    case AttackEntityTypes.Spawn:
                        return attackGameObject.AddComponent<AttackSpawnEntity>();
                    default:
                        return attackGameObject.AddComponent<AttackEntity>();
                }
            }

            return parent.GetComponent<AttackEntity>();
        }

        /// <summary>
        /// 생성할 AttackEntity 설정 및 Hitmarks에 추가
        /// </summary>
        private void SetAttackEntity(AttackEntity entity, HitmarkNames hitmarkName)
        {
            // Owner and HitmarkTID are written even when the hitmark is already registered; only
            // the dictionary insert is skipped for a duplicate.
            if (entity != null)
            {
                entity.SetOwner(this.Owner);
                entity.HitmarkTID = hitmarkName.ToInt();

                if (!ContainsEntity(hitmarkName))
                {
                    attackEntities.Add(hitmarkName, entity);
                }
            }
        }

        /// <summary>
        /// Asks the entity which attack type it belongs to and initializes the owner's ammo for
        /// that type. This is skipped when the owner or its ammo system is missing, the hitmark is
        /// unregistered, or the type is None.
        /// </summary>
        private void SetAttackEntityToAmmo(HitmarkNames hitmarkName)
        {
            if (Owner == null || Owner.ammoSystem == null)
                return;

            var entity = GetAttackEntity(hitmarkName);
            if (null == entity)
                return;

            CharacterAttackTypes attackType = entity.GetAttackType();
            if (attackType == CharacterAttackTypes.None)
                return;

            Owner.ammoSystem.Initialize(attackType);
        }

        /// <summary>
        /// 현재 공격 타입에 해당하는 AttackEntity를 잔탄 시스템에 등록합니다.
        /// </summary>
        private void SetAttackEntitiesToAmmo(HitmarkNames[] hitmarkNames)
        {
            // The list must be non-null. ChangeAttackEntity reaches this only after the priority
            // check has refused null lists.
            for (int i = 0; i < hitmarkNames.Length; i++)
            {
                SetAttackEntityToAmmo(hitmarkNames[i]);
            }
        }

        /// <summary>
        /// Replaces, rather than adds to, the extra charge time. GetChargeMaxAttackRate adds it to
        /// ChargeAttack's MaxCharge.
        /// </summary>
        public void SetAdditionalMaxValue(float chargeDuration)
        {
            additionalMaxValue = chargeDuration;
        }

        /// <summary>
        /// Runtime setup: re-resolves the owner and child entities and reloads hitmarks. It then
        /// registers each child entity under the HitmarkName the entity reports. Entities are not
        /// created here, so only children that already exist become usable.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            Owner = this.FindFirstParentCompnent<Character>();
            Entities = GetComponentsInChildren<AttackEntity>();

            SetHitmarks();

            for (int i = 0; i < Entities.Length; i++)
            {
                if (Entities[i] != null)
                {
                    // Children that report an already registered hitmark are left out; the first
                    // one found keeps the slot.
                    if (!attackEntities.ContainsKey(Entities[i].HitmarkName))
                    {
                        attackEntities.Add(Entities[i].HitmarkName, Entities[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Needs Entities to be set by OnInit or AutoGetComponents. For each child it initializes
        /// the entity registered under that child's hitmark, which can be a different child if two
        /// report the same hitmark. It then registers that hitmark with ammo.
        /// </summary>
        public void InitializeWeapon()
        {
            for (int i = 0; i < Entities.Length; i++)
            {
                if (Entities[i] != null)
                {
                    if (ContainsEntity(Entities[i].HitmarkName))
                    {
                        attackEntities[Entities[i].HitmarkName].Initialize();

                        SetAttackEntityToAmmo(Entities[i].HitmarkName);
                    }
                }
            }
        }

        /// <summary>
        /// The order is checked only against the upper bound, so it must be non-negative.
        /// </summary>
        public AttackEntity GetAttackEntity(CharacterAttackTypes category, int order)
        {
            var attacks = GetAttackEntities(category);
            // The index counts only entries that resolve to entities. For example, Attacks {A,
            // None, C} gives [A, C], so order 1 returns C, while WeaponAttack(1) indexes Attacks
            // directly, finds None and does nothing.
            if (attacks != null && attacks.Length > order)
            {
                return attacks[order];
            }
            return null;
        }

        /// <summary>
        /// Returns null for categories without a list, including the charge types. For Dash the
        /// single element is null when the dash hitmark is None or unregistered.
        /// </summary>
        public AttackEntity[] GetAttackEntities(CharacterAttackTypes category)
        {
            switch (category)
            {
                case CharacterAttackTypes.AirAttack:
                    return GetAttackEntities(AirAttack);
                case CharacterAttackTypes.Attack:
                    return GetAttackEntities(Attacks);
                case CharacterAttackTypes.Skill:
                    return GetAttackEntities(Skill);
                case CharacterAttackTypes.SubWeapon:
                    return GetAttackEntities(SubWeapon);
                case CharacterAttackTypes.Dash:
                    return new AttackEntity[] {
                        GetAttackEntity(Dash)
                    };
                case CharacterAttackTypes.DashAttack:
                    return GetAttackEntities(DashAttack);
                case CharacterAttackTypes.ForceJumpAttack:
                    return GetAttackEntities(ForceJumpAttack);
                case CharacterAttackTypes.DiveAttackStart:
                    return GetAttackEntities(DiveAttack);
                case CharacterAttackTypes.Parrying:
                    return GetAttackEntities(ParryingAttack);
                case CharacterAttackTypes.Dying:
                    return GetAttackEntities(DyingAttack);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Drops None entries quietly and logs each non-None hitmark that has no registered entity,
        /// so the result can be shorter than the input. The input must be non-null.
        /// </summary>
        private AttackEntity[] GetAttackEntities(HitmarkNames[] hitmarks)
        {
            var entities = new List<AttackEntity>();
            for (int i = 0; i < hitmarks.Length; i++)
            {
                if (hitmarks[i] != HitmarkNames.None)
                {
                    if (ContainsEntity(hitmarks[i]))
                    {
                        entities.Add(attackEntities[hitmarks[i]]);
                    }
                    else
                    {
                        Log.Error("무기 내 AttackEntity를 찾을 수 없습니다. Weapon:{0}, Hitmark: {1}",
                            LogStringEx.ToLogString(WeaponName), LogStringEx.ToLogString(hitmarks[i]));
                    }
                }
            }
            return entities.ToArray();
        }

        /// <summary>
        /// The two charge types map to their single fields. Every other category takes the first
        /// resolvable entry; ChargeSwapAttack and ChargeMinAttack end up at GetAttackEntities'
        /// default and return null.
        /// </summary>
        public AttackEntity GetAttackEntity(CharacterAttackTypes category)
        {
            switch (category)
            {
                case CharacterAttackTypes.ChargeAttack:
                    return GetAttackEntity(ChargeAttack);
                case CharacterAttackTypes.ChargeMaxAttack:
                    return GetAttackEntity(ChargeMaxAttack);
                default:
                    return GetAttackEntity(category, 0);
            }
        }

        /// <summary>
        /// Unlike ContainsEntity, a non-None hitmark with no registered entity is logged as an
        /// error here before returning null.
        /// </summary>
        public AttackEntity GetAttackEntity(HitmarkNames hitmarkName)
        {
            if (hitmarkName == HitmarkNames.None)
                return null;

            if (ContainsEntity(hitmarkName))
            {
                return attackEntities[hitmarkName];
            }

            Log.Error("무기 내 같은 히트마크를 가진 AttackEntity를 찾을 수 없습니다. Hitmark:{0}, Weapon:{1}",
                    LogStringEx.ToLogString(hitmarkName), LogStringEx.ToLogString(WeaponName));
            return null;
        }

        /// <summary>
        /// Counts raw list entries, None and unregistered ones included. The charge types and Dash
        /// report 1 whether or not a hitmark is set. Other categories return 0.
        /// </summary>
        public int GetAttackEntitesLength(CharacterAttackTypes category)
        {
            switch (category)
            {
                case CharacterAttackTypes.AirAttack:
                    return AirAttack.Length;
                case CharacterAttackTypes.Attack:
                    return Attacks.Length;
                case CharacterAttackTypes.ChargeAttack:
                case CharacterAttackTypes.ChargeMaxAttack:
                    return 1;
                case CharacterAttackTypes.Skill:
                    return Skill.Length;
                case CharacterAttackTypes.SubWeapon:
                    return SubWeapon.Length;
                case CharacterAttackTypes.Dash:
                    return 1;
                case CharacterAttackTypes.DashAttack:
                    return DashAttack.Length;
                case CharacterAttackTypes.ForceJumpAttack:
                    return ForceJumpAttack.Length;
                case CharacterAttackTypes.DiveAttackStart:
                    return DiveAttack.Length;
                case CharacterAttackTypes.Parrying:
                    return ParryingAttack.Length;
                case CharacterAttackTypes.Dying:
                    return DyingAttack.Length;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only the three single-valued charge hitmarks are handled; any other category gives 0.
        /// </summary>
        public int GetHitmarkTID(CharacterAttackTypes characterAttack)
        {
            switch (characterAttack)
            {
                case CharacterAttackTypes.ChargeAttack:
                    return ChargeAttack.ToInt();
                case CharacterAttackTypes.ChargeSwapAttack:
                    return ChargeSwapAttack.ToInt();
                case CharacterAttackTypes.ChargeMaxAttack:
                    return ChargeMaxAttack.ToInt();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts a whole list through the ToInt extension on the array. Dash is wrapped into one
        /// element, and categories without a list return null.
        /// </summary>
        public int[] GetHitmarkTIDs(CharacterAttackTypes characterAttack)
        {
            switch (characterAttack)
            {
                case CharacterAttackTypes.AirAttack:
                    return AirAttack.ToInt();
                case CharacterAttackTypes.Attack:
                    return Attacks.ToInt();
                case CharacterAttackTypes.Skill:
                    return Skill.ToInt();
                case CharacterAttackTypes.SubWeapon:
                    return SubWeapon.ToInt();
                case CharacterAttackTypes.Dash:
                    return new int[] {
                        Dash.ToInt()
                    };
                case CharacterAttackTypes.DashAttack:
                    return DashAttack.ToInt();
                case CharacterAttackTypes.ForceJumpAttack:
                    return ForceJumpAttack.ToInt();
                case CharacterAttackTypes.DiveAttackStart:
                    return DiveAttack.ToInt();
                case CharacterAttackTypes.Parrying:
                    return ParryingAttack.ToInt();
                case CharacterAttackTypes.Dying:
                    return DyingAttack.ToInt();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Damage info is rebuilt right after the grade changes so the new grade takes effect.
        /// Unregistered hitmarks are ignored without a log.
        /// </summary>
        public void SetGrade(HitmarkNames hitmarkName, int grade)
        {
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].SetGrade(grade);
                attackEntities[hitmarkName].InitializeDamageInfo();
            }
        }

        /// <summary>
        /// Same pattern as SetGrade: set the level, then rebuild damage info; an unregistered
        /// hitmark is ignored.
        /// </summary>
        public void SetLevel(HitmarkNames hitmarkName, int level)
        {
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].SetLevel(level);
                attackEntities[hitmarkName].InitializeDamageInfo();
            }
        }

        /// <summary>
        /// Central guard used before every dictionary read: None and unregistered hitmarks both
        /// count as absent, and neither case logs.
        /// </summary>
        private bool ContainsEntity(HitmarkNames hitmarkName)
        {
            if (hitmarkName == HitmarkNames.None)
                return false;

            if (!attackEntities.ContainsKey(hitmarkName))
                return false;

            return true;
        }

        /// <summary>
        /// Rebuilds damage info for the current lists and charge hitmarks, plus ChangedSubWeapon
        /// and ChangedDyingAttack. A hitmark listed in two of these is rebuilt twice.
        /// </summary>
        public void InitializeDamageValue()
        {
            InitializeDamageValue(Attacks);
            InitializeDamageValue(AirAttack);
            InitializeDamageValue(Skill);
            InitializeDamageValue(SubWeapon);
            InitializeDamageValue(ChangedSubWeapon);
            InitializeDamageValue(DashAttack);
            InitializeDamageValue(ForceJumpAttack);
            InitializeDamageValue(DiveAttack);
            InitializeDamageValue(ParryingAttack);
            InitializeDamageValue(DyingAttack);
            InitializeDamageValue(ChangedDyingAttack);
            InitializeDamageValue(ChargeAttack);
            InitializeDamageValue(ChargeSwapAttack);
            InitializeDamageValue(ChargeMinAttack);
            InitializeDamageValue(ChargeMaxAttack);
        }

        /// <summary>
        /// A null list is skipped, so categories the weapon data leaves empty cost nothing here.
        /// </summary>
        private void InitializeDamageValue(HitmarkNames[] hitmarkNames)
        {
            if (hitmarkNames == null)
                return;

            for (int i = 0; i < hitmarkNames.Length; i++)
            {
                InitializeDamageValue(hitmarkNames[i]);
            }
        }

        private void InitializeDamageValue(HitmarkNames hitmarkName)
        {
            if (hitmarkName != HitmarkNames.None &&
                ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].InitializeDamageInfo();
            }
        }

        //Normal Attack Begin:
        public void WeaponAttack(int order)
        {
            // Normal attacks activate without any mana check or cost, unlike the air, charge and
            // skill attacks.
            if (Attacks.Length > order)
            {
                var hitmarkName = Attacks[order];
                if (ContainsEntity(hitmarkName))
                {
                    // Each start method calls ResetAnotherCount before Activate, so each
                    // activation begins from a reset count.
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }

        public void StopWeaponAttack(int order)
        {
            // Only an active entity is deactivated, so stopping an order that is not running does
            // nothing.
            if (Attacks.Length > order && ContainsEntity(Attacks[order]))
            {
                if (attackEntities[Attacks[order]].IsActivated)
                {
                    attackEntities[Attacks[order]].Deactivate();
                }
            }
        }

        /// <summary>
        /// Deactivates every registered, active entry in the combo, whatever the current order.
        /// </summary>
        public void StopNormalAttackAll()
        {
            for (int i = 0; i < Attacks.Length; i++)
            {
                if (ContainsEntity(Attacks[i]) &&
                    attackEntities[Attacks[i]].IsActivated)
                {
                    attackEntities[Attacks[i]].Deactivate();
                }
            }
        }
        //Normal Attack End.


        //Air Attack Begin:
        public void WeaponAirAttack()
        {
            // The parameterless form fires the first air attack.
            WeaponAirAttack(0);
        }

        public void WeaponAirAttack(int order)
        {
            // This is the only Start/Do method that checks its list for null before reading its
            // length.
            if (AirAttack != null && AirAttack.Length > order)
            {
                var hitmarkName = AirAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    // The entity's mana check gates the attack. When it fails, nothing is reset,
                    // spent or activated.
                    if (attackEntities[hitmarkName].TryManaCost())
                    {
                        attackEntities[hitmarkName].ResetAnotherCount();
                        attackEntities[hitmarkName].UseManaCost();
                        attackEntities[hitmarkName].Activate();
                    }
                }
            }
        }
        //Air Attack End.


        //Charge Attack Begin:
        public void DoChargeAttack(float chargeTime)
        {
            // Full charge takes special paths. For example, MaxCharge 2, additional 0.5 and
            // chargeTime 3 give rate 1: an auto-charged max attack fires, then a registered swap
            // attack fires and the method returns. With chargeTime 1 the rate is 0.4 and only the
            // charge attack fires, scaled by 0.4. At rate 1 with no swap attack, the charge attack
            // fires at 1 as well, after any auto-charged max attack.
            var hitmarkName = ChargeAttack;
            if (ContainsEntity(hitmarkName))
            {
                var rate = GetChargeMaxAttackRate(chargeTime);
                if (rate >= 1f)
                {
                    if (TryAutoChargedMaxAttack())
                    {
                        DoChargeMaxAttack();
                    }

                    if (ContainsEntity(ChargeSwapAttack))
                    {
                        DoChargeSwapAttack();
                        return;
                    }
                }

                attackEntities[hitmarkName].ResetAnotherCount();
                attackEntities[hitmarkName].SetChargeRate(rate);
                attackEntities[hitmarkName].UseManaCost();
                attackEntities[hitmarkName].Activate();
            }
        }

        /// <summary>
        /// Reads the dictionary without ContainsEntity, so it relies on DoChargeAttack having
        /// checked that ChargeSwapAttack is registered.
        /// </summary>
        private void DoChargeSwapAttack()
        {
            var hitmarkName = ChargeSwapAttack;

            attackEntities[hitmarkName].ResetAnotherCount();
            attackEntities[hitmarkName].SetChargeRate(1.0f);
            attackEntities[hitmarkName].UseManaCost();
            attackEntities[hitmarkName].Activate();
        }

        /// <summary>
        /// True only when the max attack is registered and its entity is flagged AutoCharged.
        /// </summary>
        private bool TryAutoChargedMaxAttack()
        {
            if (ContainsEntity(ChargeMaxAttack) &&
                attackEntities[ChargeMaxAttack].AutoCharged)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rate is chargeTime divided by (ChargeAttack's MaxCharge plus additionalMaxValue),
        /// clamped to 0..1. For example, MaxCharge 2 and extra 0 with chargeTime 1.5 give 0.75;
        /// negative times clamp to 0. It returns 0 when ChargeAttack is not registered.
        /// </summary>
        public float GetChargeMaxAttackRate(float chargeTime)
        {
            var hitmarkName = ChargeAttack;
            if (ContainsEntity(hitmarkName))
            {
                float defaultMaxValue = attackEntities[hitmarkName].MaxCharge;
                float maxValue = defaultMaxValue + additionalMaxValue;
                float rate = Mathf.Clamp01(chargeTime / maxValue);
                return rate;
            }
            return 0f;
        }

        /// <summary>
        /// Scales by the same ChargeAttack-based rate, so the min attack gets rate 0 whenever
        /// ChargeAttack is unregistered.
        /// </summary>
        public void DoChargeMinAttack(float chargeTime)
        {
            var hitmarkName = ChargeMinAttack;
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].ResetAnotherCount();
                float rate = GetChargeMaxAttackRate(chargeTime);
                attackEntities[hitmarkName].SetChargeRate(rate);
                attackEntities[hitmarkName].UseManaCost();
                attackEntities[hitmarkName].Activate();
            }
        }

        /// <summary>
        /// Fires the max attack at a fixed rate of 1 regardless of how long the charge was held.
        /// </summary>
        public void DoChargeMaxAttack()
        {
            var hitmarkName = ChargeMaxAttack;
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].ResetAnotherCount();
                attackEntities[hitmarkName].SetChargeRate(1.0f);
                attackEntities[hitmarkName].UseManaCost();
                attackEntities[hitmarkName].Activate();
            }
        }

        /// <summary>
        /// Stops only the ChargeAttack entity; swap, min and max attacks started elsewhere are not
        /// touched.
        /// </summary>
        public void StopChargeAttack()
        {
            var hitmarkName = ChargeAttack;
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].Deactivate();
            }
        }
        //Charge Attack End.


        //Skill Attack Begin:
        public bool StartSkillAttack(int order)
        {
            // Returns true only when a registered skill entity was activated, so the caller can
            // tell an out-of-range order or a None entry apart from a started skill.
            if (Skill.Length > order)
            {
                var hitmarkName = Skill[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].UseManaCost();
                    attackEntities[hitmarkName].Activate();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops the first skill only; use StopSkillAttackAll for every entry.
        /// </summary>
        public void StopSkillAttack()
        {
            StopSkillAttack(0);
        }

        public void StopSkillAttack(int order)
        {
            if (Skill.Length > order)
            {
                var hitmarkName = Skill[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].Deactivate();
                }
            }
        }

        /// <summary>
        /// Calls Deactivate on every registered skill entity without checking IsActivated first.
        /// </summary>
        public void StopSkillAttackAll()
        {
            for (int i = 0; i < Skill.Length; i++)
            {
                if (ContainsEntity(Skill[i]))
                {
                    attackEntities[Skill[i]].Deactivate();
                }
            }
        }
        //Skill Attack End.


        //Dash Begin:
        public void StartDash()
        {
            // Activates the dash entity without any mana check or cost.
            var hitmarkName = Dash;
            if (ContainsEntity(hitmarkName))
            {
                attackEntities[hitmarkName].ResetAnotherCount();
                attackEntities[hitmarkName].Activate();
            }
        }

        public void StopDash()
        {
            var hitmarkName = Dash;
            // Deactivates only when the dash entity is currently active.
            if (ContainsEntity(hitmarkName) &&
                attackEntities[hitmarkName].IsActivated)
            {
                attackEntities[hitmarkName].Deactivate();
            }
        }
        //Dash End.


        //Dash Attack Begin:
        public void StartDashAttack(int order)
        {
            // Same start pattern as the normal combo: bounds check, ContainsEntity, reset count,
            // activate.
            if (DashAttack.Length > order)
            {
                var hitmarkName = DashAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }

        public void StopDashAttack(int order)
        {
            if (DashAttack.Length > order && ContainsEntity(DashAttack[order]))
            {
                if (attackEntities[DashAttack[order]].IsActivated)
                {
                    attackEntities[DashAttack[order]].Deactivate();
                }
            }
        }

        public void StopDashAttackAll()
        {
            // Deactivates only those registered dash attack entries that are active.
            for (int i = 0; i < DashAttack.Length; i++)
            {
                if (ContainsEntity(DashAttack[i]))
                {
                    if (attackEntities[DashAttack[i]].IsActivated)
                    {
                        attackEntities[DashAttack[i]].Deactivate();
                    }
                }
            }
        }
        //Dash Attack End.


        //ForceJumpAttack Begin:
        public void StartForceJumpAttack(int order)
        {
            if (ForceJumpAttack.Length > order)
            {
                var hitmarkName = ForceJumpAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }

        public void StopForceJumpAttack(int order)
        {
            // Unlike the dash and dive stop methods, this one calls Deactivate without checking
            // IsActivated.
            if (ForceJumpAttack.Length > order && ContainsEntity(ForceJumpAttack[order]))
            {
                attackEntities[ForceJumpAttack[order]].Deactivate();
            }
        }
        //ForceJumpAttack End.


        //DiveAttack Begin:
        public void StartDiveAttack(int order)
        {
            if (DiveAttack.Length > order)
            {
                var hitmarkName = DiveAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }

        public void StopDiveAttack(int order)
        {
            // Deactivates only when the selected dive entity is active.
            if (DiveAttack.Length > order && ContainsEntity(DiveAttack[order]))
            {
                if (attackEntities[DiveAttack[order]].IsActivated)
                {
                    attackEntities[DiveAttack[order]].Deactivate();
                }
            }
        }
        //DiveAttack End.


        //ParryingAttack Begin:
        public void DoParryingAttack(int order)
        {
            // Parrying has no matching stop method here; its entity is only activated.
            if (ParryingAttack.Length > order)
            {
                var hitmarkName = ParryingAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }
        //ParryingAttack End.


        //DyingAttack Begin:
        public void DoDyingAttack(int order)
        {
            // Dying attacks are only activated here; there is no stop method for them.
            if (DyingAttack.Length > order)
            {
                var hitmarkName = DyingAttack[order];
                if (ContainsEntity(hitmarkName))
                {
                    attackEntities[hitmarkName].ResetAnotherCount();
                    attackEntities[hitmarkName].Activate();
                }
            }
        }
        //DyingAttack End.


        //Sub Weapon Fire Begin:
        public void DoSubWeaponFire()
        {
            // The parameterless form fires the first sub weapon entry.
            DoSubWeaponFire(0);
        }

        public void DoSubWeaponFire(int order)
        {
            // Fires without any mana check. An order at or past the end of SubWeapon, a None entry
            // or an unregistered hitmark does nothing.
            if (SubWeapon.Length > order && ContainsEntity(SubWeapon[order]))
            {
                attackEntities[SubWeapon[order]].ResetAnotherCount();
                attackEntities[SubWeapon[order]].Activate();
            }
        }
        //Sub Weapon Fire End.
    }
}
