/*
 * Applies a character's risk traits to its Owner as passives, buffs and a skill icon. Initialize
 * clears the held skill trait, then walks a shuffled deck made of the owner type's default traits
 * plus the stage's danger traits. Each trait that matches the owner type and is not in the
 * character's block list is applied. Subclasses override Initialize and reuse these protected
 * helpers.
 */
using System;
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;


namespace ObmeRix
{
	public class CharacterRiskTrait : XBehaviour
	{
		public Character Owner;

		private RiskTraitNames myRiskTraitSkill;

		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
		}

		public virtual void Initialize()
		{
			// skill
			ResetMyRiskTraitSkill();
			AddRiskTrait();
		}

		protected bool TryAddRiskTrait(RiskTraitNames traitName)
		{
			// BlockRiskTraits is read up to the first None, which ends the list; for example, {A,
			// None, B} blocks only A.
			for (int i = 0; i < Owner.DataCharacter.BlockRiskTraits.Length; i++)
			{
				if (Owner.DataCharacter.BlockRiskTraits[i] == RiskTraitNames.None)
				{
					break;
				}

				if (Owner.DataCharacter.BlockRiskTraits[i] == traitName)
				{
					return false;
				}
			}
			return true;
		}

		protected void ResetMyRiskTraitSkill()
		{
			myRiskTraitSkill = RiskTraitNames.None;
		}

		protected void AddRiskTrait()
		{
			var riskTraitDeck = CreateRiskTraitDeck();
			{
				RiskTraitData traitData;
				for (int i = 0; i < riskTraitDeck.Count; i++)
				{
					LevelData levelData = riskTraitDeck.Get(i);
					traitData = JsonDataManager.FindRiskTraitDataClone(levelData.TID);
					AddRiskTrait(traitData, levelData.Level);
				}
			}
		}

		protected void AddRiskTrait(RiskTraitData data, int level = 1)
		{
			if (data.Character == Owner.Type &&
				TryAddRiskTrait(data.Name))
			{
				// 스킬 타입
				if (data.Type == RiskTraitTypes.Skill)
				{
					// Only the first skill-type trait applied since the last reset is kept, and
					// later skill traits are ignored. Because the deck is shuffled, which skill
					// wins can vary between runs. Stat traits all apply.
					if (myRiskTraitSkill == RiskTraitNames.None)
					{
						myRiskTraitSkill = data.Name;
						AddPassive(data.Passives);
						AddBuff(data.Buffs, level);
						AddSkill(data.Name.ToLowerString());
					}
				}
				else if (data.Type == RiskTraitTypes.Stat)
				{
					AddPassive(data.Passives);
					AddBuff(data.Buffs, level);
				}
			}
		}

		protected void RemoveRiskTrait(RiskTraitData data)
		{
			// Effects are removed only once the stage no longer lists the trait. Both trait types
			// remove the same things, and the held skill trait is left as is.
			if (GameApp.data.stage.ContaisRiskTrait(data.Name) == false)
			{
				if (data.Type == RiskTraitTypes.Skill)
				{
					RemovePassive(data.Passives);
					RemoveBuff(data.Buffs);
				}
				else if (data.Type == RiskTraitTypes.Stat)
				{
					RemovePassive(data.Passives);
					RemoveBuff(data.Buffs);
				}
			}
		}

		private Deck<LevelData> CreateRiskTraitDeck()
		{
			Deck<LevelData> riskTraitDeck = new Deck<LevelData>();
			
			// 캐릭터 기본 특성
			RiskTraitData[] defaultDatas = JsonDataManager.GetDefaultRiskTraitDataClone();
			for (int i = 0; i < defaultDatas.Length; i++)
			{
				if (defaultDatas[i].Character == Owner.Type)
				{
					// Default traits always enter at level 1; danger traits carry the level given
					// by the stage data.
					riskTraitDeck.Add(new LevelData()
					{
						TID = defaultDatas[i].TID,
						Level = 1,
						MaxLevel = defaultDatas[i].MaxLevel,
					});
				}
			}

			var danger = GameApp.data.stage.GetDangerTraits(Owner.Type);
			if (danger.Length != 0)
			{
				riskTraitDeck.AddRange(danger);
			}

			riskTraitDeck.Shuffle();
			return riskTraitDeck;
		}

		protected void AddPassive(PassiveNames[] passiveNames)
		{
			for (int i = 0; i < passiveNames.Length; i++)
			{
				Owner.passiveSystem.Add(passiveNames[i], 1, 1);
			}
		}

		protected void AddBuff(BuffNames[] buffNames, int level)
		{
			for (int i = 0; i < buffNames.Length; i++)
			{
				Owner.buffSystem.Insert(buffNames[i], 1, level);
			}
		}

		protected void AddSkill(string skillName)
		{
			// The skill shows as an icon on the health progress bar, named by the lower-case trait
			// name; nothing happens if there is no health bar.
			if (Owner.MyVital.health != null)
			{
				Owner.MyVital.health.SetProgressBarIcon(skillName);
			}
		}

		protected void RemovePassive(PassiveNames[] passiveNames)
		{
			for (int i = 0; i < passiveNames.Length; i++)
			{
				Owner.passiveSystem.Remove(passiveNames[i]);
			}
		}

		protected void RemoveBuff(BuffNames[] buffNames)
		{
			for (int i = 0; i < buffNames.Length; i++)
			{
				Owner.buffSystem.Remove(buffNames[i]);
			}
		}

		public virtual void SpawnAbilityUI(BuffNames buffName)
		{ }

		public virtual void DespawnAbilityUI()
		{ }
	}
}
