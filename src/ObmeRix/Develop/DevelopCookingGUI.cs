/*
 * Rolls a set of cooking offers, one per tier, shows each offer's heal and buff text, and applies
 * an offer to the player when bought. Offers are rolled lazily when the window is first shown and
 * kept in cookingTIDs and tierBuffs until Refresh clears and rerolls them; buyingTier records
 * which tiers were bought in the current roll. ShowWindow relies on the data already being loaded,
 * and one tier index is shared by cookingTIDs, the tierBuffs keys and the heal level, so preview
 * and purchase agree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopCookingGUI : XDevelopGUI
    {
        /// <summary>
        /// Maps tier index 0 to 3 to the buff TIDs offered for that tier.
        /// </summary>
        private readonly MultiMap<int, int> tierBuffs = new MultiMap<int, int>();
        private readonly List<int> buyingTier = new List<int>();
        private readonly StringBuilder stringBuilder = new StringBuilder();
        private CookingAssetData Data;
        private int[] cookingTIDs;

        protected override DevelopGUINames Name
        {
            get { return DevelopGUINames.Cooking; }
        }

        protected override void OnSwitch()
        {
            base.OnSwitch();

            // Loads only when opening with nothing loaded yet, so hiding and reopening the window
            // keeps the same roll.
            if (isShow && !CheckLoaded())
            {
                LoadCookingData();
            }
        }

        private bool CheckLoaded()
        {
            return cookingTIDs != null;
        }

        private void LoadCookingData()
        {
            // Works on a clone from the asset manager; if none is returned nothing is loaded and
            // CheckLoaded stays false.
            Data = AssetManager.GetCookingAssetDataClone();
            if (Data != null)
            {
                if (cookingTIDs == null)
                {
                    cookingTIDs = Data.PickCookingTIDs();
                }

                // Tier index 0 takes the result of PickBuffs(1, 1) and index 3 that of
                // PickBuffs(4, 3); the empty check keeps an existing roll.
                if (tierBuffs.Count == 0)
                {
                    int[] buffTIDs1 = Data.PickBuffs(1, 1);
                    int[] buffTIDs2 = Data.PickBuffs(2, 2);
                    int[] buffTIDs3 = Data.PickBuffs(3, 3);
                    int[] buffTIDs4 = Data.PickBuffs(4, 3);
                    tierBuffs.AddRange(0, buffTIDs1);
                    tierBuffs.AddRange(1, buffTIDs2);
                    tierBuffs.AddRange(2, buffTIDs3);
                    tierBuffs.AddRange(3, buffTIDs4);
                }
            }
        }

        private void ClearCookingData()
        {
            cookingTIDs = null;
            tierBuffs.Clear();
            buyingTier.Clear();
        }

        /// <summary>
        /// Clearing first is needed because LoadCookingData keeps existing cookingTIDs and
        /// tierBuffs; clearing buyingTier also brings back every buy button.
        /// </summary>
        private void RefreshCookingData()
        {
            ClearCookingData();
            LoadCookingData();
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            for (int i = 0; i < cookingTIDs.Length; ++i)
            {
                GUILayout.BeginVertical("Box");
                {
                    ShowCooking(i);
                    ShowBuyButton(i);
                }
                GUILayout.EndVertical();
            }
            ShowRefreshButton();
            GUILayout.BeginVertical("Box");
            {
                ShowMyCooking();
            }
            GUILayout.EndVertical();
            GUILayout.EndScrollView();
        }

        private void ShowCooking(int tier)
        {
            // The displayed tier is one-based: index 0 is labelled Tier 1.
            string cookingName = string.Format("{0} (Tier {1})", StringGetter.GetCookingName(cookingTIDs[tier]), tier + 1);
            TitleLabel(cookingName);

            stringBuilder.Clear();
            AddHealContent(tier);
            AddBuffContent(tier);
            ContentLabel(stringBuilder.ToString());
        }

        private void AddHealContent(int tier)
        {
            // Uses level 1 and tier + 1, the same arguments BuyCooking passes to
            // buffSystem.Insert, so the previewed heal matches what is applied.
            float damage = BuffEx.GetBuffDamage(BuffNames.Cooking_Heal, 1, tier + 1);
            string healString = StringGetter.GetCookingDesc(BuffNames.Cooking_Heal, damage);
            stringBuilder.AppendLine(healString);
        }

        private void AddBuffContent(int tier)
        {
            IList<int> list = tierBuffs[tier];
            stringBuilder.Append(CookingEx.GetCookingDesc(list));
        }

        private void ShowBuyButton(int tier)
        {
            if (!buyingTier.Contains(tier))
            {
                Button("구매", tier, BuyCooking);
            }
            else
            {
                ContentLabel("- 획득한 음식 -".ToErrorString());
            }
        }

        private void BuyCooking(int tier)
        {
            // Tiers with no rolled buffs are ignored.
            if (!tierBuffs.ContainsKey(tier))
            {
                return;
            }

            IList<int> list = tierBuffs[tier];
            for (int i = 0; i < list.Count; i++)
            {
                int tid = list[i];
                GameApp.data.cooking.AddBuff(tid);
            }

            CharacterManager.playerCharacter.buffSystem.Insert(BuffNames.Cooking_Heal, 1, tier + 1);
            GameApp.data.cooking.RegisterPurchasedCooking();
            // Marks the tier bought so ShowBuyButton replaces its button with a label until the
            // next refresh.
            buyingTier.Add(tier);
        }

        private void ShowRefreshButton()
        {
            Button("갱신", RefreshCookingData);
        }

        private void ShowMyCooking()
        {
            TitleLabel("소지한 음식 버프");

            XCookingBuff[] buffs = GameApp.data.cooking.GetCookingBuffs();
            // The heading is still drawn when there are no buffs to list.
            if (buffs == null || buffs.Length == 0)
            {
                return;
            }

            for (int i = 0; i < buffs.Length; ++i)
            {
                string cookingName = buffs[i].TID.IntToEnum32<BuffNames>().ToSelectString();
                string levelString = StringGetter.GetColorLevel(buffs[i].Level);
                ContentLabel(string.Format("{0} ({1})", cookingName, levelString));
            }
        }

    }
}
