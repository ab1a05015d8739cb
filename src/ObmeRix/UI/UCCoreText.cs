/*
 * Shows one piece of text about a core in a label, with the kind picked by Type. Callers store the
 * core name, attack method and grade through the setters and set the public flags, then call
 * RefreshText. RefreshText sends control to exactly one refresh method, which reads that stored
 * state and writes the label through SetText, ResetText and SetColor. The Desc and Value kinds
 * also read the player's saved core from GameApp.data.core, so the level shown follows saved
 * progress rather than the grade passed in.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCCoreText : UCBaseText
    {
        /// <summary>
        /// Picks which refresh method RefreshText runs; None has no branch, so a None label keeps
        /// whatever text it already had.
        /// </summary>
        public enum Types
        {
            None = 0,
            Name,
            Desc,
            SubTitle,
            Value,
            Type,
            TypeDesc,
            EnhanceName,
        }
        public Types Type;
        public CoreTypes CoreType;
        /// <summary>
        /// Read only by the Value kind, where it makes the previewed step two levels instead of
        /// one.
        /// </summary>
        public bool IsDoubleLevelUp;
        /// <summary>
        /// For Desc it picks the highlight colour ahead of IsLocked; for Value it shows current and
        /// raised values together, and RefreshValueText clears it when the core is at max level.
        /// </summary>
        public bool Selected;
        public bool IsLocked;
        /// <summary>
        /// Used only by the Value kind when Selected is false: it shows the current level with no
        /// step added.
        /// </summary>
        public bool IsMyCore;

        private CoreNames _coreName;
        private CoreAttackMethods _coreAttackMethod;
        private GradeNames _gradeName;
        private int _gradeTID;
        /// <summary>
        /// Integer form of the stored core name, used both as the key into the player's core data
        /// and as the source for GetValuesForString.
        /// </summary>
        private int CoreTID { get { return _coreName.Enum32ToInt(); } }
        /// <summary>
        /// Integer form of the grade given to SetGrade; the Value kind uses it only when there is
        /// no saved core entry.
        /// </summary>
        private int Grade { get { return _gradeName.Enum32ToInt(); } }

        public override void AutoNaming()
        {
        }

        /// <summary>
        /// The setters only store state; nothing on screen changes until RefreshText is called.
        /// </summary>
        public void SetName(CoreNames coreName)
        {
            _coreName = coreName;
        }

        public void SetAttackMethod(CoreAttackMethods attackMethod)
        {
            _coreAttackMethod = attackMethod;
        }

        public void SetGrade(GradeNames gradeName)
        {
            _gradeName = gradeName;
        }

        public override void RefreshText()
        {
            if (Type == Types.Name)
            {
                RefreshNameText();
            }
            else if (Type == Types.EnhanceName)
            {
                RefreshEnhanceName();
            }
            else if (Type == Types.Desc)
            {
                RefreshDescName();
            }
            else if (Type == Types.SubTitle)
            {
                RefreshSubTitleName();
            }
            else if (Type == Types.Value)
            {
                RefreshValueText();
            }
            else if (Type == Types.Type)
            {
                RefreshTypeText();
            }
            else if (Type == Types.TypeDesc)
            {
                RefreshTypeDescText();
            }
        }

        private void RefreshNameText()
        {
            // A None core clears the label instead of looking up a name for it.
            if (_coreName == CoreNames.None)
            {
                ResetText();
                return;
            }

            string coreName = StringGetter.GetCoreName(_coreName);
            SetText(coreName);
        }

        private void RefreshEnhanceName()
        {
            if (_coreName == CoreNames.None)
            {
                ResetText();
                return;
            }
            // The enhance prefix comes from the string table by key and goes before the coloured
            // core name, joined by one space.
            string coreEnhance = Data.JsonDataManager.FindStringClone("Interaction_CoreEnhance");
            string coreName = StringGetter.GetColorCoreName(_coreName);

            string text = string.Format("{0} {1}", coreEnhance, coreName);
            SetText(text);
        }

        private void RefreshDescName()
        {
            if (_coreName == CoreNames.None)
            {
                ResetText();
                return;
            }
            // Level 1 is the fallback when the player has no saved entry for this core, so the
            // description still shows level-1 values.
            int coreVal = 1;
            if (GameApp.data.core.ContainsKey(CoreTID))
            {
                coreVal = GameApp.data.core.Find(CoreTID).Level;
            }
            // Values use the grade from SetGrade with the saved level, not the saved core's own
            // grade.
            float[] values = CoreTID.GetValuesForString(Grade, coreVal);
            string coreDesc = StringGetter.GetCoreDesc(_coreName, values);
            // Colour priority is Selected, then IsLocked (gray), then white.
            if (Selected)
            {
                SetColor(ColorEx.HexToColor("FFB400"));
            }
            else if (IsLocked)
            {
                SetColor(Color.gray);
            }
            else
            {
                SetColor(Color.white);
            }
            SetText(coreDesc);
        }

        private void RefreshSubTitleName()
        {
            if (_coreAttackMethod == CoreAttackMethods.None)
            {
                ResetText();
                return;
            }

            string methodName = StringGetter.GetCoreAttackMethod(_coreAttackMethod);
            SetText(methodName);
        }

        private void RefreshValueText()
        {
            float[] values;
            // Number of levels above the current one that the preview adds.
            int addLevel = IsDoubleLevelUp ? 2 : 1;

            // With no game data loaded, values come from the SetGrade grade at level addLevel, as
            // if the core started from level 0 (for example, level 2 when IsDoubleLevelUp is set).
            if (GameApp.data == null)
            {
                values = CoreTID.GetValuesForString(Grade, addLevel);
                SetText(StringGetter.GetCoreValue(_coreName, values));
                return;
            }

            // Uses the same fallback when the player does not own this core.
            if (!GameApp.data.core.ContainsKey(_coreName))
            {
                values = CoreTID.GetValuesForString(Grade, addLevel);
                SetText(StringGetter.GetCoreValue(_coreName, values));
                return;
            }

            // 유저 정보에 해당 핵심 타이플이 등록되어 있을 경우 minValue, midValue값 추가 작업
            Data.XCore core = GameApp.data.core.Find(_coreName);
            CoreData coreData = Data.JsonDataManager.FindCoreDataClone(_coreName);
            // At or above MaxLevel there is nothing to preview, so the step becomes 0 and Selected
            // is cleared; the cleared flag stays cleared after this call. For example, Level 5
            // with MaxLevel 5 shows level 5 only.
            if (core.Level >= coreData.MaxLevel)
            {
                addLevel = 0;
                Selected = false;
            }
            // Passes both the current and the raised values, for example level 3 and level 5 when
            // IsDoubleLevelUp is set.
            if (Selected)
            {
                values = CoreTID.GetValuesForString(core.Grade, core.Level);
                float[] selecedValues = CoreTID.GetValuesForString(core.Grade, core.Level + addLevel);

                SetText(StringGetter.GetCoreSelectedValue(_coreName, values, selecedValues));
            }
            else if (IsMyCore)
            {
                values = CoreTID.GetValuesForString(core.Grade, core.Level);
                SetText(StringGetter.GetCoreValue(_coreName, values));
            }
            else
            {
                // Shows only the raised level, for example level 4 for a saved level 3.
                values = CoreTID.GetValuesForString(core.Grade, core.Level + addLevel);
                SetText(StringGetter.GetCoreValue(_coreName, values));
            }
        }

        private void RefreshTypeText()
        {
            // The type kinds read CoreType rather than the stored core name, so they need no
            // setter call.
            if (CoreType == CoreTypes.None)
            {
                ResetText();
                return;
            }

            string coreType = StringGetter.GetCoreType(CoreType);

            SetText(coreType);
        }

        private void RefreshTypeDescText()
        {
            if (CoreType == CoreTypes.None)
            {
                ResetText();
                return;
            }

            string coreTypeDesc = StringGetter.GetCoreTypeDesc(CoreType);

            SetText(coreTypeDesc);
        }
    }
}
