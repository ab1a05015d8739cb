/*
 * Lets the player pay currency to lower the stage's risk level by a chosen number of levels. Setup
 * reads an anchor transform, a base price and a discount, then reads the stage's risk range. Left
 * and right change _selectedIndex, and OnMove maps it to _reductionOfNumber, which drives the
 * level text, the icon flicker, the arrows and the price. Decide checks both the currency and the
 * stage before spending anything. It then lowers the level, re-reads the range, and closes after
 * one second once nothing is left to lower.
 */
using System.Text;
using DG.Tweening;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class DialogRiskLevel : XDialog
    {
        public UIDangerLevelIcon[] RiskIcons;
        public UIFollowObject FollowObject;
        public UCBaseImage LeftArrow;
        public UCBaseImage RightArrow;
        public UCBaseText LevelText;

        public UCCurrency MyCurrency;
        public UCCurrency PriceCurrency;

        private int _price;
        private int _discountPrice;
        private Transform _floatyPoint;
        private int _minRiskLevel;
        private int _maxRiskLevel;
        /// <summary>
        /// Number of levels the next purchase removes; the index-to-count mapping in OnMove sets
        /// it.
        /// </summary>
        private int _reductionOfNumber = 1;
        private readonly StringBuilder _stringBuilder = new StringBuilder();

        public override DialogNames DialogName => DialogNames.RiskLevel;

        public override void AutoGetComponents()
        {
            FollowObject = GetComponentInChildren<UIFollowObject>();
            RiskIcons = GetComponentsInChildren<UIDangerLevelIcon>();
        }

        public override void AutoSetting()
        {
            // Numbers the icons 1..N in child order, so the icon at index i stands for risk level
            // i + 1.
            if (RiskIcons != null)
            {
                for (int i = 0; i < RiskIcons.Length; i++)
                {
                    RiskIcons[i].SetNumber(i + 1);
                }
            }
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
            if (param != null)
            {
                if (0 < param.Length)
                {
                    // Expected order is anchor Transform, price, discount price. Each is read only
                    // if the array is long enough. Unboxing a non-int into the int fields throws
                    // InvalidCastException.
                    _floatyPoint = (Transform)param[0];
                }

                if (1 < param.Length)
                {
                    _price = (int)param[1];
                }

                if (2 < param.Length)
                {
                    _discountPrice = (int)param[2];
                }
            }

            if (MyCurrency != null)
            {
                MyCurrency.RefreshText();
            }

            SetRiskLevelRange();
            OnMove();
        }

        public override void SetFollowing(Transform target)
        {
            if (FollowObject != null)
            {
                FollowObject.Setup(target);
            }
        }

        protected override void MoveLeft()
        {
            int index = Mathf.Max(0, _selectedIndex - 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;

                OnMoveLeft();
            }
        }

        protected override void MoveRight()
        {
            int index = Mathf.Min(MaxIndex, _selectedIndex + 1);

            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                _isMove = true;

                OnMoveRight();
            }
        }

        protected override void OnMove()
        {
            base.OnMove();

            // Index 0 means lowering by one level. Example: min 2 and max 5 give at most 3, so
            // index 2 lowers by 3. When max equals min the clamp gives 0.
            _reductionOfNumber = Mathf.Clamp(_selectedIndex + 1, 0, _maxRiskLevel - _minRiskLevel);

            RefreshReductionLevel();
            RefreshRiskIcons();
            RefreshCurrency();
            RefreshArrow();
            StopFlikerRiskIcons();
            StartFlikerRiskIcons();
        }

        private void OnMoveLeft()
        {
            LeftArrow.PunchScale2Rewind();
        }

        private void OnMoveRight()
        {
            RightArrow.PunchScale2Rewind();
        }

        protected override void Decide()
        {
            int price = GetPrice();
            // Both checks run before anything is spent, so a failing stage check leaves the
            // currency untouched.
            if (!TryUseCurrency(price))
            {
                return;
            }

            if (!TryRiskLevelDown())
            {
                return;
            }

            UseCurrency(price);
            RiskLevelDown();
            SpawnFloatyText();

            // The stage level has just changed, so the range is read again. This also resets
            // _reductionOfNumber to 1, or to 0 when max equals min.
            SetRiskLevelRange();
            RefreshReductionLevel();
            RefreshRiskIcons();
            RefreshCurrency();
            RefreshArrow();
            StopFlikerRiskIcons();

            // A zero count means the level already sits at its minimum, so the dialog closes after
            // a one-second delay instead of flickering again.
            if (_reductionOfNumber == 0)
            {
                Close(1f);
            }
            else
            {
                StartFlikerRiskIcons();
            }
        }

        public override void Close()
        {
            // Flicker is stopped before the base close so no icon keeps animating.
            StopFlikerRiskIcons();
            base.Close();
        }

        private void SetRiskLevelRange()
        {
            _minRiskLevel = GameApp.data.stage.RiskMinLevel;
            // Negative stage levels count as 0. MaxIndex is one less than the selectable range.
            // Example: min 1 and max 4 give MaxIndex 2, which allows lowering by 1, 2 or 3.
            _maxRiskLevel = Mathf.Max(GameApp.data.stage.RiskLevel, 0);
            MaxIndex = _maxRiskLevel - _minRiskLevel - 1;

            if (_maxRiskLevel == _minRiskLevel)
            {
                _reductionOfNumber = 0;
            }
            else
            {
                _reductionOfNumber = 1;
            }
        }

        private void RefreshRiskIcons()
        {
            if (RiskIcons != null)
            {
                int riskLevel = GameApp.data.stage.RiskLevel;
                for (int i = 0; i < RiskIcons.Length; i++)
                {
                    // Icons below the current risk level are lit; the rest are dimmed.
                    if (i < riskLevel)
                    {
                        RiskIcons[i].Activate();
                    }
                    else
                    {
                        RiskIcons[i].Deactivate();
                    }
                }
            }
        }

        private void StartFlikerRiskIcons()
        {
            for (int i = 0; i < RiskIcons.Length; i++)
            {
                if (RiskIcons[i].TryStartFlikerIconEffect())
                {
                    // Flickers only the top icons that the purchase would remove. Example: max 5
                    // and reduction 2 flicker indices 3 and 4. Each icon must also accept the
                    // effect through TryStartFlikerIconEffect.
                    if (_maxRiskLevel - _reductionOfNumber <= i)
                    {
                        RiskIcons[i].StartFlikerIconEffect();
                    }
                }
            }
        }

        private void StopFlikerRiskIcons()
        {
            for (int i = 0; i < RiskIcons.Length; i++)
            {
                RiskIcons[i].StopFlikerIconEffect();
            }
        }

        private void RefreshReductionLevel()
        {
            if (LevelText != null)
            {
                // The shared builder is cleared first so the previous refresh's text does not pile
                // up.
                _stringBuilder.Clear();
                _stringBuilder.Append(_reductionOfNumber.ToErrorString());
                _stringBuilder.Append(" Level");
                LevelText.SetText(_stringBuilder.ToString());
            }
        }

        private void RefreshCurrency()
        {
            if (PriceCurrency != null)
            {
                int price = GetPrice();
                PriceCurrency.Value = price;
                PriceCurrency.RefreshText();

                // White when the currency's TryUse check passes for the current price, red
                // otherwise.
                if (GameApp.data.currency.TryUse(PriceCurrency.Name, price))
                {
                    PriceCurrency.SetTextColor(Color.white);
                }
                else
                {
                    PriceCurrency.SetTextColor(Color.red);
                }
            }
        }

        private void RefreshArrow()
        {
            int selectableRange = _maxRiskLevel - _minRiskLevel;

            if (LeftArrow != null)
            {
                // Left is shown only when the count can still drop, and right only while it is
                // below max - min. Example: range 3 with count 3 hides the right arrow.
                LeftArrow.SetActive(_reductionOfNumber > 1);
            }

            if (RightArrow != null)
            {
                RightArrow.SetActive(_reductionOfNumber < selectableRange);
            }
        }

        private bool TryUseCurrency(int price)
        {
            return GameApp.data.currency.TryUse(PriceCurrency.Name, price);
        }

        private void UseCurrency(int price)
        {
            GameApp.data.currency.Use(PriceCurrency.Name, price);
        }

        private bool TryRiskLevelDown()
        {
            return GameApp.data.stage.TryDangerLevelDown();
        }

        private void RiskLevelDown()
        {
            // Passes the selected count, not one, so a single purchase can lower several levels.
            GameApp.data.stage.DangerLevelDown(_reductionOfNumber);
        }

        private void SpawnFloatyText()
        {
            // Fills the localized notice with the number of levels removed and spawns it at the
            // anchor from Setup.
            string result = string.Format(JsonDataManager.FindStringClone("Notice_Hacking"), _reductionOfNumber);
            XFloatyTextManager.Instance.SpawnContent(_floatyPoint, result);
        }

        private int GetPrice()
        {
            // The discount is taken off per level before multiplying. Example: price 100, discount
            // 20 and 3 levels cost 240.
            return (_price - _discountPrice) * _reductionOfNumber;
        }
    }
}
