/*
 * Presents one gear for sale in a shop slot and sells it to the player. Setup stores the gear name
 * and loads its grade, price and currency from gear data, unless a custom currency overrides the
 * price. Activate shows the icon, grade panel and price tag and makes the slot buyable again.
 * Player sensor entry and exit show or remove a details panel and notify the owning ShopGearGroup.
 * Lock and Unlock gate the sensor once the slot is active. Operate charges the discounted price
 * only after the gear was applied, added or upgraded, then fades the slot and, for single-use
 * groups, deactivates the whole group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix
{
    public class ShopGear : MapObject
    {
        public XSpriteRenderer Panel;
        public XSpriteRenderer LockIcon;

        public ShopGearGroup GearGroup;

        public Transform UIDetailPoint;

        public int Index;
        /// <summary>
        /// Set on sensor enter and cleared on exit. ShopGearGroup.Exit reads it across all slots.
        /// </summary>
        public bool IsInPlayer;

        public CurrencyNames CustomCurrency;
        /// <summary>
        /// Used only when CustomCurrency is not None, and then it replaces the data price.
        /// </summary>
        public int CustomPrice;

        /// <summary>
        /// Flat amount subtracted before the rate is applied; see GetPrice.
        /// </summary>
        private int _discountPrice;
        private float _discountRate;

        /// <summary>
        /// Set by Activate. Lock and Unlock change the sensor and lock icon only while it is true.
        /// </summary>
        private bool _isActive;

        private GearNames _gearName;
        private GradeNames _grade;

        private UI.UIGearDetails UIDetails;
        private UI.UIRiskGearDetails UIRiskDetails;

        public GearNames GearName
        {
            get
            {
                return _gearName;
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public override void AutoGetComponents()
        {
            Panel = ComponentEx.FindComponent<XSpriteRenderer>(this, "Panel");
            LockIcon = ComponentEx.FindComponent<XSpriteRenderer>(this, "Lock");

            GearGroup = ComponentEx.FindFirstParentCompnent<ShopGearGroup>(this);
            UIDetailPoint = transform.Find("UIDetailPoint");
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The panel starts invisible. RendererHitEffect raises it to full alpha on Activate or
            // player entry.
            SetPanelAlpha(0f);
        }

        //----------------------------------------------------------------------------------------------------------------------

        public void Setup(GearNames gearName)
        {
            _gearName = gearName;
            LoadGearData();
        }

        private void LoadGearData()
        {
            Data.GearData gearData
                = Data.JsonDataManager.FindGearDataClone(_gearName);

            // With no data found, grade, price and currency keep their previous values.
            if (gearData != null)
            {
                _grade = gearData.Grade;

                // A custom currency wins over the data price and currency, and the early return
                // skips the data price.
                if (CustomCurrency != CurrencyNames.None)
                {
                    Price = CustomPrice;
                    Currency = CustomCurrency;
                    return;
                }

                Price = gearData.Price;
                Currency = gearData.Currency;
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public bool TryActivate()
        {
            // A slot counts as activatable only if Setup gave it a gear. ShopGearGroup deactivates
            // slots where this is false.
            return _gearName != GearNames.None;
        }

        public void Activate()
        {
            // The price tag is computed here. Discounts set later change the charge in Operate but
            // not the tag already shown.
            SpawnPriceInteraction();

            UpdateSprite();
            UpdatePanelSprite();
            PunchScale1Rewind();
            RendererHitEffect();

            // Clears the purchased state so a reused slot can be bought again.
            _isOperated = false;
            _isActive = true;
        }

        public void Deactivate()
        {
            LockSensor();

            if (_renderer != null)
            {
                _renderer.SetSprite(null);
            }

            SetPanelAlpha(0f);
            DespawnPriceInteraction();
        }

        private void UpdateSprite()
        {
            Sprite iconSprite = ResourcesManager.LoadSprite(SpriteEx.GetGearIconName(_gearName));
            if (_renderer != null)
            {
                _renderer.SetSprite(iconSprite);
            }
        }

        private void UpdatePanelSprite()
        {
            Sprite panelSprite = SpriteEx.GetGearPanelFrame(_grade);
            if (panelSprite != null && Panel != null)
            {
                Panel.SetSprite(panelSprite);
            }
        }

        private void RendererHitEffect()
        {
            if (_renderer != null)
            {
                _renderer.SetAlpha(1f);
                _renderer.StartHitEffect(0.1f);
            }

            SetPanelAlpha(1f);
            if (Panel != null)
            {
                Panel.StartHitEffect(0.1f);
            }
        }

        private void SetPanelAlpha(float alpha)
        {
            if (Panel != null)
            {
                Panel.SetAlpha(alpha);
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            IsInPlayer = true;

            RendererHitEffect();
            SpawnUIDetails();
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();

            // Cleared before GearGroup.Exit so this slot no longer counts as occupied when the
            // group checks whether the player has left every slot.
            IsInPlayer = false;
            GearGroup.Exit();
            DespawnUIDetails();
        }

        public override void Lock()
        {
            base.Lock();

            if (_isActive)
            {
                LockSensor();
                ActivateLockIcon();
            }

            // The price tag is removed on every Lock, active or not. Unlock does not bring it
            // back; Activate is what spawns it.
            DespawnPriceInteraction();
        }

        public override void Unlock()
        {
            base.Unlock();

            if (_isActive)
            {
                UnlockSensor();
                DeactivateLockIcon();
            }
        }

        private void ActivateLockIcon()
        {
            if (LockIcon != null)
            {
                LockIcon.SetActive(true);
            }
        }

        private void DeactivateLockIcon()
        {
            if (LockIcon != null)
            {
                LockIcon.SetActive(false);
            }
        }

        public void LockSensor()
        {
            if (_sensor != null)
            {
                _sensor.Lock();
            }
        }

        public void UnlockSensor()
        {
            if (_sensor != null)
            {
                _sensor.Unlock();
            }
        }

        public void SetDiscountPrice(int price)
        {
            _discountPrice = price;
        }

        public void SetDiscountRate(float rate)
        {
            _discountRate = rate;
        }

        protected override int GetPrice()
        {
            // Flat discount first, then the rate, then rounding. Example: Price 100, discount 10
            // and rate 0.2 give (100 - 10) * 0.8 = 72.
            return Mathf.RoundToInt((Price - _discountPrice) * (1f - _discountRate));
        }

        private void SpawnPriceInteraction()
        {
            if (_sensor != null)
            {
                int price = GetPrice();
                _sensor.SpawnPriceInteraction(Currency, price);
            }
        }

        private void DespawnPriceInteraction()
        {
            if (_sensor != null)
            {
                _sensor.DespawnPriceInteraction();
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public override void Operate()
        {
            if (IsOperated)
            {
                return;
            }

            int price = GetPrice();

            // When the currency check fails, the price tag plays its press feedback and nothing
            // else happens.
            if (!GameApp.data.currency.TryUseWithUI(Currency, price))
            {
                if (_sensor != null)
                {
                    _sensor.PressPriceInteraction();
                }

                return;
            }

            Data.GearData gearData = Data.JsonDataManager.FindGearDataClone(_gearName);

            // A negative MaxLevel sends PLAYER_GEAR_APPLIED with the TID instead of adding the
            // gear to the owned list.
            if (gearData.MaxLevel < 0)
            {
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_APPLIED, gearData.TID);
            }
            else if (GameApp.data.gear.TryAdd(gearData.TID))
            {
                // A newly added gear is announced at level 1.
                GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _gearName, 1);
                GameApp.data.gear.Add(_gearName);
            }
            else if (GameApp.data.gear.TryUpgrade(gearData.TID))
            {
                Data.Game.XGear gear = GameApp.data.gear.Find(_gearName);
                // The notice is sent before Upgrade, so gear.Level + 1 is the level the upgrade
                // leads to.
                GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _gearName, gear.Level + 1);
                GameApp.data.gear.Upgrade(_gearName);
            }
            else
            {
                // A gear that can be neither added nor upgraded shows the max-level warning and
                // returns before Use is called.
                SpawnFloatyWarningText();
                return;
            }

            // Use is reached only after one of the grant branches succeeded.
            GameApp.data.currency.Use(Currency, price);

            base.Operate();

            // Called directly so the details panel closes and the group's exit check runs, even
            // though the player is still inside the sensor.
            OnExitPlayerSensor();
            FadeOut();
            PunchScale1RewindOfRenderer();

            // 그룹 기어를 모두 비활성화
            if (GearGroup.UseOnce)
            {
                GearGroup.DeactiveGears();
            }
        }

        private void SpawnFloatyWarningText()
        {
            if (CharacterManager.playerCharacter != null && CharacterManager.playerCharacter.floatyTextManager != null)
            {
                CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyWarningText(WarningTypes.GearMaxLevel);
            }
        }

        private void SpawnUIDetails()
        {
            if (_gearName != GearNames.None)
            {
                // Risk-grade gears get the risk details panel and every other grade gets the
                // standard one. A gear name of None spawns neither.
                if (_grade == GradeNames.Risk)
                {
                    UIRiskDetails = ResourcesManager.SpawnRiskGearDetails(_gearName, UIDetailPoint);
                    UIRiskDetails.Setup(_gearName);
                }
                else
                {
                    UIDetails = ResourcesManager.SpawnGearDetails(UIDetailPoint);
                    UIDetails.Setup(_gearName, gradeName: _grade, isSelected: true, isDoubleLevelUp: false);
                }
            }
        }

        private void DespawnUIDetails()
        {
            // Each reference is cleared after Despawn, so a second call does nothing.
            if (UIDetails != null)
            {
                UIDetails.Despawn();
                UIDetails = null;
            }

            if (UIRiskDetails != null)
            {
                UIRiskDetails.Despawn();
                UIRiskDetails = null;
            }
        }

        private void FadeOut()
        {
            if (Panel != null)
            {
                Panel.FadeOut(1, 0.5f);
            }

            if (_renderer != null)
            {
                _renderer.FadeOut(1, 0.5f);
            }
        }

        private void PunchScale1RewindOfRenderer()
        {
            if (_renderer != null)
            {
                _renderer.PunchScale1Rewind();
            }
        }
    }
}
