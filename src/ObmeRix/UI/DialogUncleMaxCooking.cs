/*
 * Lets the player buy one of four cooking tiers with gems. Tiers above the affinity limit stay
 * greyed out and cannot be bought. Callers set the affinity with SetAffinity and the prices with
 * SetPrice. LoadCooking must run before Refresh or OnMove, because it creates the per-tier TIDs
 * and buff lists those read. Moving the selection slides a grid layout and refreshes price color,
 * arrows, details and grey overlays. Decide checks affinity and gem balance, spends gems, applies
 * the tier's buffs and closes after 0.3 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using ObmeRix.Data;
using UnityEngine.UI;


namespace ObmeRix.UI
{
    public class DialogUncleMaxCooking : XDialog
    {
        private const float LAYOUT_MOVE_DURATION = 0.2f;

        public UIFollowObject FollowObject;
        public UCBaseImage LeftArrow;
        public UCBaseImage RightArrow;
        public UCBaseImage[] CookingIcons;
        public UCBaseImage[] CookingGreyIcons;
        public UICookingDetails Detail;

        public GridLayoutGroup GridLayoutGroup;

        private Transform m_floatyPoint;

        /// <summary>
        /// Highest tier index the player may buy. Decide refuses any _selectedIndex above it.
        /// </summary>
        private int _affinity;
        private int m_price;
        /// <summary>
        /// Extra gem cost per tier step. The price is m_price + m_additionalPrice * index.
        /// </summary>
        private int m_additionalPrice;
        private int[] cookingTIDs;
        /// <summary>
        /// Tier index mapped to the buff TIDs offered for that tier. It is rebuilt on every
        /// LoadCooking.
        /// </summary>
        private MultiMap<int, int> cookingTierBuff = new MultiMap<int, int>();
        private int minTier;
        private int maxTier;

        /// <summary>
        /// Grid offset per selected index. Each step moves 100 units left, so index 0 sits at +100
        /// and index 1 at the origin.
        /// </summary>
        private readonly Vector3[] m_positions =
        {
            new Vector3(100f, 0),
            new Vector3(0, 0),
            new Vector3(-100f, 0),
            new Vector3(-200f, 0),
            new Vector3(-300f, 0),
        };

        public UCCurrency MyCurrency;
        public UCCurrency PriceCurrency;

        public override DialogNames DialogName => DialogNames.UncleMaxCooking;

        public override void AutoGetComponents()
        {
            FollowObject = GetComponentInChildren<UIFollowObject>();
            Detail = GetComponentInChildren<UICookingDetails>();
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
                // When param is given, param[0] is taken as the floaty-text anchor.
                m_floatyPoint = (Transform)param[0];
            }

            if (MyCurrency != null)
            {
                MyCurrency.RefreshText();
            }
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

            Refresh();

            {
                // Punches the icon of the newly selected tier after the refresh.
                PunchScale1RewindCookingIcon();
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

        protected override void Decide()
        {
            // Example: affinity 1 allows indices 0 and 1. Index 2 only punches its grey icon and
            // returns without charging.
            bool check = _selectedIndex <= _affinity;
            if (!check)
            {
                PunchScale1RewindCookingGreyIcon();
                return;
            }

            // Example: base 10 and additional 5 at index 2 cost 20 gems.
            int price = (m_price + (m_additionalPrice * _selectedIndex));
            if (!TryUseCurrency(price))
            {
                return;
            }

            UseCurrency(price);
            RefreshCurrency();

            AddCookingBuff();
            PunchScale1RewindCookingIcon();

            // Once the purchase is made, the stored pick is unregistered.
            GameApp.data.cooking.UnregisterPickedCooking();
            // The grey overlays are redrawn on the same 0.3-second delay as the close.
            CoroutineNextTimer(0.3f, SetCookingGreyIcons);
            Close(0.3f);

            // Setting _isDecided stops LateUpdate from reading input while the close delay runs.
            _isDecided = true;
            _isSuccessed = true;
        }

        /// <summary> 일부 값만 수정한 후 리프레시 해야할 때 사용 </summary>
        public void Refresh()
        {
            RefreshCurrency();
            RefreshArrow();
            RefreshDetails();
            // Fixes the four tiers as indices 0..3, and MaxIndex as 3 for MoveRight.
            SetTierRange();
            SetCookingIcons();
            SetCookingGreyIcons();
            MoveLayout();
        }

        protected void MoveLayout()
        {
            if (GridLayoutGroup != null)
            {
                // Indexes m_positions by selection. The tween takes LAYOUT_MOVE_DURATION seconds.
                var targetPosition = m_positions[_selectedIndex];
                if (GridLayoutGroup.transform != null)
                {
                    GridLayoutGroup.transform.DOLocalMove(targetPosition, LAYOUT_MOVE_DURATION);
                }
            }
        }

        public void SetAffinity(int affinity)
        {
            _affinity = affinity;
        }

        public void SetPrice(int price, int additionalPrice)
        {
            m_price = price;
            m_additionalPrice = additionalPrice;
        }

        public void LoadCooking()
        {
            int tier;
            int count;
            // Always four tiers, with tier number i + 1 for slot i.
            cookingTIDs = new int[4];
            cookingTierBuff.Clear();

            CookingAssetData assetDataCloned = AssetManager.GetCookingAssetDataClone();
            int[] pickedCookingTIDs = assetDataCloned.PickCookingTIDs();

            for (int i = 0; i < 4; i++)
            {
                tier = i + 1;

                // A slot reported as registered reuses its stored TID and buffs instead of taking
                // a new pick.
                if (GameApp.data.cooking.CheckRegisteredPickedCooking(i))
                {
                    Data.Game.XCooking cooking = GameApp.data.cooking.GetPickedCookingBuffs(i);
                    cookingTIDs[i] = cooking.CookingTID;
                    cookingTierBuff.AddRange(i, cooking.CookingBuffs);
                }
                else
                {
                    cookingTIDs[i] = pickedCookingTIDs[i];
                    // Buff count grows with tier but is capped at 3. Tier 1 gets 1 buff, tier 2
                    // gets 2, and tiers 3 and 4 get 3.
                    count = Mathf.Min(tier, 3);
                    int[] pickedCookingBuffs = assetDataCloned.PickBuffs(tier, count);

                    cookingTierBuff.AddRange(i, pickedCookingBuffs);
                    // Stores the fresh pick, so the registration check above sees this slot on a
                    // later load.
                    GameApp.data.cooking.RegisterPickedCooking(cookingTIDs[i], pickedCookingBuffs);
                }
            }
        }

        private void RefreshCurrency()
        {
            if (PriceCurrency != null)
            {
                int price = (m_price + (m_additionalPrice * _selectedIndex));
                PriceCurrency.Value = price;
                PriceCurrency.RefreshText();
                PriceCurrency.ActivateIcon();

                // Red if the gems cannot cover the price or the tier is above affinity. White only
                // when both checks pass.
                if (!GameApp.data.currency.TryUse(CurrencyNames.Gem, price))
                {
                    PriceCurrency.SetTextColor(Color.red);
                    return;
                }

                if (_selectedIndex > _affinity)
                {
                    PriceCurrency.SetTextColor(Color.red);
                    return;
                }

                PriceCurrency.SetTextColor(Color.white);
            }
        }

        private void RefreshArrow()
        {
            if (LeftArrow != null)
            {
                // Arrows hide at the ends of the 0..3 tier range.
                LeftArrow.SetActive(_selectedIndex > minTier);
            }

            if (RightArrow != null)
            {
                RightArrow.SetActive(_selectedIndex < maxTier);
            }
        }

        private void RefreshDetails()
        {
            if (Detail != null)
            {
                int tid = cookingTIDs[_selectedIndex];
                var value = cookingTierBuff[_selectedIndex];
                // The tier index itself is passed as the cooking level.
                int cookingLv = _selectedIndex;

                Detail.Setup(tid, value, cookingLv, _affinity);
            }
        }

        private void SetTierRange()
        {
            minTier = 0;
            maxTier = 3;
            MaxIndex = 3;
        }

        private void SetCookingIcons()
        {
            for (int i = 0; i < CookingIcons.Length; i++)
            {
                if (i < cookingTIDs.Length)
                {
                    Sprite icon = SpriteEx.GetCookingIconSprite(cookingTIDs[i]);

                    if (icon != null)
                    {
                        CookingIcons[i].SetSprite(icon);
                        // The grey overlay uses the same sprite as the normal icon. A null sprite
                        // leaves both unchanged.
                        CookingGreyIcons[i].SetSprite(icon);
                    }
                }
            }
        }

        private void SetCookingGreyIcons()
        {
            for (int i = 0; i < CookingIcons.Length; i++)
            {
                // Tiers above affinity are always greyed out. Within affinity, every tier but the
                // selected one is greyed. Example: affinity 1 with index 0 selected greys 1, 2 and
                // 3.
                if (i > _affinity)
                {
                    CookingGreyIcons[i].SetActive(true);
                }
                else
                {
                    CookingGreyIcons[i].SetActive(i != _selectedIndex);
                }
            }
        }

        private bool TryUseCurrency(int price)
        {
            return GameApp.data.currency.TryUse(CurrencyNames.Gem, price);
        }

        private void UseCurrency(int price)
        {
            GameApp.data.currency.Use(CurrencyNames.Gem, price);
        }

        private void AddCookingBuff()
        {
            // Only runs when the map has a buff list for the selected tier.
            if (cookingTierBuff.ContainsKey(_selectedIndex))
            {
                var buffTIDs = cookingTierBuff[_selectedIndex];
                for (int i = 0; i < buffTIDs.Count; i++)
                {
                    int buffTID = buffTIDs[i];
                    GameApp.data.cooking.AddBuff(buffTID);
                }

                int level = _selectedIndex;
                // Besides the tier's buffs, a Cooking_Heal buff is added with the tier index as
                // its level.
                CharacterManager.playerCharacter.buffSystem.Insert(BuffNames.Cooking_Heal, 1, level);
                GameApp.data.cooking.RegisterPurchasedCooking();
            }
        }

        private void PunchScale1RewindCookingIcon()
        {
            CookingIcons[_selectedIndex].PunchScale1Rewind();
        }

        private void PunchScale1RewindCookingGreyIcon()
        {
            CookingGreyIcons[_selectedIndex].PunchScale1Rewind();
        }
    }
}
