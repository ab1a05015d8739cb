/*
 * Shows a pageable dialog of difficulty levels 0 to 15 and saves the chosen level to the stage
 * data. Setup reads the stored difficulty and the highest unlocked one, opens on the stored level
 * and calls Refresh. Refresh redraws the title, the best-clear subtitle, the selected and cleared
 * marks and the arrows, then shows either the effect texts or the locked-page text. MoveLeft and
 * MoveRight clamp the page and flag the move, and the OnMove override redraws. Decide saves only
 * unlocked pages and leaves input open for more paging.
 */
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
	public class DialogDifficulty : XDialog
	{
		private const int MIN_DIFFICULTY = 0;
		private const int MAX_DIFFICULTY = 15;

		public UCBaseImage LeftArrow;
		public UCBaseImage RightArrow;
		public UCBaseText TitleText;
		public UCBaseText SubTitleText;
		public UCBaseText LockedPageText;
		public UCBaseText SelectedText;
		public UCBaseText ClearedText;
		public UCBaseText[] EffectTexts;
		public UCBaseText[] SideEffectTexts;
		/// <summary>
		/// Stored difficulty read at Setup; it is only used to pick the opening page.
		/// </summary>
		private int _originDifficulty;
		/// <summary>
		/// Highest unlocked level; pages above it show the locked text and cannot be decided.
		/// </summary>
		private int _maxDifficulty;
		/// <summary>
		/// Paired by position with EffectTexts: the i-th text shows the i-th buff, so the two
		/// arrays must line up. _sideEffectBuffs pairs with SideEffectTexts the same way.
		/// </summary>
		private BuffNames[] _effectBuffs = new[]
		{
			BuffNames.StageDifficultyAmountOfGemDropped,
			BuffNames.StageDifficultyAmountOfCoinDropped,
			BuffNames.StageDifficultyAmountOfChipDropped
		};

		private BuffNames[] _sideEffectBuffs = new BuffNames[]
		{
			BuffNames.StageDifficultyEliteAttackDamage,
			BuffNames.StageDifficultyBossAttackDamage,
			BuffNames.StageDifficultyMaxHealth
		};

		public override DialogNames DialogName
		{
			get { return DialogNames.Difficulty; }
		}

		public override void Setup(object[] param)
		{
			base.Setup(param);

			_originDifficulty = GameApp.data.stage.GetDifficulty();
			_maxDifficulty = GameApp.data.stage.GetMaxDifficulty();

			// A negative stored difficulty opens on page 0.
			_selectedIndex = Mathf.Max(0, _originDifficulty);
			// Every level up to 15 can be paged to, locked or not; _maxDifficulty only decides
			// what a page shows.
			this.MaxIndex = MAX_DIFFICULTY;

			Refresh();
		}

		private void Refresh()
		{
			int level = _selectedIndex;

			SetupTitleText(level);
			SetupSubTitleText(level);
			SetupSelectedText(level);
			// Sets the gray or white color of both text groups for the new page. The effect setups
			// below change only activity and text, so the color chosen here stays.
			SetupCleared(level);
			SetupPageArrows();

			// Example: with _maxDifficulty 3, pages 0 to 3 show their effects, and pages 4 to 15
			// hide them and show the locked text.
			if (level <= _maxDifficulty)
			{
				SetupEffectTexts(level);
				SetupSideEffectTexts(_selectedIndex);
				ResetLockedPageText();
			}
			else
			{
				DeactivateEffectTexts();
				DeactivateSideEffectTexts();
				SetupLockedPageText();
			}
		}

		private void SetupTitleText(int level)
		{
			if (TitleText != null)
			{
				string titleText = string.Format("ASSAULT LEVEL <color=#FFB400>{0}</color>", level);
				TitleText.SetText(titleText);
			}
		}

		private void SetupSubTitleText(int level)
		{
			if (SubTitleText != null)
			{
				GameClearStatistic shortestRecord = GameApp.data.statistics.GetShortestGameClearStatistic(level);
				// With no recorded clear at this level, the subtitle falls back to the none
				// string.
				if (shortestRecord == null)
				{
					string subTitleText1 = JsonDataManager.FindStringClone("Assault_Level_SubTitle_None");
					SubTitleText.SetText(subTitleText1);
					return;
				}

				// The format string takes the clear time as {0} and the colored weapon name as
				// {1}.
				string defineSubTitle = JsonDataManager.FindStringClone("Assault_Level_SubTitle");
				string weaponNameText = StringGetter.GetColorWeaponName(shortestRecord.WeaponTID);
				string timeText = ValueTypeEx.ToTimeString(shortestRecord.ClearTime);
				string subTitleText2 = string.Format(defineSubTitle, timeText, weaponNameText);
				SubTitleText.SetText(subTitleText2);
			}
		}

		private void SetupEffectTexts(int level)
		{
			if (EffectTexts != null)
			{
				for (int i = 0; i < EffectTexts.Length; i++)
				{
					if (EffectTexts[i] != null)
					{
						EffectTexts[i].SetActive(true);
						EffectTexts[i].SetText(StringGetter.GetDifficultyDesc(_effectBuffs[i], level));
					}
				}
			}
		}

		private void SetupSideEffectTexts(int level)
		{
			if (SideEffectTexts == null)
			{
				return;
			}

			for (int i = 0; i < SideEffectTexts.Length; i++)
			{
				if (SideEffectTexts[i] == null)
					continue;

				SideEffectTexts[i].SetActive(true);

				string description;
				// Max health only scales above level 10: level 12 passes 2, and any level up to 10
				// passes 0.
				if (_sideEffectBuffs[i] == BuffNames.StageDifficultyMaxHealth)
				{
					description = StringGetter.GetDifficultyDesc(_sideEffectBuffs[i], Mathf.Max(0, level - 10));
				}
				else
				{
					description = StringGetter.GetDifficultyDesc(_sideEffectBuffs[i], level);
				}

				SideEffectTexts[i].SetText(description);
			}
		}

		private void SetupPageArrows()
		{
			if (LeftArrow != null)
			{
				LeftArrow.SetActive(_selectedIndex > 0);
			}

			if (RightArrow != null)
			{
				RightArrow.SetActive(_selectedIndex < MaxIndex);
			}
		}

		private void SetupLockedPageText()
		{
			if (LockedPageText != null)
			{
				string description = JsonDataManager.FindStringClone("Assault_Level_Locked_Page");
				LockedPageText.SetText(description);
			}
		}

		private void SetupSelectedText(int level)
		{
			if (SelectedText != null)
			{
				// Reads the current stage difficulty rather than _originDifficulty, so the mark
				// follows a level saved by Decide.
				bool isSelected = GameApp.data.stage.GetDifficulty() == level;
				SelectedText.SetActive(isSelected);
			}
		}

		private void PunchScale2RewindSelectedText()
		{
			if (SelectedText != null)
			{
				SelectedText.PunchScaleShort1Rewind();
			}
		}

		private void SetupCleared(int level)
		{
			// Cleared levels dim both text groups to gray. Other levels reset them to white,
			// undoing gray left over from the previous page.
			bool isCleared = GameApp.data.statistics.CheckClearedDifficulty(level);
			if (ClearedText != null)
			{
				ClearedText.SetActive(isCleared);
			}

			if (isCleared)
			{
				SetEffectTextColor(Color.gray);
				SetSideEffectTextColor(Color.gray);
			}
			else
			{
				SetEffectTextColor(Color.white);
				SetSideEffectTextColor(Color.white);
			}
		}

		private void DeactivateEffectTexts()
		{
			if (EffectTexts != null)
			{
				for (int i = 0; i < EffectTexts.Length; i++)
				{
					if (EffectTexts[i] != null)
					{
						EffectTexts[i].SetActive(false);
					}
				}
			}
		}

		private void DeactivateSideEffectTexts()
		{
			if (SideEffectTexts != null)
			{
				for (int i = 0; i < SideEffectTexts.Length; i++)
				{
					if (SideEffectTexts[i] != null)
					{
						SideEffectTexts[i].SetActive(false);
					}
				}
			}
		}

		private void ResetLockedPageText()
		{
			if (LockedPageText != null)
			{
				LockedPageText.ResetText();
			}
		}

		private void SetEffectTextColor(Color color)
		{
			if (EffectTexts != null)
			{
				for (int i = 0; i < EffectTexts.Length; i++)
				{
					if (EffectTexts[i] != null)
					{
						EffectTexts[i].SetColor(color);
					}
				}
			}
		}

		private void SetSideEffectTextColor(Color color)
		{
			if (SideEffectTexts != null)
			{
				for (int i = 0; i < SideEffectTexts.Length; i++)
				{
					if (SideEffectTexts[i] != null)
					{
						SideEffectTexts[i].SetColor(color);
					}
				}
			}
		}

		protected void LateUpdate()
		{
			// Input stops while _isDecided is set; Decide clears it so paging keeps working after
			// a choice.
			if (_isDecided)
				return;

			UpdateInput();
		}

		protected override void MoveLeft()
		{
			// Clamped at page 0; when already there, nothing moves and the arrow does not punch.
			int selectedIndex = Mathf.Max(0, _selectedIndex - 1);
			if (_selectedIndex != selectedIndex)
			{
				_selectedIndex = selectedIndex;
				_isMove = true;

				OnMoveLeft();
			}
		}

		protected override void MoveRight()
		{
			// Clamped at MaxIndex, which Setup sets to 15.
			int selectedIndex = Mathf.Min(MaxIndex, _selectedIndex + 1);
			if (_selectedIndex != selectedIndex)
			{
				_selectedIndex = selectedIndex;
				_isMove = true;

				OnMoveRight();
			}
		}

		private void OnMoveLeft()
		{
			if (LeftArrow != null)
			{
				LeftArrow.PunchScale2Rewind();
			}
		}

		private void OnMoveRight()
		{
			if (RightArrow != null)
			{
				RightArrow.PunchScale2Rewind();
			}
		}

		protected override void OnMove()
		{
			base.OnMove();

			Refresh();
		}

		protected override void Decide()
		{
			base.Decide();

			int selectedLevel = _selectedIndex;
			// A locked page is ignored: nothing is saved and the selected text does not animate.
			if (selectedLevel <= _maxDifficulty)
			{
				GameApp.data.stage.SetDifficulty(selectedLevel);
				// Refresh runs after SetDifficulty so that SetupSelectedText sees the new value
				// and shows the mark.
				Refresh();
				PunchScale2RewindSelectedText();
			}

			// Left false so the dialog keeps taking input for further paging and choices.
			_isDecided = false;
		}
	}
}
