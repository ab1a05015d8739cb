/*
 * Holds one character stat as a base value plus a list of modifiers, and works out the final value
 * each time it is read. Modifiers are sorted by their Order and then applied one after another:
 * Add adds to the running value, Mult multiplies it, and Use sets it to 1. When the stat was built
 * from a name, its loaded data can clamp the result to a range and decides whether the display
 * text shows a plain number or a percentage. StatModifier is the immutable record that is added
 * and removed, either one at a time or by the source object it came from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
	/// <summary> 캐릭터 각 스텟 정보 </summary>
	[Serializable]
	public class CharacterStat
	{
		/// <summary>
		/// Used for error logging and, in the named constructor, to look up the stat's range and
		/// display data.
		/// </summary>
		public StatNames _Name;

		public float _BaseValue;

		/// <summary>
		/// Every constructor creates this list through the parameterless constructor. Reading Value
		/// or either calculation sorts it in place.
		/// </summary>
		protected List<StatModifier> m_statModifiers;

		/// <summary>
		/// Only the (name, baseValue) constructor sets this. The other constructors leave it null,
		/// so no clamping is applied.
		/// </summary>
		protected StatData m_statData;

		/// <summary>
		/// Not cached: every read sorts the modifiers and recomputes the value with rounding to 4
		/// decimals.
		/// </summary>
		public virtual float Value
		{
			get
			{
				return CalculateFinalValue();
			}
		}
		/// <summary>
		/// Exact float comparison of the clamped, rounded value with the raw base value.
		/// </summary>
		public bool IsDefaultValue
		{
			get
			{
				return Value == _BaseValue;
			}
		}
		#region 생성자

		public CharacterStat()
		{
			m_statModifiers = new List<StatModifier>();
		}

		public CharacterStat(float baseValue) : this()
		{
			_BaseValue = baseValue;
		}

		public CharacterStat(StatNames name, float baseValue) : this()
		{
			_Name = name;
			_BaseValue = baseValue;
			m_statData = JsonDataManager.FindStatDataClone(name);
		}

		#endregion // 생성자


		public virtual void AddModifier(StatModifier mod)
		{
			m_statModifiers.Add(mod);
		}

		/// <summary>
		/// Returns false and logs an error when the modifier is not in the list.
		/// </summary>
		public virtual bool RemoveModifier(StatModifier mod)
		{
			if (m_statModifiers.Remove(mod))
			{
				return true;
			}

			Log.Error("failed to remove modifier. {0}, modifiers.count:{1}", _Name.ToLogString(), m_statModifiers.Count);
			return false;
		}

		/// <summary>
		/// Compares sources by reference and removes every modifier from the same object. Returns
		/// false when none matched.
		/// </summary>
		public virtual bool RemoveAllModifiersFromSource(object source)
		{
			int removeCount = m_statModifiers.RemoveAll((StatModifier mod) => mod.Source == source);
			if (removeCount > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sorts by ascending Order. List.Sort is not stable, so modifiers with equal Order may be
		/// applied in any order.
		/// </summary>
		protected virtual int CompareModifierOrder(StatModifier a, StatModifier b)
		{
			if (a.Order < b.Order)
			{
				return -1;
			}
			else if (a.Order > b.Order)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Returns only the change from the base, with no clamp and no rounding. Example: base 10,
		/// Add 5 and then Mult 1.5 gives 5, then (10+5)*1.5-10 = 12.5. A Use modifier sets the
		/// change itself to 1, not the total.
		/// </summary>
		public float CalculateAddValue()
		{
			float additionalValue = 0;
			m_statModifiers.Sort(CompareModifierOrder);
			for (int i = 0; i < m_statModifiers.Count; i++)
			{
				StatModifier mod = m_statModifiers[i];
				switch (mod.Type)
				{
					case StatModType.Add:
						additionalValue += (mod.Value);
						break;
					case StatModType.Mult:
						additionalValue = (_BaseValue + additionalValue) * mod.Value - _BaseValue;
						break;
					case StatModType.Use:
						additionalValue= 1;
						break;
				}
			}

			return additionalValue;
		}

		/// <summary>
		/// 추가량, 곱하기 적용값 계산
		/// </summary>
		public virtual float CalculateFinalValue(bool useRound = true)
		{
			// Example: base 10, Add 5 (order 0) and Mult 1.5 (order 1) gives (10+5)*1.5 = 22.5.
			// Reversing their Order values gives 10*1.5+5 = 20.
			float finalValue = _BaseValue;

			// 스텟 적용치 계산
			m_statModifiers.Sort(CompareModifierOrder);

			for (int i = 0; i < m_statModifiers.Count; i++)
			{
				StatModifier mod = m_statModifiers[i];

				switch (mod.Type)
				{
					case StatModType.Add:
						finalValue += (mod.Value);
						break;
					case StatModType.Mult:
						finalValue *= (mod.Value);
						break;
					case StatModType.Use:
						finalValue = 1;
						break;
				}
			}

			// The range is applied after all modifiers, so intermediate values may leave the
			// range.
			if (m_statData != null && m_statData.UseRange)
			{
				finalValue = Mathf.Clamp(finalValue, m_statData.MinValue, m_statData.MaxValue);
			}

			// 반올림
			if (useRound)
			{
				return (float)Math.Round(finalValue, 4);
			}

			return finalValue;
		}

		/// <summary>
		/// If rounding leaves the base unchanged, only the base is shown. Otherwise the difference
		/// follows in green for a positive value or in red, carrying its own minus sign. In percent
		/// form, both values are multiplied by 100, so base 0.15 with 0.05 shows "15% (+5%)".
		/// </summary>
		public virtual string CalculateFinalValueText(float addValue)
		{
			if (Mathf.Approximately((float)Math.Round(_BaseValue + addValue, 4), _BaseValue))
			{
				if (m_statData.Form == StatForm.Number)
				{
					return string.Format("{0}", _BaseValue);
				}
				else
				{
					// 스탯 폼이 퍼센트일 때는 최종 스탯 수치에 100(백분율)을 곱한다
					return string.Format("{0}%", _BaseValue * 100);
				}
			}

			if (addValue > 0)
			{
				if (m_statData.Form == StatForm.Number)
				{
					return string.Format("{0} <color=#69FF0F>(+{1})</color>", _BaseValue, addValue);
				}
				else
				{
					// 스탯 폼이 퍼센트일 때는 최종 스탯 수치에 100(백분율)을 곱한다
					return string.Format("{0}% <color=#69FF0F>(+{1}%)</color>", _BaseValue * 100, addValue * 100);
				}
			}
			else
			{
				if (m_statData.Form == StatForm.Number)
				{
					return string.Format("{0} <color=#FF0000>({1})</color>", _BaseValue, addValue);
				}
				else
				{
					return string.Format("{0}% <color=#FF0000>({1}%)</color>", _BaseValue * 100, addValue * 100);
				}
			}
		}
	}

	/// <summary>
	/// Immutable. Source may be null, and then RemoveAllModifiersFromSource(null) would match it.
	/// </summary>
	public class StatModifier
	{
		public readonly float Value;
		public readonly StatModType Type;
		public readonly int Order;
		public readonly object Source;

		public StatModifier(float value, StatModType type, int order, object source)
		{
			Value = value;
			Type = type;
			Order = order;
			Source = source;
		}

		/// <summary>
		/// With no explicit order, the enum value of the type is used as Order, so modifiers of the
		/// same type group together in application order.
		/// </summary>
		public StatModifier(float value, StatModType type) : this(value, type, (int)type, null) { }

		public StatModifier(float value, StatModType type, int order) : this(value, type, order, null) { }

		public StatModifier(float value, StatModType type, object source) : this(value, type, (int)type, source) { }
	}
}
