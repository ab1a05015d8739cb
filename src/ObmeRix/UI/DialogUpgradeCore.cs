/*
 * Drives a dialog in which the player picks one of up to three upgrade-core candidate cards for a
 * single core type, moving the highlight left and right and confirming with Decide. Setup reads
 * the core type from its first parameter. It then restores from GamePrefs the picked candidate IDs
 * and purchase count, both keyed by core type, and the reroll count, which uses one shared key.
 * Only after that does it refresh the header, the cards, the active slots and the highlight.
 * Restock draws a fresh set, persists it and spends one reroll, and UpdateInput runs each
 * LateUpdate while _isDecided is false.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using ObmeRix.Data;

namespace ObmeRix.UI
{
	/// <summary>
	/// 대화창
	/// </summary>
	public class DialogUpgradeCore : XDialog
	{
		/// <summary>
		/// The core type's lower-case enum name fills the placeholder, so CoreTypes.Frozen looks up
		/// "buff_lsymbol_frozen".
		/// </summary>
		public const string kCoreTypeIconTextureNameFormat = "buff_lsymbol_{0}";

		[SerializeField] public CoreTypes CoreType;

		/// <summary>
		/// 코어 타입을 보여줄 아이콘
		/// </summary>
		public Image CoreTypeIconImage;

		/// <summary>
		/// 코어 타입을 보여줄 텍스트 UI
		/// </summary>
		public UCCoreText CoreTypeText;

		/// <summary>
		/// 코어 타입 설명을 보여줄 텍스트 UI
		/// </summary>
		public UCCoreText CoreTypeDescText;

		/// <summary>
		/// 코어 후보 UI
		/// </summary>
		public UCUpgradeCoreCandidateCard[] CoreCandidates;

		/// <summary>
		/// 재고 갱신 텍스트
		/// </summary>
		public UCBaseText RestockText;

		/// <summary>
		/// 선택된 코어 후보
		/// </summary>
		public Deck<int> DeckCandidates = new Deck<int>();

		// 뽑은 코어 후보 리스트
		private int[] _pickedCores;
		// 재고 갱신 횟수
		private int _rerollCount;
		// 구매 가능 횟수
		private int _purchaseCount;

		/// <summary>
		/// RefreshGridLayoutGroup switches this grid on for only one frame.
		/// </summary>
		public UnityEngine.UI.GridLayoutGroup LayoutGroup;

		// 프로퍼티
		public override DialogNames DialogName => DialogNames.UpgradeCore;


		public override void AutoGetComponents()
		{
			// Cards come back in hierarchy order, so card i is the slot that _selectedIndex,
			// MaxIndex and _pickedCores[i] refer to.
			CoreCandidates = GetComponentsInChildren<UCUpgradeCoreCandidateCard>();
			LayoutGroup = GetComponentInChildren<UnityEngine.UI.GridLayoutGroup>();
		}

		public override void AutoSetting()
		{
			// Draws three candidates with PickCoreCandidateTIDs rather than the upgrade pick that
			// Setup uses, and touches neither GamePrefs nor the purchase and reroll counts.
			_pickedCores = CoreEx.PickCoreCandidateTIDs(CoreType, 3);
			_selectedIndex = 0;
			_isDecided = false;
			RefreshCoreTypeUI();
			RefreshCandidates();
			Select();
		}

		protected void LateUpdate()
		{
			if (!_isDecided)
			{
				UpdateInput();
			}
		}

		public override void Setup(object[] param)
		{
			// param[0] must hold a CoreTypes value, because every GamePrefs key below depends on
			// it.
			CoreType = (CoreTypes)param.GetValue(0);
			_selectedIndex = 0;
			_isDecided = false;
			// The loads must come before the refresh calls, which read _pickedCores,
			// _purchaseCount and _rerollCount.
			_pickedCores = LoadPickedCores();
			_purchaseCount = LoadPurchaseCount();
			_rerollCount = LoadRerollCount();

			RefreshReroll();
			RefreshCoreTypeUI();
			RefreshCandidates();
			RefreshCandidatesActivated();

			RefreshGridLayoutGroup();

			OnMove();
		}

		private void RefreshCandidatesActivated()
		{
			if (CoreCandidates == null || CoreCandidates.Length == 0)
			{
				return;
			}

			// MaxIndex ends as the number of active cards minus one. With picks {a, b, 0}, cards 0
			// and 1 are active and MaxIndex is 1, which caps MoveRight. With no active cards it
			// stays -1.
			MaxIndex = -1;
			for (int i = 0; i < CoreCandidates.Length; i++)
			{
				if (CoreCandidates[i] == null)
				{
					continue;
				}

				// A zero ID, or a slot past the end of the picked array, counts as an empty slot.
				if (_pickedCores.Length > i && _pickedCores[i] != 0)
				{
					CoreCandidates[i].SetActive(true);
					MaxIndex++;
				}
				else
				{
					CoreCandidates[i].SetActive(false);
				}
			}
		}

		private void RefreshCandidates()
		{
			if (CoreCandidates == null || CoreCandidates.Length == 0)
			{
				return;
			}

			for (int i = 0; i < CoreCandidates.Length; i++)
			{
				if (CoreCandidates[i] == null)
				{
					continue;
				}

				if (_pickedCores.Length > i && _pickedCores[i] != 0)
				{
					CoreCandidates[i].Setup(_pickedCores[i], _purchaseCount);
				}
				else
				{
					CoreCandidates[i].Setup(0, _purchaseCount);
				}
			}
		}

		/// <summary>
		/// 코어 타입 정보를 UI에 표시
		/// </summary>
		private void RefreshCoreTypeUI()
		{
			// 코어 타입 아이콘 이미지 표시
			{
				// If no path or sprite is found, the icon keeps its previous sprite.
				string spritePath = PathManager.FindImagePath(string.Format(kCoreTypeIconTextureNameFormat, CoreType.ToString().ToLower()));
				if (!string.IsNullOrEmpty(spritePath))
				{
					Sprite sprite = ResourcesManager.LoadResources<UnityEngine.Sprite>(spritePath);
					if (sprite != null)
					{
						CoreTypeIconImage.sprite = sprite;
					}
				}
			}

			// 코어 타입 텍스트 표시
			if (CoreTypeText != null)
			{
				CoreTypeText.CoreType = CoreType;
				CoreTypeText.Refresh();
			}

			// 코어 타입 설명 텍스트 표시
			if (CoreTypeDescText != null)
			{
				CoreTypeDescText.CoreType = CoreType;
				CoreTypeDescText.Refresh();
			}
		}

		#region MOVE

		protected override void MoveLeft()
		{
			// From index 0 nextIndex stays 0, so the early return leaves _isMove unset and no move
			// is processed.
			int nextIndex = Mathf.Max(0, _selectedIndex - 1);
			if (_selectedIndex == nextIndex)
			{
				return;
			}

			_selectedIndex = nextIndex;
			_isMove = true;
		}

		protected override void MoveRight()
		{
			// Clamping at MaxIndex keeps the highlight off inactive cards. For example, with
			// MaxIndex 1, index 1 stays at 1.
			int nextIndex = Mathf.Min(_selectedIndex + 1, MaxIndex);
			if (_selectedIndex == nextIndex)
			{
				return;
			}

			_selectedIndex = nextIndex;
			_isMove = true;
		}

		protected override void OnMove()
		{
			{
				// Every card is explicitly selected or deselected, so only the card at
				// _selectedIndex stays highlighted.
				for (int i = 0; i < CoreCandidates.Length; i++)
				{
					if (i == _selectedIndex)
					{
						CoreCandidates[i].Select();
					}
					else
					{
						CoreCandidates[i].Deselect();
					}
				}
			}

			base.OnMove();
		}

		protected override void Decide()
		{
			for (int i = 0; i < CoreCandidates.Length; i++)
			{
				// Only the selected card is judged; if _selectedIndex is outside the array,
				// nothing happens.
				if (i == _selectedIndex)
				{
					if (CoreCandidates[i].TryDecision())
					{
						CoreCandidates[i].Decision();
						CoreCandidates[i].OnSuccess();
						// On success the decision is applied, the stored purchase count rises by
						// one and every card is set up again with the new count. Failure only
						// plays the failure feedback and leaves the count as it was.
						OnSuccess();
						// This must run before RefreshCandidates, because RegisterPurchaseCount
						// updates the _purchaseCount that RefreshCandidates passes to each card.
						RegisterPurchaseCount(_purchaseCount + 1);
						RefreshCandidates();
						return;
					}
					else
					{
						CoreCandidates[i].OnFailure();
						OnFailure();
						return;
					}
				}
			}
		}

		private void Select()
		{
			// Unlike OnMove, this highlights one card without deselecting the others.
			if (CoreCandidates.Length > _selectedIndex)
			{
				CoreCandidates[_selectedIndex].Select();
			}
		}

		#endregion

		#region GamePrefs
		private int[] LoadPickedCores()
		{
			// Only the Core1 key is checked; once it exists, all three slots are read, with 0 for
			// any that are missing.
			if (GamePrefs.HasKey(string.Format("Upgrade{0}Core1", CoreType.ToString())))
			{
				return new int[3]
				{
					GamePrefs.GetInt(string.Format("Upgrade{0}Core1", CoreType.ToString()), 0),
					GamePrefs.GetInt(string.Format("Upgrade{0}Core2", CoreType.ToString()), 0),
					GamePrefs.GetInt(string.Format("Upgrade{0}Core3", CoreType.ToString()), 0)
				};
			}

			// 코어 뽑기
			int[] pickedCores = CoreEx.PickUpgradeCoreCandidateTIDs(CoreType);

			// 게임 설정에 저장
			for (int i = 0; i < 3; ++i)
			{
				// A pick shorter than three is padded with 0 in GamePrefs, but the shorter array
				// itself is returned.
				if (pickedCores.Length > i)
				{
					RegisterPickedCore(i + 1, pickedCores[i]);
				}
				else
				{
					RegisterPickedCore(i + 1, 0);
				}
			}

			return pickedCores;
		}

		private void RegisterPickedCore(int index, int coreTID)
		{
			// For example, index 2 with a Frozen type gives "UpgradeFrozenCore2".
			string keyName = string.Format("Upgrade{0}Core{1}", CoreType.ToString(), index);
			GamePrefs.SetInt(keyName, coreTID);
			GamePrefs.AddLocalKey(keyName);
		}

		private int LoadPurchaseCount()
		{
			string keyName = string.Format("Upgrade{0}CorePurchaseCount", CoreType.ToString());
			if (GamePrefs.HasKey(keyName))
			{
				return GamePrefs.GetInt(keyName, _purchaseCount);
			}

			return 0;
		}

		private void RegisterPurchaseCount(int count)
		{
			string keyName = string.Format("Upgrade{0}CorePurchaseCount", CoreType.ToString());
			// Keeps the field and the stored value in step.
			_purchaseCount = count;
			GamePrefs.SetInt(keyName, count);
			GamePrefs.AddLocalKey(keyName);
		}
		#endregion

		#region GridLayoutGroup
		private void RefreshGridLayoutGroup()
		{
			if (LayoutGroup != null)
			{
				// The grid is enabled for one frame so it positions the cards, then disabled so it
				// stops re-laying them when cards change afterwards.
				LayoutGroup.enabled = true;

				CoroutineNextFrame(delegate ()
				{
					LayoutGroup.enabled = false;
				});
			}
		}
		#endregion

		#region 재도전 話
		private int LoadRerollCount()
		{
			int value = StatEx.FindPlayerValueToInt(StatNames.RefreshCoreList);
			// When the player stat is zero or below, the method returns 0 without reading or
			// writing the stored count.
			if (value <= 0)
			{
				return 0;
			}

			// The first call stores the stat value; later calls return the stored count, so spent
			// rerolls persist. For example, a stat of 2 stores 2, and one Restock leaves 1. The
			// key is shared by all core types.
			if (!GamePrefs.HasKey("RerollCoreCandidates"))
			{
				RegisterRerollCount(value);
				return value;
			}

			return GamePrefs.GetInt("RerollCoreCandidates", 0);
		}

		private void RefreshReroll()
		{
			if (TryRestock())
			{
				SetRestockText();
				RestockText.SetActive(true);
			}
			else
			{
				RestockText.SetActive(false);
			}
		}

		protected override bool TryRestock()
		{
			if (_rerollCount <= 0)
			{
				return false;
			}

			int count = CoreEx.GetUpgradeCoreCandidateCount(CoreType);
			// A reroll is only offered while one remains and the pool holds more than three
			// candidates: a count of 3 returns false and 4 returns true.
			if (count <= 3)
			{
				return false;
			}

			return true;
		}

		protected override void Restock()
		{
			_pickedCores = CoreEx.PickUpgradeCoreCandidateTIDs(CoreType);
			for (int i = 0; i < 3; ++i)
			{
				// Padding to three keys with 0 keeps LoadPickedCores reading a full set.
				RegisterPickedCore(i + 1, _pickedCores.Length > i ? _pickedCores[i] : 0);
			}
			_rerollCount--;

			RegisterRerollCount(_rerollCount);

			// Select highlights the card at the current index, but the other cards are not
			// deselected here.
			RefreshCoreTypeUI();
			RefreshCandidates();
			Select();
			// Runs last so the label shows the decremented count, and it hides once the count
			// reaches 0.
			RefreshReroll();
		}

		public void RegisterRerollCount(int count)
		{
			GamePrefs.SetInt("RerollCoreCandidates", count);
			GamePrefs.AddLocalKey("RerollCoreCandidates");
		}

		private void SetRestockText()
		{
			if (RestockText != null)
			{
				string text = JsonDataManager.FindStringClone(RestockText.StringKey);
				// The localized label is followed by the remaining count, for example "(2)".
				text = $"{text}({_rerollCount})";

				RestockText.SetText(text);
				RestockText.RefreshFont();
			}
		}
		#endregion
	}
}
