/*
 * Keeps a list of Character objects, moves them every physics step and answers lookups and area
 * queries over them. Add and Remove keep each character in the list at most once, and FixedUpdate
 * calls Move and then OnMove on each entry in list order. The player is tracked through a static
 * property that is set and cleared by static methods, and the static Instance is assigned in
 * OnInit. The area queries share one filter chain: skip null entries, match the type, require
 * TryDamage to return true, then test position or collider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
	public class CharacterManager : XBehaviour
	{
		/// <summary>
		/// Null until OnInit runs; a later instance's OnInit overwrites it.
		/// </summary>
		public static CharacterManager Instance;
		public static PlayerCharacter playerCharacter { get; private set; }

		/// <summary>
		/// List order drives both the per-step move order and the sorting orders assigned by
		/// RefreshSortingOrder.
		/// </summary>
		private List<Character> _characters = new List<Character>();

		public static void SetPlayerCharacter(PlayerCharacter player)
		{
			playerCharacter = player;
		}

		public static void ResetPlayerCharacter()
		{
			playerCharacter = null;
		}

		#region 초기화

		protected override void OnInit()
		{
			base.OnInit();

			Instance = this;
		}

		#endregion

		#region 이벤트 처리

		private void FixedUpdate()
		{
			if (_characters == null || _characters.Count == 0)
			{
				return;
			}

			for (int i = 0; i < _characters.Count; ++i)
			{
				// Move runs before OnMove for the same character within one step.
				_characters[i].Move();
				_characters[i].OnMove();
			}
		}

		#endregion

		public int CharacterCount => _characters.Count;

		public void Add(Character character)
		{
			// The Contains guard stops a character from being added twice and so moved twice per
			// step; it costs a linear scan.
			if (false == _characters.Contains(character))
			{
				_characters.Add(character);
			}
		}

		public void Remove(Character character)
		{
			// A character that is not in the list is ignored.
			if (_characters.Contains(character))
			{
				_characters.Remove(character);
			}
		}

		public void Clear()
		{
			_characters.Clear();
		}

		/// <summary>
		/// 지표면과의 거리를 기준으로 정렬 순서를 새로고침 합니다.
		/// </summary>
		public void RefreshSortingOrder()
		{
			if (_characters != null)
			{
				// The loop below uses each character's index in _characters after this call as its
				// sorting order, so the third entry gets 2.
				SortEx.SortMonsterByDistanceFromGround(_characters);

				for (int i = 0; i < _characters.Count; i++)
				{
					// Entries without a renderer still take up an index, so the assigned orders
					// can have gaps.
					if (_characters[i].characterRenderer != null)
					{
						_characters[i].characterRenderer.SetSortingOrder(i);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first Drone in list order, or null if there is none.
		/// </summary>
		public Character FindDrone()
		{
			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i].Type == CharacterTypes.Drone)
				{
					return _characters[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Linear scan; the first character with a matching SID wins, or null.
		/// </summary>
		public Character Find(SID sid)
		{
			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i].SID == sid)
				{
					return _characters[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Matching is decided by each character's CompareCollider.
		/// </summary>
		public Character Find(Collider2D collider)
		{
			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i].CompareCollider(collider))
				{
					return _characters[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 지정된 영역에 현재 캐릭터가 플레이어가 포함되어 있는지 확인합니다.
		/// </summary>
		public bool CheckPlayerInArea(Vector3 position, Vector2 boxSize)
		{
			// Rect treats the given position as its minimum corner rather than its center, and the
			// conversion to Vector2 drops z. playerCharacter must be set before this call, or
			// reading its position fails.
			Rect target = new Rect(position, boxSize);
			Rect player = new Rect(playerCharacter.position, playerCharacter.playerDetector.Size);

			return target.Overlaps(player);
		}

		public Character[] FindInArea(Vector3 position, Vector2 boxSize, CharacterTypes characterType)
		{
			List<Character> resultCharacters = new List<Character>();

			// Half extents center the box on position: with x=10 and width 4, hb=2 and only x
			// strictly between 8 and 12 passes, so points exactly on an edge are excluded and z is
			// ignored.
			float hb = boxSize.x * 0.5f;
			float vb = boxSize.y * 0.5f;

			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterType))
				{
					continue;
				}

				// Characters for which TryDamage returns false are left out of every query result.
				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				Vector3 comparePosition = _characters[i].transform.position;

				bool l = (position.x + hb) > comparePosition.x;
				bool r = (position.x - hb) < comparePosition.x;
				bool u = (position.y + vb) > comparePosition.y;
				bool d = (position.y - vb) < comparePosition.y;

				if (l && r && u && d)
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		public Character[] FindInArea(Vector3 position, Vector2 boxSize, List<CharacterTypes> characterTypes)
		{
			List<Character> resultCharacters = new List<Character>();

			float hb = boxSize.x * 0.5f;
			float vb = boxSize.y * 0.5f;

			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				// Unlike the single-type overload, this is plain list membership: Monster does not
				// pull in Elite, MidBoss or Boss, and None can match if it is in the list.
				if (false == characterTypes.Contains(_characters[i].Type))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				Vector3 comparePosition = _characters[i].transform.position;

				bool l = (position.x + hb) > comparePosition.x;
				bool r = (position.x - hb) < comparePosition.x;
				bool u = (position.y + vb) > comparePosition.y;
				bool d = (position.y - vb) < comparePosition.y;

				if (l && r && u && d)
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		public Character[] FindInArea(Vector3 position, float radius, CharacterTypes characterType)
		{
			List<Character> resultCharacters = new List<Character>();

			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterType))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				Vector3 comparePosition = _characters[i].transform.position;

				// The distance is measured in 3D including z, and a character exactly at the
				// radius is excluded.
				if (Vector3.Distance(comparePosition, position) < radius)
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		public Character[] FindInArea(Vector3 position, float radius, List<CharacterTypes> characterTypes)
		{
			List<Character> resultCharacters = new List<Character>();

			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == characterTypes.Contains(_characters[i].Type))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				Vector3 comparePosition = _characters[i].transform.position;

				if (Vector3.Distance(comparePosition, position) < radius)
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		public Character[] FindInArea(Vector3 position, Vector2 boxSize, CharacterTypes[] characterTypes)
		{
			List<Character> resultCharacters = new List<Character>();
			for (int i = 0; i < _characters.Count; i++)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterTypes))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				// The area test is delegated to the character's MyVital collider check instead of
				// its transform position.
				if (_characters[i].MyVital.CheckColliderInArea(position, boxSize))
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		public Character[] FindInArea(Vector3 position, float radiusMin, float radius, CharacterTypes[] characterTypes)
		{
			List<Character> resultCharacters = new List<Character>();
			for (int i = 0; i < _characters.Count; i++)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterTypes))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				if (_characters[i].MyVital.CheckColliderInArea(position, radiusMin, radius))
				{
					resultCharacters.Add(_characters[i]);
				}
			}

			return resultCharacters.ToArray();
		}

		/// <summary>
		/// Returns the List itself rather than an array, unlike the other FindInArea overloads.
		/// </summary>
		public List<Character> FindInArea(Vector3 position, float radius, CharacterTypes[] characterTypes)
		{
			List<Character> resultCharacters = new List<Character>();
			for (int i = 0; i < _characters.Count; i++)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterTypes))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				if (_characters[i].MyVital.CheckColliderInArea(position, radius))
				{
					resultCharacters.Add(_characters[i]);
				}
			}
			return resultCharacters;
		}

		/// <summary>
		/// Applies the same type and TryDamage filters as the area queries but with no position
		/// test.
		/// </summary>
		public List<Character> FindInWorld(CharacterTypes characterType, bool isIgnoreAirCharacter)
		{
			List<Character> resultCharacters = new List<Character>();

			for (int i = 0; i < _characters.Count; ++i)
			{
				if (_characters[i] == null)
				{
					continue;
				}

				if (false == CheckEqualCharacterType(_characters[i].Type, characterType))
				{
					continue;
				}

				if (false == _characters[i].TryDamage())
				{
					continue;
				}

				// Flying characters are dropped only when isIgnoreAirCharacter is true.
				if (isIgnoreAirCharacter)
				{
					if (_characters[i].IsFlying)
					{
						continue;
					}
				}
				resultCharacters.Add(_characters[i]);
			}

			return resultCharacters;
		}

		/// <summary>
		/// 비교 조건이 다른 CharacterType일 수 있기에,
		/// '일치 여부'를 확인하기 위한 CharacterType 체크 메서드입니다.
		/// </summary>
		private bool CheckEqualCharacterType(CharacterTypes candidate, CharacterTypes target)
		{
			// None never matches, even when the target is also None.
			if (candidate == CharacterTypes.None)
			{
				return false;
			}

			if (candidate == target)
			{
				return true;
			}

			// A Monster target also accepts Elite, MidBoss and Boss, so a query for Monster
			// returns a Boss, while a query for Boss still returns no plain Monster.
			if (target == CharacterTypes.Monster)
			{
				if (candidate == CharacterTypes.Elite)
				{
					return true;
				}

				if (candidate == CharacterTypes.MidBoss)
				{
					return true;
				}

				if (candidate == CharacterTypes.Boss)
				{
					return true;
				}
			}

			return false;
		}

		private bool CheckEqualCharacterType(CharacterTypes type, CharacterTypes[] targets)
		{
			// The array overload needs an exact match and has neither the None exclusion nor the
			// Monster widening.
			for (int i = 0; i < targets.Length; i++)
			{
				if (type == targets[i])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 플레이어에 무적 버프를 부여
		/// </summary>
		public void SetPlayerPermanentalImmunity()
		{
			// Does nothing when no player character has been set.
			if (playerCharacter != null)
			{
				playerCharacter.buffSystem.Insert(BuffNames.Invulnerability);
			}
		}
	}
}
