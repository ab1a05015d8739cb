/*
 * Drives a card offering one core, either new to the player or an upgrade of one already owned.
 * Setup looks up the core's data, the owned entry for it and the owned entry matching its attack
 * method, then picks a grade (kept when owned, fixed by data, or rolled) and redraws everything
 * through Refresh. Select and Deselect toggle _isSelected and redraw only the grade, core items
 * and value text, with selection revealing a before-and-after comparison. TryDecision checks max
 * level, spending and core type; Decision then writes the new level and charges the price, and
 * OnSuccess or OnFailure play the feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using ObmeRix;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCUpgradeCoreCandidateCard : XBehaviour
    {
        [Header("Setting")]
        public CoreNames CoreName;

        [Header("Property")]
        public RectTransform Rect;
        public CanvasGroup CanvasGroup;
        public VerticalLayoutGroup LayoutGroup;
        public UCCoreItem[] CoreItems;
        public IGradeItem[] GradeItems;
        public UIGradeOutline SelectedImage;
        public UCBaseImage FailedImage;
        public UCBaseImage DecidedImage;
        public UIGradeText CoreGradeText;
        public UCCoreText CoreNameText;
        public UCCoreText CoreSubTitleText;
        public UCCoreText CoreDescText;
        public UCCoreText CoreValueText;
        public UCBaseText MaxLevelText;

        public UCEnhanceCoreItem[] EnhanceCoreItems;

        public UCCurrency MyCurrency;

        /// <summary>
        /// The price grows linearly with purchases: Price 100, AddPrice 50 and a purchase count of
        /// 2 give 100 + 50 × 2 = 200. The same formula is used for display, checking and charging.
        /// </summary>
        public UCCurrency Currency;
        public CurrencyNames CurrencyName;
        public int Price;
        public int AddPrice;

        /// <summary>
        /// Data clone for CoreName; when null, the card is hidden and Refresh is skipped.
        /// </summary>
        CoreData _coreData;

        /// <summary>
        /// Grade this card offers, chosen once per Setup by GachaCoreGrade.
        /// </summary>
        GradeNames _selectedGrade;
        bool _isSelected;

        /// <summary>
        /// _coreInfo is the owned entry for CoreName, or null when not owned. _myCoreInfo is the
        /// owned entry found by this core's attack method.
        /// </summary>
        XCore _coreInfo;
        XCore _myCoreInfo;

        /// <summary>
        /// Passed in by Setup; scales the price through AddPrice.
        /// </summary>
        int _purchaseCount;

        public override void AutoGetComponents()
        {
            Rect = this.FindComponent<RectTransform>("Rect");
            LayoutGroup = GetComponentInChildren<VerticalLayoutGroup>();
            CoreItems = GetComponentsInChildren<UCCoreItem>();
            GradeItems = GetComponentsInChildren<IGradeItem>();
            SelectedImage = GetComponentInChildren<UIGradeOutline>();
            EnhanceCoreItems = GetComponentsInChildren<UCEnhanceCoreItem>();
            Currency = GetComponentInChildren<UCCurrency>();
            CanvasGroup = GetComponent<CanvasGroup>();
            FailedImage = this.FindComponent<UCBaseImage>("Rect/Failed");
            DecidedImage = this.FindComponent<UCBaseImage>("Rect/Decided");

            CoreNameText = this.FindComponent<UCCoreText>("Rect/Contents/CoreName Group/CoreNameText");
            CoreGradeText = GetComponentInChildren<UIGradeText>();
            CoreSubTitleText = this.FindComponent<UCCoreText>("Rect/Contents/CoreSubTitleText");
            CoreDescText = this.FindComponent<UCCoreText>("Rect/Contents/CoreDescText");
            CoreValueText = this.FindComponent<UCCoreText>("Rect/Contents/CoreValueText");

            MaxLevelText = this.FindComponent<UCBaseText>("Rect/Contents/Price/MaxLevelText");
        }

        /// <summary>
        /// Rebuilds the card from the serialized CoreName with no prior purchases.
        /// </summary>
        public override void AutoSetting()
        {
            Setup(CoreName, 0);
        }

        /// <summary>
        /// Converts the numeric core id to the enum before calling the main Setup.
        /// </summary>
        public void Setup(int coreTID, int purchaseCount)
        {
            CoreNames coreName = BitConvert.IntToEnum32<CoreNames>(coreTID);
            Setup(coreName, purchaseCount);
        }

        public void Setup(CoreNames coreName, int purchaseCount)
        {
            CoreName = coreName;
            _purchaseCount = purchaseCount;

            // All three lookups are taken once here. Ownership changes made later, including those
            // made by Decision, are not seen until Setup runs again.
            _coreData = JsonDataManager.FindCoreDataClone(CoreName);
            _coreInfo = GameApp.data.core.Find(coreName);
            _myCoreInfo = _coreData != null ? GameApp.data.core.Find(_coreData.CoreAttackMethod) : null;

            // These calls run even without data, so a missing core leaves a transparent card with
            // the feedback images hidden.
            RefreshCanvasGroup();
            FlickerLayoutGroup();
            RefreshMaxLevelText();

            SetActiveImage(FailedImage, false);
            SetActiveImage(DecidedImage, false);

            // A grade is rolled and the card filled only when the data names a real core.
            if (_coreData != null && _coreData.Name != CoreNames.None)
            {
                _selectedGrade = GachaCoreGrade(_coreData, true);

                Refresh();
            }
        }

        /// <summary>
        /// 코어 데이터, 업그레이드라면 초월 여부에 따른 등급을 반환합니다.
        /// </summary>
        GradeNames GachaCoreGrade(CoreData data, bool isUpgrade)
        {
            // An owned core keeps its grade, so an upgrade does not re-roll. Otherwise the data's
            // CustomGrade is used, and a grade is rolled only when that is None. A None name is
            // logged but still processed.
            if (isUpgrade && _coreInfo != null && _coreInfo.Name != CoreNames.None)
            {
                // 업그레이드
                return BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
            }

            if (data.Name == CoreNames.None)
            {
                Log.Error("코어 데이터가 설정되지 않았습니다.");
            }

            // 코어 등급
            if (data.CustomGrade != GradeNames.None)
            {
                return data.CustomGrade;
            }

            // The roll receives a minimum grade, plus a type-specific bonus rate when the player
            // has one; a zero rate uses the overload without it.
            int minGrade = GetMinGrade(data.Name);
            float epicGradeAddRate = CalculateEpicGradeAddRate(data.Type);
            if (epicGradeAddRate.IsZero())
            {
                return GachaEx.GachaGrade(GachaNames.Core, minGrade);
            }
            else
            {
                return GachaEx.GachaGrade(GachaNames.Core, minGrade, epicGradeAddRate);
            }
        }

        /// <summary>
        /// Every step reads _coreData and _selectedGrade, so Setup must set both first.
        /// </summary>
        void Refresh()
        {
            RefreshGradeItems();
            RefreshCurrency();
            RefreshCoreName();
            RefreshCoreDesc();
            RefreshCoreSubtitle();
            RefreshCoreGrade();
            RefrechCurrentCore();
            RefreshNewCore();
            RefreshValueText();
            RefreshEnhanceCore();
        }

        void RefreshGradeItems()
        {
            if (GradeItems != null)
            {
                for (int i = 0; i < GradeItems.Length; i++)
                {
                    GradeItems[i].Setup(_selectedGrade);
                }
            }
        }

        void RefreshCurrency()
        {
            if (Currency != null)
            {
                Currency.Name = CurrencyName;
                Currency.Value = Price + AddPrice * _purchaseCount;
                Currency.RefreshText();
                Currency.RefreshFontColor();
            }
        }

        /// <summary>
        /// Returns the owned core's grade as the roll's minimum, falling back to Normal's numeric
        /// value when the core is not owned.
        /// </summary>
        int GetMinGrade(CoreNames coreName)
        {
            if (GameApp.data != null && GameApp.data.core.ContainsKey(coreName))
            {
                if (_coreInfo != null)
                {
                    return _coreInfo.Grade;
                }
            }
            return BitConvert.Enum32ToInt(GradeNames.Normal);
        }

        /// <summary>
        /// Maps Electric, Ignition and Frozen to their drop-rate stats on the player character.
        /// Other types, a missing stat or no player character give 0.
        /// </summary>
        float CalculateEpicGradeAddRate(CoreTypes coreType)
        {
            if (CharacterManager.playerCharacter != null)
            {
                if (coreType == CoreTypes.Electric && CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.ElectricCoreDropRate))
                {
                    return CharacterManager.playerCharacter.statSystem.Find(StatNames.ElectricCoreDropRate).Value;
                }
                else if (coreType == CoreTypes.Ignition && CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.IgnitionCoreDropRate))
                {
                    return CharacterManager.playerCharacter.statSystem.Find(StatNames.IgnitionCoreDropRate).Value;
                }
                else if (coreType == CoreTypes.Frozen && CharacterManager.playerCharacter.statSystem.ContainsKey(StatNames.FrozenCoreDropRate))
                {
                    return CharacterManager.playerCharacter.statSystem.Find(StatNames.FrozenCoreDropRate).Value;
                }
            }

            return 0;
        }

        void RefreshCanvasGroup()
        {
            if (CanvasGroup != null)
            {
                // Alpha 0 hides the card without deactivating it when no data was found.
                CanvasGroup.alpha = _coreData == null ? 0 : 1;
            }
        }

        void RefreshCoreName()
        {
            if (CoreNameText != null)
            {
                CoreNameText.SetName(_coreData.Name);
                CoreNameText.SetColor(_selectedGrade.ToColor());
                CoreNameText.Refresh();
            }
        }

        void RefreshCoreSubtitle()
        {
            if (CoreSubTitleText != null)
            {
                CoreSubTitleText.SetAttackMethod(_coreData.CoreAttackMethod);
                CoreSubTitleText.Refresh();
            }
        }

        void RefreshCoreDesc()
        {
            if (CoreDescText != null)
            {
                CoreDescText.IsDoubleLevelUp = false;
                CoreDescText.SetName(_coreData.Name);
                CoreDescText.SetGrade(_selectedGrade);
                CoreDescText.Refresh();
            }
        }

        /// <summary>
        /// When unselected, only the offered grade is shown. When selected, the text shows a pair:
        /// the attack-method core's grade, or else the owned core's grade, next to the offered
        /// grade. With neither owned, the text is left as it was.
        /// </summary>
        void RefreshCoreGrade()
        {
            if (CoreGradeText == null)
            {
                return;
            }

            if (!_isSelected)
            {
                // 선택하지 않았을 때
                CoreGradeText.Setup(_selectedGrade);
                return;
            }

            // 선택했을 때
            GradeNames grade;

            if (_myCoreInfo != null && _myCoreInfo.Name != CoreNames.None)
            {
                // 강화 가능 등급
                grade = BitConvert.IntToEnum32<GradeNames>(_myCoreInfo.Grade);
                CoreGradeText.Setup(grade, _selectedGrade);
            }
            else if (_coreInfo != null && _coreInfo.Name != CoreNames.None)
            {
                // 강화 대상 등급
                grade = BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
                CoreGradeText.Setup(grade, _selectedGrade);
            }
        }

        /// <summary>
        /// The first core item shows this core at its owned level, or 0 when not owned, with the
        /// offered grade, and mirrors the selection state. Each guard simply skips the item when
        /// something is missing.
        /// </summary>
        void RefrechCurrentCore()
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

            CoreItems[0].SetAddLevel(1, _coreData.MaxLevel);
            if (_coreInfo != null)
            {
                // 가지고 있는 코어
                CoreItems[0].Setup(GameApp.data.weapon.CurrentWeaponName, CoreName, _selectedGrade, _coreInfo.Level);
            }
            else
            {
                // 가지고 있지 않은 코어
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
        /// The second core item appears only while the card is selected. For an owned core below
        /// max level, it shows that core at its current grade and level. When the core is not
        /// owned, it shows the attack-method core instead; in every other case it is hidden.
        /// </summary>
        void RefreshNewCore()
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

            if (!_isSelected)
            {
                CoreItems[1].SetActive(false);
                return;
            }

            if (_coreInfo != null)
            {
                if (_coreInfo.Level >= _coreData.MaxLevel)
                {
                    // 강화 가능하지 않을 때
                    CoreItems[1].SetActive(false);
                    return;
                }
                else
                {
                    CoreItems[1].SetAddLevel(0, _coreData.MaxLevel);
                    CoreItems[1].SetActive(true);
                    GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_coreInfo.Grade);
                    CoreItems[1].Setup(GameApp.data.weapon.CurrentWeaponName, CoreName, grade, _coreInfo.Level);
                }
            }
            else
            {
                if (_myCoreInfo == null)
                {
                    CoreItems[1].SetActive(false);
                }
                else
                {
                    CoreItems[1].SetAddLevel(0, _coreData.MaxLevel);
                    CoreItems[1].SetActive(true);
                    GradeNames grade = BitConvert.IntToEnum32<GradeNames>(_myCoreInfo.Grade);
                    CoreItems[1].Setup(GameApp.data.weapon.CurrentWeaponName, _myCoreInfo.Name, grade, _myCoreInfo.Level);
                }
            }
        }

        /// <summary>
        /// Shows one item per non-None entry of EnhancedCores and hides the remaining items.
        /// </summary>
        void RefreshEnhanceCore()
        {
            for (int i = 0; i < EnhanceCoreItems.Length; ++i)
            {
                if (_coreData.EnhancedCores.Length > i && _coreData.EnhancedCores[i] != CoreNames.None)
                {
                    EnhanceCoreItems[i].SetActive(true);
                    EnhanceCoreItems[i].Setup(_coreData.EnhancedCores[i]);
                }
                else
                {
                    EnhanceCoreItems[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// The value text is highlighted only when this core is already owned and the card is
        /// selected.
        /// </summary>
        void RefreshValueText()
        {
            if (CoreValueText != null)
            {
                bool isSameCore = false;

                if (GameApp.data != null)
                {
                    isSameCore = GameApp.data.core.ContainsKey(CoreName);
                }

                if (isSameCore && _isSelected)
                {
                    CoreValueText.Selected = true;
                }
                else
                {
                    CoreValueText.Selected = false;
                }

                CoreValueText.SetName(CoreName);
                CoreValueText.SetGrade(_selectedGrade);
                CoreValueText.IsDoubleLevelUp = false;
                CoreValueText.Refresh();
            }
        }

        /// <summary>
        /// Applies only to owned cores: at max level, the max-level text replaces the price. For
        /// unowned cores, both keep their current visibility.
        /// </summary>
        void RefreshMaxLevelText()
        {
            if (_coreInfo != null && _coreData != null)
            {
                if (_coreInfo.Level >= _coreData.MaxLevel)
                {
                    MaxLevelText.SetActive(true);
                    Currency.SetActive(false);
                }
                else
                {
                    MaxLevelText.SetActive(false);
                    Currency.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The outline is turned on only when the card changes from unselected; the punch tween
        /// plays on every call.
        /// </summary>
        public void Select()
        {
            if (!_isSelected)
            {
                if (SelectedImage != null)
                {
                    SelectedImage.SetActive(true);
                }
            }

            _isSelected = true;

            RefreshCoreGrade();
            RefrechCurrentCore();
            RefreshNewCore();
            RefreshValueText();

            PunchRewindWithType(Rect, TweenEx.Types.UIPunchScaleOnSelect);
        }

        /// <summary>
        /// Performs the same partial redraw as Select, without a tween.
        /// </summary>
        public void Deselect()
        {
            if (_isSelected)
            {
                if (SelectedImage != null)
                {
                    SelectedImage.SetActive(false);
                }
            }

            _isSelected = false;

            RefreshCoreGrade();
            RefrechCurrentCore();
            RefreshNewCore();
            RefreshValueText();
        }

        /// <summary>
        /// Fails at max level or when TryUse rejects the price. Only Electric, Ignition, Frozen and
        /// Toughness cores succeed; other types return false even after TryUse passes.
        /// </summary>
        public bool TryDecision()
        {
            if (_coreData != null)
            {
                if (_coreInfo != null && _coreInfo.Level >= _coreData.MaxLevel)
                {
                    // 최대 레벨이면 강화할 수 없습니다.
                    return false;
                }

                int price = Price + (AddPrice * _purchaseCount);

                if (GameApp.data.currency.TryUse(CurrencyName, price))
                {
                    switch (_coreData.Type)
                    {
                        case CoreTypes.Electric:
                        case CoreTypes.Ignition:
                        case CoreTypes.Frozen:
                        case CoreTypes.Toughness:
                            return true;
                        default:
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A new core is set to level 1, capped by MaxLevel. An owned one goes up one level with
        /// the offered grade, so level 2 with MaxLevel 3 becomes 3. The owned level comes from the
        /// _coreInfo captured at Setup, and the price is then charged with Use.
        /// </summary>
        public void Decision()
        {
            CoreData coreData = JsonDataManager.FindCoreDataClone(CoreName);

            if (!GameApp.data.core.ContainsKey(CoreName))
            {
                // 기존에 가지고 있지 않으면 레벨 1로 설정합니다.
                GameApp.data.core.Set(CoreName, _selectedGrade, Mathf.Min(1, coreData.MaxLevel));
            }
            else
            {
                // 기존에 가지고 있으면 레벨을 1 강화합니다.
                int coreTID = BitConvert.Enum32ToInt(CoreName);
                int gradeTID = BitConvert.Enum32ToInt(_selectedGrade);
                // This overload takes the enum values as their numeric ids.
                GameApp.data.core.Set(coreTID, gradeTID, Mathf.Min(_coreInfo.Level + 1, coreData.MaxLevel));
            }

            int price = Price + (AddPrice * _purchaseCount);
            GameApp.data.currency.Use(CurrencyName, price);
        }

        /// <summary>
        /// OnSuccess and OnFailure each flash their image for 0.2 seconds and play a tween of the
        /// matching type.
        /// </summary>
        public void OnSuccess()
        {
            FlickerDecidedImage(DecidedImage);
            PunchRewindWithType(Rect, TweenEx.Types.UIPunchScaleOnSuccess);
        }

        public void OnFailure()
        {
            FlickerDecidedImage(FailedImage);
            PunchRewindWithType(Rect, TweenEx.Types.UIPunchPositionOnFailure);
        }

        void FlickerDecidedImage(UCBaseImage image)
        {
            SetActiveImage(image, true);
            CoroutineNextTimer(0.2f, () =>
            {
                SetActiveImage(image, false);
            });
        }

        void SetActiveImage(UCBaseImage image, bool value)
        {
            if (image != null)
            {
                image.SetActive(value);
            }
        }

        /// <summary>
        /// Keeps the vertical layout active for 0.2 seconds so it arranges the content, then turns
        /// it off.
        /// </summary>
        void FlickerLayoutGroup()
        {
            if (LayoutGroup != null)
            {
                LayoutGroup.enabled = true;
                CoroutineNextTimer(0.2f, () =>
                {
                    LayoutGroup.enabled = false;
                });
            }
        }

    }
}
