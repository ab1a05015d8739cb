/*
 * Drives a card for buying a chain of core tiers listed in Names, with the player's ownership
 * deciding what is shown. Setup loads the data of the first tier, and Refresh derives the grade
 * and the level (how many tiers are owned), then redraws icons, texts, price and layout from those
 * two values. A card whose first tier has an enhance condition core is a special enhancement that
 * requires that core to be owned. Callers check with TryDecision, then call Decision to charge,
 * add the next tier and redraw. Select and Deselect only change animation, outline and description
 * highlighting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UCEnhanceCoreCandidateCard : XBehaviour
    {
        [Header("Setting")]
        public int Index;
        /// <summary>
        /// Ordered tier list: Names[level] is the next tier to acquire, and Names[0] supplies the
        /// card's data.
        /// </summary>
        public CoreNames[] Names;

        [Header("Property")]
        public RectTransform Rect;
        public CanvasGroup CardCanvasGroup;
        public GridLayoutGroup IconLayoutGroup;
        public GridLayoutGroup DescLayoutGroup;
        public IGradeItem[] GradeItems;
        public UIGradeOutline GradeOutline;
        public UICoreIcon[] CoreIcons;
        public UCCoreText NameText;
        public UCCoreText SubTitleText;
        public UCCoreText[] DescTexts;
        public UCBaseText WarningText;
        public GameObject PriceGroup;
        public UCCurrency CurrencyPrice;

        [Header("Animation")]
        public Animator UIAnimator;

        /// <summary>
        /// Grade given to acquired tiers and shown by the grade items; set by RefreshGrade.
        /// </summary>
        GradeNames gradeName;
        /// <summary>
        /// Number of entries in Names the player owns, counted by RefreshLevel; it also serves as
        /// the index of the next tier.
        /// </summary>
        int level;

        /// <summary>
        /// When set, the card charges nothing and hides its price.
        /// </summary>
        bool isFreePrice;

        /// <summary>
        /// Data clone for Names[0]; null when Setup finds no data, which makes Refresh do nothing.
        /// </summary>
        CoreData firstCoreData;

        /// <summary>
        /// Children are bound by hierarchy path, so these paths must match the prefab's hierarchy.
        /// </summary>
        public override void AutoGetComponents()
        {
            Rect = this.FindComponent<RectTransform>("Rect");

            CardCanvasGroup = GetComponent<CanvasGroup>();

            CurrencyPrice = GetComponentInChildren<UCCurrency>();

            UIAnimator = GetComponent<Animator>();
            CoreIcons = GetComponentsInChildren<UICoreIcon>();

            IconLayoutGroup = this.FindComponent<GridLayoutGroup>("Rect/Icon Group");

            NameText = this.FindComponent<UCCoreText>("Rect/#Name Group/Name Text");
            SubTitleText = this.FindComponent<UCCoreText>("Rect/#SubTitle Group/SubTitleText");
            DescTexts = ComponentEx.FindComponentsInChildren<UCCoreText>(this, "Rect/#Desc Group");
            
            DescLayoutGroup = this.FindComponent<GridLayoutGroup>("Rect/#Desc Group");
            
            WarningText = this.FindComponent<UCBaseText>("Rect/#Price Group/WarningText");

            GradeItems = GetComponentsInChildren<IGradeItem>();
            GradeOutline = GetComponentInChildren<UIGradeOutline>();
        }

        /// <summary>
        /// Rebuilds the card from the serialized Names and the current free flag.
        /// </summary>
        public override void AutoSetting()
        {
            Setup(Names, isFreePrice);
        }

        /// <summary>
        /// Names must hold at least one entry, because Names[0] is read without a check.
        /// </summary>
        public void Setup(CoreNames[] coreNames, bool isFreePrice)
        {
            Names = coreNames;

            this.isFreePrice = isFreePrice;

            // Only the first tier's data is cached; other tiers are looked up when needed, as in
            // SetCurrencyPrice.
            firstCoreData = JsonDataManager.FindCoreDataClone(Names[0]);

            Refresh();
        }

        /// <summary>
        /// Stops early when no first-tier data was found, leaving every view untouched.
        /// </summary>
        public void Refresh()
        {
            if (firstCoreData == null) {
                return;
            }

            // The grade is computed before the grade items that display it, and the level before
            // the price and description steps that index Names with it.
            RefreshGrade();
            RefreshGradeItems();
            RefreshLevel();
            RefreshIcons();
            RefreshName();
            RefreshSubTitle();
            RefreshDescriptions();

            // SetCurrencyPrice fills the price Name and Value that RefreshCurrencyPrice then
            // draws. RefreshWarning runs last, so its choice between showing the price and showing
            // the warning wins.
            SetCurrencyPrice();
            RefreshPriceGroup();
            RefreshCurrencyPrice();
            RefreshRect();

            DeselectDescription();
            RefreshWarning();
        }

        /// <summary>
        /// Counts owned tiers regardless of order. With Names [A, B, C] and A and B owned, level
        /// becomes 2, so C is the next tier; with all three owned, level equals Names.Length.
        /// </summary>
        void RefreshLevel()
        {
            level = 0;
            for (int i = 0; i < Names.Length; ++i)
            {
                if (GameApp.data.core.ContainsKey(Names[i]))
                {
                    ++level;
                }
            }
        }

        /// <summary>
        /// Starts at Normal and takes the owned condition core's grade when there is one. A
        /// CustomGrade in the data overrides both.
        /// </summary>
        void RefreshGrade()
        {
            gradeName = GradeNames.Normal;

            if (GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
            {
                XCore core = GameApp.data.core.Find(firstCoreData.EnhanceConditionCore);
                gradeName = BitConvert.IntToEnum32<GradeNames>(core.Grade);
            }

            if (firstCoreData != null && firstCoreData.CustomGrade != GradeNames.None)
            {
                gradeName = firstCoreData.CustomGrade;
            }
        }


        void RefreshGradeItems()
        {
            for (int i = 0; i < GradeItems.Length; i++)
            {
                GradeItems[i].Setup(gradeName);
            }
        }

        /// <summary>
        /// For a special enhancement not yet owned, slot 0 shows the condition core and slot 1 the
        /// result. Once the enhancement is owned, or for a plain core, only Names[0] is shown. Slot
        /// 1 is indexed directly, so two icons must exist.
        /// </summary>
        void RefreshIcons()
        {
            if (CoreIcons != null && CoreIcons.Length != 0)
            {
                if (firstCoreData.EnhanceConditionCore != CoreNames.None)
                {
                    if (GameApp.data.core.ContainsKey(firstCoreData.TID))
                    {
                        // 코어 강화상태 : 강화된 코어 디테일 출력

                        CoreIcons[0].Setup(Names[0]);
                        CoreIcons[1].SetActive(false);
                    }
                    else
                    {
                        // 코어 강화전 : 강화 전후 디테일 출력

                        CoreIcons[0].Setup(firstCoreData.EnhanceConditionCore);
                        CoreIcons[1].Setup(Names[0]);
                        CoreIcons[1].SetActive(true);
                    }

                }
                else
                {
                    CoreIcons[0].Setup(Names[0]);
                    CoreIcons[1].SetActive(false);
                }
            }

            // Runs even when there are no icons, so the grid lays itself out after each refresh.
            FlickerIconLayoutGroup();
        }

        void RefreshName()
        {
            if (NameText != null)
            {
                NameText.SetName(firstCoreData.Name);
                NameText.RefreshText();
                NameText.SetColor(firstCoreData.Type.ToTextColor());
            }
        }

        void RefreshSubTitle()
        {
            if (SubTitleText != null)
            {
                SubTitleText.SetName(firstCoreData.Name);
                SubTitleText.SetAttackMethod(firstCoreData.CoreAttackMethod);
                SubTitleText.RefreshText();
            }
        }

        /// <summary>
        /// Each description slot shows the tier at the same index. A slot is hidden when that tier
        /// is None or when there are more slots than tiers.
        /// </summary>
        void RefreshDescriptions()
        {
            for (int i = 0; i < DescTexts.Length; ++i)
            {
                if (Names.Length > i)
                {
                    DescTexts[i].SetName(Names[i]);
                    DescTexts[i].SetActive(Names[i] != CoreNames.None);
                }
                else
                {
                    DescTexts[i].SetName(CoreNames.None);
                    DescTexts[i].SetActive(false);
                }
            }

            FlickerDescLayoutGroup();
        }

        /// <summary>
        /// When the condition core is missing, the price is replaced by the Need string with the
        /// coloured core name inserted. Otherwise the price shows and the warning hides.
        /// </summary>
        void RefreshWarning()
        {
            if (WarningText == null)
            {
                return;
            }
            if (!ContainsEnhanceCore())
            {
                // 강화 조건이 되는 코어가 없을 경우
                string formatString = JsonDataManager.FindStringClone("Need");
                string coreName = StringGetter.GetColorCoreName(firstCoreData.EnhanceConditionCore);
                string formattedString = string.Format(formatString, coreName);
                WarningText.SetText(formattedString);
                WarningText.SetActive(true);
                CurrencyPrice.SetActive(false);
            }
            else
            {
                WarningText.SetActive(false);
                CurrencyPrice.SetActive(true);
            }
        }

        /// <summary>
        /// Marks tiers at or past level as locked and highlights the next one. With level 1 of 3
        /// tiers, slot 0 is unlocked, slots 1 and 2 are locked, and slot 1 is selected. Slots
        /// beyond Names keep their flags but are redrawn.
        /// </summary>
        void SelectDescription()
        {
            for (int i = 0; i < DescTexts.Length; ++i)
            {
                if (Names.Length > i)
                {
                    DescTexts[i].IsLocked = i >= level;
                    DescTexts[i].Selected = (i == level);
                }

                DescTexts[i].RefreshText();
            }
        }

        /// <summary>
        /// Applies the same locking as SelectDescription but highlights no slot.
        /// </summary>
        void DeselectDescription()
        {
            for (int i = 0; i < DescTexts.Length; ++i)
            {
                if (Names.Length > i)
                {
                    DescTexts[i].IsLocked = i >= level;
                    DescTexts[i].Selected = false;
                }

                DescTexts[i].RefreshText();
            }
        }

        /// <summary>
        /// With an owned condition core, the price comes from the first tier's data; otherwise it
        /// comes from the next tier's data, and nothing changes once every tier is owned. A missing
        /// data entry is logged and leaves the previous price in place.
        /// </summary>
        public void SetCurrencyPrice()
        {
            if (firstCoreData.EnhanceConditionCore != CoreNames.None && GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
            {
                CurrencyPrice.Name = firstCoreData.BuyingCurrency;
                CurrencyPrice.Value = firstCoreData.BuyingPrice;
            }
            else
            {
                // 강화 조건 코어가 없을 때 Price을 출력한다.
                if (Names.Length > level)
                {
                    CoreData coreData = JsonDataManager.FindCoreDataClone(Names[level]);

                    if (coreData != null)
                    {
                        CurrencyPrice.Name = coreData.BuyingCurrency;
                        CurrencyPrice.Value = coreData.BuyingPrice;
                    }
                    else
                    {
                        Log.Error("코어 데이터를 찾을 수 없습니다. {0}", Names[level]);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the whole price group for free cards and for enhancement cards whose first-tier
        /// core is already owned; shows it otherwise.
        /// </summary>
        public void RefreshPriceGroup()
        {
            if (PriceGroup == null)
            {
                return;
            }

            if (isFreePrice)
            {
                // 1. 무료 가격 상태 : 가격 숨기기
                PriceGroup.SetActive(false);
                return;
            }

            if (firstCoreData.EnhanceConditionCore != CoreNames.None)
            {
                if (GameApp.data.core.ContainsKey(firstCoreData.Name))
                {
                    // 2-1. 코어 강화 상태 : 가격 숨기기
                    PriceGroup.SetActive(false);
                }
                else
                {
                    // 2-2. 코어 강화 전 상태 : 가격 보이기
                    PriceGroup.SetActive(true);

                }
            }
            else
            {
                // 3. 일반 코어 : 가격 보이기
                PriceGroup.SetActive(true);
            }

        }

        /// <summary>
        /// Redraws the price, hiding it for free cards, for owned enhancements and for enhancements
        /// whose condition core is missing. For a plain card with every tier owned, the max-level
        /// text replaces the price.
        /// </summary>
        public void RefreshCurrencyPrice()
        {
            if (isFreePrice)
            {
                // 1. 무료 가격 상태 : 가격 숨기기
                CurrencyPrice.DeactivateIcon();
                CurrencyPrice.ResetText();
                CurrencyPrice.ResetTextColor();
                return;
            }

            if (firstCoreData.EnhanceConditionCore != CoreNames.None)
            {
                if (GameApp.data.core.ContainsKey(firstCoreData.Name))
                {
                    // 2-1. 코어 강화 상태 : 가격 숨기기
                    CurrencyPrice.DeactivateIcon();
                    CurrencyPrice.ResetText();
                    CurrencyPrice.ResetTextColor();
                }
                else if (GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
                {
                    // 2-2. 코어 강화 전 상태 (강화 조건 충족) : 가격 보이기
                    CurrencyPrice.ActivateIcon();
                    CurrencyPrice.RefreshCurrencyIcon();
                    CurrencyPrice.RefreshText();
                    CurrencyPrice.RefreshFontColor();
                }
                else
                {
                    // 2-3. 코어 강화 전 상태 (강화 조건 미충족) : 가격 숨기기
                    CurrencyPrice.DeactivateIcon();
                    CurrencyPrice.ResetText();
                    CurrencyPrice.ResetTextColor();
                }

            }
            else
            {
                // 3. 일반 코어 : 가격 보이기
                if (level >= Names.Length)
                {
                    // level reaching Names.Length means no tier is left to buy.
                    CurrencyPrice.DeactivateIcon();
                    CurrencyPrice.SetMaxLevelText();
                    CurrencyPrice.ResetTextColor();
                }
                else
                {
                    CurrencyPrice.ActivateIcon();
                    CurrencyPrice.RefreshCurrencyIcon();
                    CurrencyPrice.RefreshText();
                    CurrencyPrice.RefreshFontColor();
                }
            }
        }

        /// <summary>
        /// Lifts the bottom edge by 80 units for free cards and owned enhancements, and resets it
        /// to 0 otherwise. The x offsets are kept, and the top offset is always 0.
        /// </summary>
        public void RefreshRect()
        {
            if (Rect == null) 
            {
                return;
            }

            // 조건을 충족하고 있으면 크기를 늘려주고 Y 값을 변경합니다.
            if (isFreePrice)
            {
                // 1. 무료 코어를 선택한 경우
                Rect.offsetMin = new Vector2(Rect.offsetMin.x, 80f);
                Rect.offsetMax = new Vector2(Rect.offsetMax.x, 0.0f);
                return;
            }

            if (firstCoreData.EnhanceConditionCore != CoreNames.None)
            {
                if (GameApp.data.core.ContainsKey(firstCoreData.TID))
                {
                    // 2-1. 강화된 코어를 선택한 경우
                    Rect.offsetMin = new Vector2(Rect.offsetMin.x, 80f);
                    Rect.offsetMax = new Vector2(Rect.offsetMax.x, 0.0f);
                    return;
                }
                else
                {
                    // 2-2. 강화 가능한 기본 코어를 선택한 경우
                    Rect.offsetMin = new Vector2(Rect.offsetMin.x, 0f);
                    Rect.offsetMax = new Vector2(Rect.offsetMax.x, 0.0f);
                    return;
                }
            }

            // 3. 일반 코어를 선택한 경우
            Rect.offsetMin = new Vector2(Rect.offsetMin.x, 0f);
            Rect.offsetMax = new Vector2(Rect.offsetMax.x, 0.0f);
        }

        /// <summary>
        /// Plays the Select trigger if the animator has it, shows the outline and highlights the
        /// next tier's description.
        /// </summary>
        public void Select()
        {
            UIAnimator.UpdateAnimatorTriggerIfExists("Select");
            GradeOutline.SetActive(true);
            SelectDescription();
        }

        public void Deselect()
        {
            UIAnimator.UpdateAnimatorTriggerIfExists("Deselect");
            GradeOutline.SetActive(false);
            DeselectDescription();
        }

        /// <summary>
        /// 강화 가능 여부를 판정합니다.
        /// </summary>
        public bool TryDecision()
        {
            // A special enhancement fails when the result is already owned or the condition core
            // is missing. Any card then needs a tier left to buy: free cards pass without
            // charging, and paid ones pass only if TryUse accepts the shown price. Every failure
            // plays Failed and turns the price red.
            if (firstCoreData.EnhanceConditionCore != CoreNames.None)
            {
                // 특별한 강화된 코어 (예: 리앙 이루미나시온)

                // 이미 해당 코어(강화전 또는 강화후)가 있으면 실패
                if (GameApp.data.core.ContainsKey(firstCoreData.TID))
                {
                    OnFailure();
                    return false;
                }

                // 강화 조건 코어가 없으면 실패
                if (!GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
                {
                    OnFailure();
                    return false;
                }
            }

            if (Names.Length > level)
            {
                // 무료 가격이면 항상 성공
                if (isFreePrice)
                {
                    return true;
                }

                // 가격을 지불해서 소유할 수 있다면 거래 성공
                if (GameApp.data.currency.TryUse(CurrencyPrice.Name, CurrencyPrice.Value))
                {
                    return true;
                }
            }

            OnFailure();

            return false;
        }

        void OnFailure()
        {
            UIAnimator.UpdateAnimatorTriggerIfExists("Failed");
            CurrencyPrice.SetTextColor(Color.red);
        }

        public void Decision()
        {
            // 선택한 첫 단계 코어 데이터를 얻어옵니다.
            CoreData coreData = JsonDataManager.FindCoreDataClone(Names[level]);

            // Decision reads Names[level], so it relies on TryDecision having confirmed that a
            // tier is left. The currency is charged with Use only for paid cards.
            UIAnimator.UpdateAnimatorTriggerIfExists("Decision");

            if (!isFreePrice)
            {
                GameApp.data.currency.Use(CurrencyPrice.Name, CurrencyPrice.Value);
            }

            // AddCore must run before RefreshLevel: it adds the tier at the old level, and the
            // recount moves level on so the following refreshes show the next tier. The grade is
            // not recomputed here.
            AddCore();
            RefreshLevel();
            RefreshIcons();
            RefreshName();
            RefreshSubTitle();
            SelectDescription();

            SetCurrencyPrice();
            RefreshPriceGroup();
            RefreshCurrencyPrice();
            RefreshRect();
        }

        /// <summary>
        /// True when there is no condition core, or when the condition core is owned.
        /// </summary>
        private bool ContainsEnhanceCore()
        {
            if (firstCoreData.EnhanceConditionCore != CoreNames.None)
            {
                if (GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the next tier at level 1, then raises it to the condition core's level if that is
        /// above 1. For example, a condition core at level 4 yields the new tier at level 4 with
        /// the card's grade. A tier that is already owned is not re-added, but its level can still
        /// be set.
        /// </summary>
        private void AddCore()
        {
            int startLevel = 1;

            if (GameApp.data.core.ContainsKey(firstCoreData.EnhanceConditionCore))
            {
                XCore core = GameApp.data.core.Find(firstCoreData.EnhanceConditionCore);
                startLevel = core.Level;
            }

            if (!GameApp.data.core.ContainsKey(Names[level]))
            {
                GameApp.data.core.Add(Names[level], gradeName, 1);
            }

            if (startLevel > 1)
            {
                GameApp.data.core.Set(Names[level], gradeName, startLevel);
            }
        }

        /// <summary>
        /// Enables the grid for one frame so it lays out the new content, then disables it until
        /// the next flicker.
        /// </summary>
        void FlickerDescLayoutGroup()
        {
            if (DescLayoutGroup != null)
            {
                DescLayoutGroup.enabled = true;
                CoroutineNextFrame(() =>
                {
                    DescLayoutGroup.enabled = false;
                });
            }
        }

        /// <summary>
        /// Runs the same one-frame layout pass for the icon grid.
        /// </summary>
        void FlickerIconLayoutGroup()
        {
            if (IconLayoutGroup != null)
            {
                IconLayoutGroup.enabled = true;
                CoroutineNextFrame(() =>
                {
                    IconLayoutGroup.enabled = false;
                });
            }
        }
    }
}
