using System;

namespace ObmeRix
{
	/// <summary>
	/// 버프 스탯 : 버프를 발생시키는 스탯을 관리합니다.
	/// </summary>
	[Serializable]
	public class BuffStat
	{
		/// <summary>
		/// 스탯 종류
		/// </summary>
		public StatNames StatName;
		/// <summary>
		/// 레벨
		/// </summary>
		public int Level;
		/// <summary>
		/// 수치
		/// </summary>
		public float Value;

		protected Data.StatData m_statData;
		protected StatModifier m_modifier;

		public void Setup(StatNames statName, float value)
		{
			StatName = statName;
			Value = value;

			// 스탯 종류에 따른 스탯 데이터를 복사해서 가져옵니다.
			m_statData = Data.JsonDataManager.FindStatDataClone(StatName);
		}

		/// <summary>
		/// 스탯 값 변경
		/// </summary>
		public void Replace(Character owner, float value)
		{
			// Without stat data (Setup not run or nothing found), Replace does nothing, and Value
			// keeps its old number.
			if (m_statData != null)
			{
				StatModifier newModifier = new StatModifier(value, m_statData.StatMod);
				owner.statSystem.Replace(StatName, m_modifier, newModifier);
				Value = value;
				// Keep the modifier just given to statSystem, because RemoveStat and later Replace
				// calls pass this stored instance back.
				m_modifier = newModifier;
			}
		}

		/// <summary>
		/// 버프 스탯을 캐릭터의 스탯으로 적용합니다.
		/// </summary>
		public void AddStat(Character owner)
		{
			if (m_statData != null)
			{
				m_modifier = new StatModifier(Value, m_statData.StatMod);
				owner.statSystem.Add(StatName, m_modifier);
			}
		}

		/// <summary>
		/// 버프 스탯을 캐릭터의 스탯에서 제거합니다.
		/// </summary>
		public void RemoveStat(Character owner)
		{
			if (m_statData != null && m_modifier != null)
			{
				owner.statSystem.Remove(StatName, m_modifier);
				// Cleared so a repeated RemoveStat call is skipped.
				m_modifier = null;
			}
		}
	}
}
