/*
 * Shows one core candidate card and, on Decision, writes the chosen core into the player's core
 * collection. Setup resolves the core's data, the owned entry with the same name and the owned
 * entry for its attack method, then rolls or reuses a grade before refreshing every visual. Select
 * and Deselect set _isSelected and rerun the refreshes that depend on it. The left item previews
 * the candidate with its level gain, and the right item shows an owned core only while the card is
 * selected. Decision adds the core or raises its level, capped at the data's MaxLevel.
 */
using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix.UI
{
	public class UCCoreCandidateCard : XBehaviour
	{
		/// <summary>
		/// AutoSetting uses this serialized value; Setup overwrites it.
		/// </summary>
		[SerializeField] public CoreNames CoreName;

		public CanvasGroup CanvasGroup;
		public Animator UIAnimator;

		// 데이터
		protected CoreData DataCore;
		protected BuffData DataBuff;
		protected PassiveData DataPassive;

		/// <summary>
		/// 코어 아이템 UI
		/// </summary>
		public UCCoreItem[] CoreItems;

		public UCBaseImage[] Inlines;
		public UCBaseImage SelectedBackgroundImage;
		public UCBaseImage BackgroundImage;
		public UCBaseImage NameBackgroundImage;

		/// <summary>
		/// 강화 코어 타입 아이콘 목록
		/// </summary>
		public UICoreTypeIcon[] EnhanceCoreTypeIcons;

		/// <summary>
		/// 코어 등급 텍스트 UI
		/// </summary>
		public UIGradeText CoreGradeText;

		/// <summary>
		/// 코어 이름 텍스트 UI
		/// </summary>
		public UCCoreText CoreNameText;

		/// <summary>
		/// 코어 부제 텍스트 UI
		/// </summary>
		public UCCoreText CoreSubtitleText;

		/// <summary>
		/// 코어 설명 텍스트 UI
		/// </summary>
		public UCCoreText CoreDescText;

		// 수치 정보 텍스트 UI
		public UCCoreText CoreValueText;

		/// <summary>
		/// 강화되는 코어 이름 텍스트
		/// </summary>
		public UCCoreText[] EnhanceCoreNames;

		/// <summary>
		/// 강화되는 코어 부모 오브젝트
		/// </summary>
		public GameObject[] EnhanceParents;

		public bool UseInline;

		/// <summary>
		/// The grade is rolled once per Setup and reused by every refresh and by Decision, so the
		/// grade shown is the grade recorded.
		/// </summary>
		private GradeNames _selectedGrade;
		private bool _isSelected;
		/// <summary>
		/// When set, the level gain is 2 instead of 1, both in the preview and in Decision.
		/// </summary>
		private bool _isDoubleLevelUp;
		/// <summary>
		/// This is the owned core with the card's core name; the refreshes treat null as not owned.
		/// </summary>
		private XCore _coreInfo;
		/// <summary>
		/// This is the owned core that matches the card's attack method, not its name.
		/// </summary>
		private XCore _myCoreInfo;

		#region IAutoComponent 話

		public override void AutoGetComponents()
		{
			CoreItems = GetComponentsInChildren<UCCoreItem>();
			CanvasGroup = GetComponent<CanvasGroup>();
			UIAnimator = GetComponent<Animator>();

			// These string paths must match the card's child hierarchy for the fields to be found.
			SelectedBackgroundImage = ComponentEx.FindComponent<UCBaseImage>(this, "Rect/Selected");
			BackgroundImage = ComponentEx.FindComponent<UCBaseImage>(this, "Rect/Card Background");
			Inlines = ComponentEx.FindComponentsInChildren<UCBaseImage>(this, "Rect/Inlines");
			NameBackgroundImage = ComponentEx.FindComponent<UCBaseImage>
				(this, "Rect/Contents/CoreName Group/CoreName Background");
			CoreNameText = ComponentEx.FindComponent<UCCoreText>
				(this, "Rect/Contents/CoreName Group/CoreNameText");

			CoreGradeText = GetComponentInChildren<UIGradeText>();
			CoreSubtitleText = ComponentEx.FindComponent<UCCoreText>(this, "Rect/Contents/CoreSubtitleText");
			CoreDescText = ComponentEx.FindComponent<UCCoreText>(this, "Rect/Contents/CoreDescText");
			CoreValueText = ComponentEx.FindComponent<UCCoreText>(this, "Rect/Contents/CoreValueText");
		}

		public override void AutoSetting()
		{
			// Neither a double level-up nor the upgrade grade rule is applied here.
			Setup(CoreName, false, false);
		}
		#endregion

		public void Setup(int coreTID, bool isDoubleLevelUp, bool isUpdateCore)
		{
			Setup(BitConvert.IntToEnum32<CoreNames>(coreTID), isDoubleLevelUp, isUpdateCore);
		}

		public void Setup(CoreNames coreName, bool isDoubleLevelUp, bool isUpdateCore)
		{
			CoreName = coreName;
			DataCore = JsonDataManager.FindCoreDataClone(CoreName);
			_coreInfo = GameApp.data.core.Find(coreName);
			_myCoreInfo = GameApp.data.core.Find(DataCore.CoreAttackMethod);
			_isDoubleLevelUp = isDoubleLevelUp;

			// Runs before the data check, so a card without data becomes fully transparent.
			RefreshCanvasGroup();

			if (DataCore != null && DataCore.Name != CoreNames.None)
			{
				// The grade must be chosen first because every refresh below reads _selectedGrade.
				_selectedGrade = GachaCoreGrade(DataCore, isUpdateCore);
				RefreshBackground();
				RefreshCoreName();
				RefreshCoreDesc();
				RefreshCoreSubtitle();
				RefreshCoreGrade();
				RefrechCurrentCore();
				RefreshNewCore();
				RefreshValueText();
				RefreshEnhanceCore();
			}
			else
			{
				Log.Error("UCCoreCandidateCard`s Data is not loaded. CoreName:{0}", CoreName.ToLogString());
			}
		}

		private GradeNames GachaCoreGrade(CoreData data, bool isUpgrade)
		{
			// In the upgrade path, an owned core keeps its current grade and no roll happens.
			if (isUpgrade && _coreInfo != null && _coreInfo.Name != CoreNames.None)
			{
				return BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
			}

			if (data.Name == CoreNames.None)
			{
				Log.Error("코어 데이터가 설정되지 않았습니다.");
			}

			// A CustomGrade in the data overrides any roll.
			if (data.CustomGrade != GradeNames.None)
			{
				return data.CustomGrade;
			}

			// The owned core's grade, or Normal when the core is not owned, is passed to
			// GachaGrade as minGrade.
			int minGrade = GetMinGrade(data.Name);
			float epicGradeAddRate = CalculateEpicGradeAddRate(data.Type);
			// A zero rate uses the overload that takes no extra rate.
			if (ValueTypeEx.IsZero(epicGradeAddRate))
			{
				return GachaEx.GachaGrade(GachaNames.Core, minGrade);
			}

			return GachaEx.GachaGrade(GachaNames.Core, minGrade, epicGradeAddRate);
		}

		private int GetMinGrade(CoreNames coreName)
		{
			if (GameApp.data != null)
			{
				// Both checks must pass; otherwise the value of Normal is returned.
				if (GameApp.data.core.ContainsKey(coreName) && _coreInfo != null)
				{
					return _coreInfo.Grade;
				}
			}

			return BitConvert.Enum32ToInt<GradeNames>(GradeNames.Normal);
		}

		private float CalculateEpicGradeAddRate(CoreTypes coreType)
		{
			if (CharacterManager.playerCharacter != null)
			{
				// Only Electric, Ignition and Frozen have a drop-rate stat. Other types, a missing
				// stat or no player character give 0, which routes to the plain roll.
				switch (coreType)
				{
					case CoreTypes.Electric:
						if (CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.ElectricCoreDropRate))
						{
							return CharacterManager.playerCharacter.statSystem.Find(StatNames.ElectricCoreDropRate).Value;
						}
						break;

					case CoreTypes.Ignition:
						if (CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.IgnitionCoreDropRate))
						{
							return CharacterManager.playerCharacter.statSystem.Find(StatNames.IgnitionCoreDropRate).Value;
						}
						break;

					case CoreTypes.Frozen:
						if (CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.FrozenCoreDropRate))
						{
							return CharacterManager.playerCharacter.statSystem.Find(StatNames.FrozenCoreDropRate).Value;
						}
						break;
					default:
						break;
				}
			}

			return 0f;
		}

		private void RefreshCanvasGroup()
		{
			if (CanvasGroup != null)
			{
				CanvasGroup.alpha = (DataCore == null) ? 0 : 1;
			}
		}

		private void RefreshCoreName()
		{
			if (CoreNameText != null)
			{
				CoreNameText.SetName(DataCore.Name);
				// The name is tinted with the grade's color.
				CoreNameText.SetColor(_selectedGrade.ToColor());
				CoreNameText.Refresh();
			}
		}

		private void RefreshCoreSubtitle()
		{
			if (CoreSubtitleText != null)
			{
				CoreSubtitleText.SetAttackMethod(DataCore.CoreAttackMethod);
				CoreSubtitleText.Refresh();
			}
		}

		private void RefreshCoreDesc()
		{
			if (CoreDescText != null)
			{
				CoreNameText.SetName(DataCore.Name);
				CoreDescText.IsDoubleLevelUp = _isDoubleLevelUp;
				CoreDescText.SetName(DataCore.Name);
				CoreDescText.SetGrade(_selectedGrade);
				CoreDescText.Refresh();
			}
		}

		private void RefreshBackground()
		{
			if (BackgroundImage != null)
			{
				BackgroundImage.SetGradeBackground(_selectedGrade);
			}

			if (SelectedBackgroundImage != null)
			{
				SelectedBackgroundImage.SetGradeOutline(_selectedGrade);
				// The outline takes the grade style but stays hidden until Select turns it on.
				SelectedBackgroundImage.SetActive(false);
			}

			if (NameBackgroundImage != null)
			{
				NameBackgroundImage.SetColor(_selectedGrade.ToColor(0.3f));
			}

			if (Inlines != null)
			{
				for (int i = 0; i < Inlines.Length; i++)
				{
					Inlines[i].SetGradeInline(_selectedGrade);
				}
			}
		}

		private void RefreshCoreGrade()
		{
			if (CoreGradeText == null)
			{
				return;
			}

			GradeNames selectedGrade;
			// Unselected, the card shows only the candidate grade. Selected, it shows an owned
			// grade beside it, preferring the attack-method entry; when neither entry is owned,
			// the text is left as it was.
			if (!_isSelected)
			{
				CoreGradeText.Setup(_selectedGrade);
				return;
			}

			if (_myCoreInfo != null && _myCoreInfo.Name != CoreNames.None)
			{
				selectedGrade = BitConvert.IntToEnum32<GradeNames>(_myCoreInfo.Grade);
				CoreGradeText.Setup(selectedGrade, _selectedGrade);
			}
			else if (_coreInfo != null && _coreInfo.Name != CoreNames.None)
			{
				selectedGrade = BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
				CoreGradeText.Setup(selectedGrade, _selectedGrade);
			}
		}

		/// <summary>
		/// 좌측 슬롯에 현재 코어 정보를 세팅 한다.
		/// </summary>
		private void RefrechCurrentCore()
		{
			if (CoreName == CoreNames.None)
			{
				return;
			}

			if (GameApp.data == null)
			{
				return;
			}

			if (CoreItems == null)
			{
				return;
			}

			if (CoreItems.Length < 1)
			{
				return;
			}

			if (CoreItems[0] == null)
			{
				return;
			}

			// The preview gain is 2 for a double level-up and 1 otherwise, passed together with
			// the core's MaxLevel.
			int addLevel = _isDoubleLevelUp ? 2 : 1;
			CoreItems[0].SetAddLevel(addLevel, DataCore.MaxLevel);

			if (_coreInfo != null)
			{
				CoreItems[0].Setup(GameApp.data.weapon.CurrentWeaponName, CoreName, _selectedGrade, _coreInfo.Level);
			}
			else
			{
				// A core that is not owned is shown at level 0.
				CoreItems[0].Setup(GameApp.data.weapon.CurrentWeaponName, CoreName, _selectedGrade, 0);
			}

			if (_isSelected)
			{
				CoreItems[0].Select();
			}
			else
			{
				CoreItems[0].Deselect();
			}
		}

		/// <summary>
		/// 우측 슬롯에 업그레이드 예정인 코어 정보 표시 한다.
		/// </summary>
		private void RefreshNewCore()
		{
			if (CoreName == CoreNames.None)
			{
				return;
			}

			if (GameApp.data == null)
			{
				return;
			}

			if (CoreItems == null)
			{
				return;
			}

			if (CoreItems.Length < 2)
			{
				return;
			}

			if (CoreItems[1] == null)
			{
				return;
			}

			// The right item appears only while the card is selected.
			if (!_isSelected)
			{
				CoreItems[1].SetActive(false);
				return;
			}

			// The same-name owned core comes first; otherwise the attack-method core is shown
			// under its own name and level. Add level 0 means no gain is previewed.
			if (_coreInfo != null)
			{
				CoreItems[1].SetAddLevel(0, DataCore.MaxLevel);
				CoreItems[1].SetActive(true);
				GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
				CoreItems[1].Setup(GameApp.data.weapon.CurrentWeaponName, CoreName, grade, _coreInfo.Level);
			}
			else if (_myCoreInfo != null)
			{
				CoreItems[1].SetAddLevel(0, DataCore.MaxLevel);
				CoreItems[1].SetActive(true);
				GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_myCoreInfo.Grade);
				CoreItems[1].Setup(GameApp.data.weapon.CurrentWeaponName, _myCoreInfo.Name, grade, _myCoreInfo.Level);
			}
			else
			{
				CoreItems[1].SetActive(false);
			}
		}

		/// <summary> 강화되는 코어 목록 설정 </summary>
		private void RefreshEnhanceCore()
		{
			// With more than one enhanced core, each is named and typed as far as the name and
			// icon arrays reach.
			if (DataCore.EnhancedCores.Length > 1)
			{
				CoreData dataCloneEnhanced = null;
				for (int c = 0; c < DataCore.EnhancedCores.Length; c++)
				{
					dataCloneEnhanced = JsonDataManager.FindCoreDataClone(DataCore.EnhancedCores[c]);
					if (EnhanceCoreNames.Length > c)
					{
						EnhanceCoreNames[c].SetName(dataCloneEnhanced.Name);
						EnhanceCoreNames[c].RefreshText();
						EnhanceParents[c].SetActive(true);
					}

					if (EnhanceCoreTypeIcons.Length > c)
					{
						EnhanceCoreTypeIcons[c].Setup(dataCloneEnhanced.Type);
					}
				}
			}
			else if (DataCore.CoreAttackMethod == CoreAttackMethods.Weapon)
			{
				// 무기 공격 타입 코어만 강화될 수 있다.
				for (int d = 0; d < EnhanceCoreNames.Length; d++)
				{
					if (d == 0)
					{
						EnhanceParents[d].SetActive(true);
						EnhanceCoreNames[d].SetName(DataCore.Name);
						EnhanceCoreNames[d].RefreshText();
						if (EnhanceCoreTypeIcons.Length > d)
						{
							EnhanceCoreTypeIcons[d].Setup(DataCore.Type);
						}
					}
					else
					{
						EnhanceParents[d].SetActive(false);
					}
				}
			}
			else
			{
				// 모두 아님
				for (int e = 0; e < EnhanceCoreNames.Length; e++)
				{
					EnhanceParents[e].SetActive(false);
				}
			}
		}

		private void RefreshValueText()
		{
			if (CoreValueText != null)
			{
				bool hasCore = false;
				if (GameApp.data != null)
				{
					hasCore = GameApp.data.core.ContainsKey(CoreName);
				}

				// The value text is flagged as selected only when the core is owned and the card
				// is highlighted.
				if (hasCore && _isSelected)
				{
					CoreValueText.Selected = true;
				}
				else
				{
					CoreValueText.Selected = false;
				}

				CoreValueText.SetName(CoreName);
				CoreValueText.SetGrade(_selectedGrade);
				CoreValueText.IsDoubleLevelUp = _isDoubleLevelUp;
				CoreValueText.Refresh();
			}
		}

		#region  PUBLIC 話
		public void Select()
		{
			// Animation and outline change only when the state actually changes, so repeated calls
			// don't replay the trigger; the refreshes always run.
			if (!_isSelected)
			{
				UIAnimator.UpdateAnimatorTriggerIfExists("Select");

				if (SelectedBackgroundImage != null)
				{
					SelectedBackgroundImage.SetActive(true);
				}
			}
			// This must be set before the refreshes, because each of them reads _isSelected.
			_isSelected = true;
			RefreshCoreGrade();
			RefrechCurrentCore();
			RefreshNewCore();
			RefreshValueText();
		}

		public void Deselect()
		{
			if (_isSelected)
			{
				UIAnimator.UpdateAnimatorTriggerIfExists("Deselect");

				if (SelectedBackgroundImage != null)
				{
					SelectedBackgroundImage.SetActive(false);
				}
			}
			_isSelected = false;
			RefreshCoreGrade();
			RefrechCurrentCore();
			RefreshNewCore();
			RefreshValueText();
		}

		public void Decision()
		{
			UIAnimator.UpdateAnimatorTriggerIfExists("Decision");

			if (DataCore == null)
			{
				Log.Error("UCCoreCandidateCard`s Data is not loaded.");
				return;
			}

			CoreTypes coreType = DataCore.Type;
			// Only these four types write to the collection; any other type just plays the
			// Decision animation.
			switch (coreType)
			{
				case CoreTypes.Electric:
				case CoreTypes.Ignition:
				case CoreTypes.Frozen:
				case CoreTypes.Toughness:
					CoreData data = JsonDataManager.FindCoreDataClone(CoreName);
					int level = 1;
					int levelAddCount = _isDoubleLevelUp ? 2 : 1;
					if (GameApp.data.core.ContainsKey(CoreName) == false)
					{
						// A new core starts at the gain capped by MaxLevel: a double level-up with
						// MaxLevel 1 gives level 1.
						level = Mathf.Min(levelAddCount, data.MaxLevel);
						GameApp.data.core.Add(CoreName, _selectedGrade, level);
					}
					else
					{
						int id = BitConvert.Enum32ToInt(CoreName);
						int grade = BitConvert.Enum32ToInt(_selectedGrade);
						// An owned core gains levels up to the cap and takes the card's grade; for
						// example, level 4 with a double level-up and MaxLevel 5 becomes 5.
						level = Mathf.Min(_coreInfo.Level + levelAddCount, data.MaxLevel);
						GameApp.data.core.Set(id, grade, level);
					}
					break;
				default:
					break;
			}
		}
		#endregion
	}
}
