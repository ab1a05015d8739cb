/*
 * Shows the HUD's currency widgets for the stage being played. All serialized widgets start hidden
 * in OnStart. Each STAGE_STARTED event looks up the current stage's asset and picks a name list:
 * the in-game list for in-game stage, boss and shop types, the out-game list otherwise. It then
 * switches on and refreshes the widget for each listed name. Widgets are matched by their Name
 * field, so a listed currency with no widget is skipped.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class HUDCurrency : XBehaviour
    {
        /// <summary>
        /// Widgets searched by SetCurrencyActive; each entry must be non-null, since DeactiveAll
        /// and SetCurrencyActive dereference the elements directly.
        /// </summary>
        [SerializeField]
        private List<UCCurrency> Currencies = new List<UCCurrency>();

        private CurrencyNames[] allCurrenyNames;
        // 인게임
        private CurrencyNames[] ingameCurrenyNames = new CurrencyNames[]
        {
            CurrencyNames.Gem,
            CurrencyNames.Rose,
            CurrencyNames.Coin,
            CurrencyNames.Chip,
            CurrencyNames.Cube,
        };
        // 아웃게임
        private CurrencyNames[] outgameCurrenyNames = new CurrencyNames[]
        {
            CurrencyNames.Gem,
            CurrencyNames.Rose,
            CurrencyNames.Coin,
            CurrencyNames.Chip,
            CurrencyNames.Cube,
        };

        protected override void OnStart()
        {
            base.OnStart();

            DeactiveAll();
        }

        #region EventHandler
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
        }

        /// <summary>
        /// A missing stage asset logs an error and leaves the visible set unchanged. This handler
        /// only turns widgets on, so one shown for an earlier stage stays shown.
        /// </summary>
        private void OnStageStarted()
        {
            StageAsset stageAsset = AssetManager.GetStageAsset(GameApp.data.stage.CurrentStageTID);
            if (stageAsset == null)
            {
                Log.Error("failed to find stage asset. {0}", GameApp.data.stage.CurrentStageName);
                return;
            }

            StageTypes stageType = stageAsset.Data.StageType;
            switch (stageType)
            {
                case StageTypes.IngameStage:
                case StageTypes.IngameStageBoss:
                case StageTypes.IngameShop:
                    for (int i = 0; i < ingameCurrenyNames.Length; i++)
                    {
                        SetCurrencyActive(ingameCurrenyNames[i], true);
                    }
                    break;
                default:
                    for (int i = 0; i < outgameCurrenyNames.Length; i++)
                    {
                        SetCurrencyActive(outgameCurrenyNames[i], true);
                    }
                    break;
            }
        }
        #endregion EventHandler

        private void DeactiveAll()
        {
            if (Currencies is not null)
            {
                for (int i = 0; i < Currencies.Count; i++)
                {
                    Currencies[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Acts on the first widget whose Name matches and stops there, so duplicates after it are
        /// untouched. Text is refreshed only when showing: for example, Coin with true activates
        /// and refreshes the first Coin widget.
        /// </summary>
        private void SetCurrencyActive(CurrencyNames currencyName, bool value)
        {
            for (int i = 0; i < Currencies.Count; i++)
            {
                if (Currencies[i].Name == currencyName)
                {
                    Currencies[i].gameObject.SetActive(value);
                    if (!value)
                    {
                        break;
                    }

                    Currencies[i].RefreshText();
                    break;
                }
            }
        }
    }
}
