/*
 * Keeps the owning character's passives and buffs in step with the player's trait preset.
 * Initialize applies every trait in the preset, a preset change removes the previous trait's
 * effects and then adds the new one's, and a level-up re-applies a preset trait at its new level.
 * Each add, remove or upgrade first loads a cloned trait record into m_traitData, and the buff and
 * passive helpers then read that shared field. The load must therefore come first, and a failed
 * lookup returns before any helper runs.
 */
using ObmeRix.Data;

namespace ObmeRix
{
    public class TraitSystem : XBehaviour
	{
		/// <summary>
		/// Left null by setup, it is filled in OnInit from the first parent Character. The helpers
		/// dereference its passiveSystem and buffSystem, so it must be set before any trait is
		/// applied.
		/// </summary>
		public Character Owner;
        /// <summary>
        /// Holds the trait record currently being processed and is overwritten by every add, remove
        /// or upgrade. The helpers use it without a null check because their callers return early
        /// when the lookup yields null.
        /// </summary>
        private CharacterTraitData m_traitData = null;
        //=====================================================================

		protected override void OnInit()
		{
			base.OnInit();

            if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}
		}

        //=====================================================================
        //=====================================================================

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // These registrations mirror the unregistrations below. Keep both lists matching, or a
            // handler stays registered after this component unregisters.
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_TRAIT_SET_IN_PRISET, OnPlayerTraitSetInPreset);
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_TRAIT_LEVEL_UP, OnPlayerTraitLevelUp);
        }

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();

            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_TRAIT_SET_IN_PRISET, OnPlayerTraitSetInPreset);
            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_TRAIT_LEVEL_UP, OnPlayerTraitLevelUp);
		}

        //=====================================================================
        //=====================================================================

        private void OnPlayerTraitSetInPreset(int prevTraitTID, int newTraitTID)
        {
            // Removing before adding matters when both traits share a buff or passive. Removing
            // second would strip an entry the new trait had just applied.
            RemoveTrait(prevTraitTID);
            AddTrait(newTraitTID);
        }

        private void OnPlayerTraitLevelUp(int traitTID, int traitLevel)
        {
            // Traits outside the preset have no applied effects, so their level-ups are ignored.
            if (GameApp.data.trait.ContainsTraitInPreset(traitTID) == false)
            {
                return;
            }

            // The trait is re-applied at the new level without being removed first. Passives
            // already present are replaced, and buffs go through Insert again.
            UpgradeTrait(traitTID, traitLevel);
        }

        /// <summary>프리셋 특성 추가</summary>
        public void Initialize()
        {
            int[] tids = GameApp.data.trait.GetAllTraitInPreset();
            // A null preset means there is nothing to apply.
            if (tids == null)
            {
                return;
            }

            for (int i = 0; i < tids.Length; i++)
            {
                AddTrait(tids[i]);
            }
        }

        /// <summary>특성 추가</summary>
        private void AddTrait(int traitTID)
        {
            var traitData = GameApp.data.trait.Find(traitTID);
            if (traitData == null)
            {
                return;
            }

            // The level comes from the player's trait data, while the buff and passive lists come
            // from the cloned JSON record.
            int traitLevel = traitData.Level;

            m_traitData = JsonDataManager.FindTraitDataClone(traitTID);
            if (m_traitData == null)
            {
                return;
            }

            BitConvert.IntToEnum32<TraitNames>(traitTID);

            AddTraitBuff(traitLevel);
            AddTraitPassive(traitLevel);
        }

        private void RemoveTrait(int TID)
        {
            m_traitData = JsonDataManager.FindTraitDataClone(TID);
            if (m_traitData == null)
            {
                Log.Error("기어 TID가 올바르지 않습니다. TID:{0}", TID);
                return;
            }

            BitConvert.IntToEnum32<TraitNames>(TID);

            RemoveTraitBuff();
            RemoveTraitPassive();
        }

        private void UpgradeTrait(int TID, int traitLevel)
        {
            m_traitData = JsonDataManager.FindTraitDataClone(TID);
            if (m_traitData == null)
            {
                return;
            }

            BitConvert.IntToEnum32<TraitNames>(TID);

            AddTraitBuff(traitLevel);
            AddTraitPassive(traitLevel);
        }

        // 특성에 따른 효과

        /// <summary> 특성에 따른 효과 </summary>
        private void AddTraitPassive(int level)
        {
            // A null or empty passive list applies nothing.
            if (m_traitData.Passives == null)
            {
                return;
            }

            if (m_traitData.Passives.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_traitData.Passives.Length; i++)
            {
                // None entries are placeholders and are skipped.
                if (m_traitData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                // An existing passive is replaced at the new level; otherwise it is added. Both
                // calls pass 1 as the second argument.
                if (Owner.passiveSystem.ContainsKey(m_traitData.Passives[i]))
                {
                    Owner.passiveSystem.Replace(m_traitData.Passives[i], 1, level);
                }
                else
                {
                    Owner.passiveSystem.Add(m_traitData.Passives[i], 1, level);
                }
            }
        }

        /// <summary> 특성에 따른 효과 </summary>
        private void AddTraitBuff(int level)
        {
            if (m_traitData.Buffs == null)
            {
                return;
            }

            if (m_traitData.Buffs.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_traitData.Buffs.Length; i++)
            {
                // Each entry is inserted without a ContainsKey check, so how a repeated buff is
                // handled is left to buffSystem.Insert.
                Owner.buffSystem.Insert(m_traitData.Buffs[i], 1, level);
            }
        }

        private void RemoveTraitPassive()
        {
            if (m_traitData.Passives == null)
            {
                return;
            }

            if (m_traitData.Passives.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_traitData.Passives.Length; i++)
            {
                if (m_traitData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                // Only passives actually present are removed, so removing a trait that was never
                // applied changes nothing.
                if (Owner.passiveSystem.ContainsKey(m_traitData.Passives[i]))
                {
                    Owner.passiveSystem.Remove(m_traitData.Passives[i]);
                }
            }
        }

        private void RemoveTraitBuff()
        {
            if (m_traitData.Buffs == null)
            {
                return;
            }

            if (m_traitData.Buffs.Length == 0)
            {
                return;
            }

            for (int i = 0; i < m_traitData.Buffs.Length; i++)
            {
                if (m_traitData.Buffs[i] == BuffNames.None)
                {
                    continue;
                }

                // As with passives, only buffs actually present are removed.
                if (Owner.buffSystem.ContainsKey(m_traitData.Buffs[i]))
                {
                    Owner.buffSystem.Remove(m_traitData.Buffs[i]);
                }
            }
        }
    }
}
