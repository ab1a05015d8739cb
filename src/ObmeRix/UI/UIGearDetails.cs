/*
 * Renders a gear card on a pooled UI object. It shows grade-colored background, outline, inline
 * and name backgrounds, an input icon for Active-grade gear, name, grade, description and story
 * texts, and a level preview. Setup stores the gear and grade and applies the grade visuals.
 * SetupText then compares the player's owned gear level with the level reached after a one- or
 * two-step level-up. AutoSetting fills the card from the serialized GearName's data.
 */
using Lean.Pool;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UIGearDetails : XBehaviour, IPoolable
    {
        public GearNames GearName;
        public GradeNames GradeName;

        public UIFollowObject FollowObject;

        public UCBaseImage Background;

        public UCBaseImage Outline;
        public UIGradeInline Inlines;
        public UIGradeImage[] NameBackgrounds;

        public UIInputIcon InputIcon;
        public UCBaseText GearLevelText;
        public UCBaseText GearNextLevelText;
        public UCBaseText DoubleLevelText;
        public UCGradeText GearGradeText;
        public UIGearNameText GearNameText;
        public UIGearDescText GearDescText;
        public UIGearStoryText GearStoryText;

        public override void AutoGetComponents()
        {
            FollowObject = GetComponent<UIFollowObject>();

            Background = this.FindComponent<UCBaseImage>("#Background/Background");

            Outline = this.FindComponent<UCBaseImage>("#Background/Outline");
            Inlines = this.FindComponent<UIGradeInline>("#Background/Inlines");

            // Collects every name background under that path, so each one receives the grade in
            // SetGradeBackground.
            NameBackgrounds = ComponentEx.FindComponentsInChildren<UIGradeImage>(this, "#Contents/#Name/Name Background");

            InputIcon = GetComponentInChildren<UIInputIcon>();

            GearLevelText = this.FindComponent<UCBaseText>("#Contents/#Grade/Level Text");
            GearNextLevelText = this.FindComponent<UCBaseText>("#Contents/#Grade/Next Level Text");
            DoubleLevelText = this.FindComponent<UCBaseText>("#Contents/Double Level Text");
            GearGradeText = this.FindComponent<UCGradeText>("#Contents/#Grade/Grade Text");
            GearNameText = this.FindComponent<UIGearNameText>("#Contents/#Name/Name Text");
            GearDescText = this.FindComponent<UIGearDescText>("#Contents/#Desc/Desc Text");
            GearStoryText = this.FindComponent<UIGearStoryText>("#Contents/#Story/Story Text");
        }

        /// <summary>
        /// Uses the grade from the gear data rather than GradeName, and previews as selected with a
        /// double level-up; nothing is set when the data lookup fails.
        /// </summary>
        public override void AutoSetting()
        {
            LoadData();

            GearData gearData = JsonDataManager.FindGearDataClone(GearName);
            if (gearData != null)
            {
                Setup(gearData.Name, gearData.Grade, true, true);
            }
        }

        /// <summary>
        /// isSelected and isDoubleLevelUp affect only the texts; the visual styling depends on the
        /// grade alone.
        /// </summary>
        public void Setup(GearNames gearName, GradeNames gradeName, bool isSelected, bool isDoubleLevelUp)
        {
            GearName = gearName;
            GradeName = gradeName;

            SetGradeBackground(gradeName);
            SetActiveInputIcon(gradeName == GradeNames.Active);
            SetGradeOutline(gradeName);
            SetGradeInline(gradeName);
            SetGearNameText(gearName);
            SetGearGradeText(gradeName);

            SetupText(isSelected, isDoubleLevelUp);
        }

        /// <summary>
        /// Gear that is not owned counts as level 0, and the target level is the current level plus
        /// 2 for a double level-up, else plus 1. Unlike the other helpers, this one reads the level
        /// texts and the gear data without null checks, so they must exist.
        /// </summary>
        private void SetupText(bool isSelected, bool isDoubleLevelUp)
        {
            // 기어 레벨.
            XGear gear = GameApp.data.gear.Find(GearName);
            int topLevel = 0;
            // 이 개체를 생성할 때 2단계 레벨업을 할 것인지 전달해야 합니다.
            int levelUp = isDoubleLevelUp ? 2 : 1;
            if (gear != null)
            {
                topLevel = gear.Level;
            }

            int level = topLevel + levelUp;

            GearData data = JsonDataManager.FindGearDataClone(GearName);

            DoubleLevelText.SetActive(isDoubleLevelUp);

            // Three cases. At level 0 only the target level shows, or Max when it equals MaxLevel.
            // Below MaxLevel the current level shows with the target as next. Otherwise only Max
            // shows. For example, owned level 3 with MaxLevel 5 and a double level-up targets 5,
            // so the card shows level 3 and next Max; unowned gear with MaxLevel 1 and a single
            // step shows Max.
            if (topLevel == 0)
            {
                if (data.MaxLevel == level)
                {
                    GearLevelText.SetText(StringGetter.GetLevelMax());
                }
                else
                {
                    GearLevelText.SetText(StringGetter.GetColorLevel(level));
                }
                GearNextLevelText.SetActive(false);
            }
            else if (data.MaxLevel > topLevel)
            {
                GearLevelText.SetText(StringGetter.GetLevel(topLevel));
                GearNextLevelText.SetActive(true);
                if (data.MaxLevel == level)
                {
                    GearNextLevelText.SetText(StringGetter.GetLevelMax());
                }
                else
                {
                    GearNextLevelText.SetText(StringGetter.GetColorLevel(level));
                }
            }
            else
            {
                GearLevelText.SetText(StringGetter.GetLevelMax());
                GearNextLevelText.SetActive(false);
            }

            // The description gets the same selected and double flags; the story depends only on
            // the gear.
            GearDescText.Setup(GearName, isSelected, isDoubleLevelUp);
            GearStoryText.Setup(GearName);
        }

        #region IPoolable
        /// <summary>
        /// The pool hooks keep nothing, so values from an earlier use remain until Setup runs
        /// again.
        /// </summary>
        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }
        #endregion IPoolable

        /// <summary>
        /// Releases this card through ResourcesManager rather than destroying it here.
        /// </summary>
        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject);
        }

        #region InputIcon
        private void SetActiveInputIcon(bool isActiveGear)
        {
            if (InputIcon != null)
            {
                InputIcon.SetActive(isActiveGear);
            }
        }
        #endregion InputIcon

        #region Background, Outline, Inline
        /// <summary>
        /// The background and every name background take the same grade, so all parts of the card
        /// share the grade's colors.
        /// </summary>
        private void SetGradeBackground(GradeNames gradeName)
        {
            if (Background != null)
            {
                Background.SetGradeBackground(gradeName);
            }

            if (NameBackgrounds != null)
            {
                for (int i = 0; i < NameBackgrounds.Length; i++)
                {
                    NameBackgrounds[i].Setup(gradeName);
                }
            }
        }

        private void SetGradeOutline(GradeNames gradeName)
        {
            if (Outline != null)
            {
                Outline.SetGradeOutline(gradeName);
            }
        }

        private void SetGradeInline(GradeNames gradeName)
        {
            if (Inlines != null)
            {
                Inlines.Setup(gradeName);
            }
        }
        #endregion Background, Outline, Inline

        #region NameText
        private void SetGearNameText(GearNames gearName)
        {
            if (GearNameText != null)
            {
                GearNameText.Setup(gearName);
            }
        }
        #endregion NameText

        #region GradeText
        private void SetGearGradeText(GradeNames gradeName)
        {
            if (GearGradeText != null)
            {
                GearGradeText.Setup(gradeName);
            }
        }
        #endregion GradeText
    }
}
