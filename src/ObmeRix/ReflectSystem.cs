/*
 * Tracks the owner's DamageReflection stat and turns a received hit into reflected damage on its
 * attacker. The value is read at start and read again whenever a stat-added or stat-removed event
 * names the owner's SID and that stat. TryReflect decides whether a hit qualifies, and DoReflect,
 * which needs a non-null attacker, builds the reflected hit and applies it.
 */
using UnityEngine;

namespace ObmeRix
{
    public class ReflectSystem : XBehaviour
    {
        public Character Owner;
        /// <summary>
        /// The fraction of received damage sent back; about 0 turns reflection off.
        /// </summary>
        public float DamageReflectionValue;

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            RefreshDamageReflectionValue();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<SID, StatNames>.Register(GlobalEventType.MONSTER_CHARACTER_STAT_ADDED, this.OnCharacterStatUpdated);
            GlobalEvent<SID, StatNames>.Register(GlobalEventType.MONSTER_CHARACTER_STAT_REMOVED, this.OnCharacterStatUpdated);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<SID, StatNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STAT_ADDED, this.OnCharacterStatUpdated);
            GlobalEvent<SID, StatNames>.Unregister(GlobalEventType.MONSTER_CHARACTER_STAT_REMOVED, this.OnCharacterStatUpdated);
        }

        private void OnCharacterStatUpdated(SID sid, StatNames statName)
        {
            if (Owner.SID != sid)
            {
                return;
            }

            if (statName != StatNames.DamageReflection)
            {
                return;
            }

            RefreshDamageReflectionValue();
        }

        /// <summary>
        /// When the stat is absent, the previous value is left in place.
        /// </summary>
        private void RefreshDamageReflectionValue()
        {
            if (Owner.statSystem.ContainsKey(StatNames.DamageReflection))
            {
                CharacterStat stat = Owner.statSystem.Find(StatNames.DamageReflection);
                this.DamageReflectionValue = stat.Value;
            }
        }

        /// <summary>
        /// Rejects hits with a Suicide or Execution hitmark and hits with no attacker, and rejects
        /// every hit while the value is about 0.
        /// </summary>
        public bool TryReflect(XDamage damageInfo)
        {
            if (Mathf.Approximately(0.0f, this.DamageReflectionValue))
            {
                return false;
            }

            if (damageInfo.DataHitmark.Name == HitmarkNames.Suicide)
            {
                return false;
            }

            if (damageInfo.DataHitmark.Name == HitmarkNames.Execution)
            {
                return false;
            }

            if (damageInfo.Attacker == null)
            {
                return false;
            }

            return true;
        }

        public void DoReflect(XDamage damageInfo)
        {
            XDamage reflectDamageInfo = new XDamage();
            // Example: 120 damage at a value of 0.25 reflects 30. Mathf.RoundToInt sends an exact
            // .5 to the even integer, so 10 at 0.25 reflects 2.
            int reflectionDamage = Mathf.RoundToInt(damageInfo.ResultDamage * DamageReflectionValue);

            reflectDamageInfo.SetHitmark(HitmarkNames.Reflect);
            reflectDamageInfo.ForceSetResultDamageValue(reflectionDamage);
            reflectDamageInfo.SetAttacker(Owner);
            reflectDamageInfo.SetTarget(damageInfo.Attacker.MyVital);

            // The reflected hit must pass the attacker's own TryDamage check before DoDamage
            // applies it.
            if (damageInfo.Attacker.MyVital.TryDamage(reflectDamageInfo))
            {
                damageInfo.Attacker.MyVital.DoDamage(reflectDamageInfo);
            }
        }
    }
}
