/*
 * Delivery map object that offers a cooked dish with a tier and buffs. The dish is chosen when the
 * details UI is first shown. Tier, TID and buffs are saved in GamePrefs, and a saved dish is
 * reloaded instead of choosing again. Operating may raise the stage danger level, sets the dish
 * icon, heals, applies the buffs, removes the details and deletes the saved keys. Moving to the
 * next or bonus stage also deletes the saved keys, so a new delivery picks again.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>아저씨 맥스의 배달</summary>
    public class UncleMaxDelivery : MapObject
    {
        /// <summary>
        /// Base chance of a danger-level increase, added to the player's RiskLevelUpChance stat
        /// before the roll.
        /// </summary>
        [Range(0f, 1f)]
        public float RiskLevelUpChance = 0.7f;

        public XSpriteRenderer CookingIcon;
        public Transform DetailsPoint;

        /// <summary>
        /// Current dish: cookingTID, cookingBuffs and tier are set together by PickCooking or
        /// LoadCooking and mirrored in GamePrefs.
        /// </summary>
        private int cookingTID;
        private IList<int> cookingBuffs;
        private int tier;
        private UICookingDetails details;

        public override void AutoGetComponents()
        {
            DetailsPoint = this.FindComponent<Transform>("DetailsPoint");
            if (DetailsPoint == null)
            {
                // Falls back to this object's own transform when no child named "DetailsPoint"
                // exists.
                DetailsPoint = transform;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            Generate();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnStageMoved);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnStageMoved);
        }

        protected void OnStageMoved()
        {
            UnregisterCooking();
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            // Details are shown only before operating; afterwards entering and leaving do nothing
            // extra.
            if (!IsOperated)
            {
                SpawnCookingDetails();
            }
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();

            if (!IsOperated)
            {
                DespawnCookingDetails();
            }
        }

        public override void Operate()
        {
            // The danger roll happens before base.Operate, and so does the icon change.
            if (TryRiskLevelUp())
            {
                GameApp.data.stage.DangerLevelUp(1);
            }

            SetCookingIconSprite();

            base.Operate();

            HealCooking();

            AddCookingBuffs();

            DespawnCookingDetails();

            // Saved keys are removed last, after the buffs have been applied from the fields.
            UnregisterCooking();
        }

        private int PickCookingTier()
        {
            var current = AssetManager.GetCurrentStageAsset();

            // Chapters 1–2 give tier 2; 3–4 use RandomEx.Range(2, 4); 5–8 use RandomEx.Range(2,
            // 5); any other chapter gives 2.
            switch (current.Data.ChapterName)
            {
                case ChapterNames.Chapter1:
                case ChapterNames.Chapter2:
                    return 2;

                case ChapterNames.Chapter3:
                case ChapterNames.Chapter4:
                    return RandomEx.Range(2, 4);

                case ChapterNames.Chapter5:
                case ChapterNames.Chapter6:
                case ChapterNames.Chapter7:
                case ChapterNames.Chapter8:
                    return RandomEx.Range(2, 5);
            }

            return 2;
        }

        private void PickCooking()
        {
            // The tier key's presence is the only test for a saved dish, so a saved dish is
            // reloaded instead of picked again.
            if (!CheckRegisterCooking())
            {
                CookingAssetData assetData = AssetManager.GetCookingAssetDataClone();

                tier = PickCookingTier();
                cookingTID = assetData.PickCookingTID(tier);
                // Buff count is the tier clamped to 1–3: tier 2 gives 2 buffs, tier 4 gives 3.
                cookingBuffs = assetData.PickBuffs(tier, Mathf.Clamp(tier, 1, 3));

                RegisterCooking();
                return;
            }

            LoadCooking();
        }

        private bool CheckRegisterCooking()
        {
            return GamePrefs.HasKey("DeliveryCookingTier");
        }

        private void LoadCooking()
        {
            // The current field values are the defaults if a key is missing.
            tier = GamePrefs.GetInt("DeliveryCookingTier", tier);
            cookingTID = GamePrefs.GetInt("DeliveryCookingTID", cookingTID);

            cookingBuffs = new List<int>();
            // Reads indices 0–2 and skips absent keys, so fewer saved buffs load as a shorter
            // list.
            for (int i = 0; i < 3; i++)
            {
                string keyName = string.Format("DeliveryCookingBuff_{0}", i);
                if (GamePrefs.HasKey(keyName))
                {
                    cookingBuffs.Add(GamePrefs.GetInt(keyName, 0));
                }
            }
        }

        private void RegisterCooking()
        {
            GamePrefs.SetInt("DeliveryCookingTier", tier);
            GamePrefs.SetInt("DeliveryCookingTID", cookingTID);
            if (cookingBuffs != null)
            {
                // One key per buff, from DeliveryCookingBuff_0 upward.
                for (int i = 0; i < cookingBuffs.Count; i++)
                {
                    GamePrefs.SetInt(string.Format("DeliveryCookingBuff_{0}", i), cookingBuffs[i]);
                }
            }
        }

        private void UnregisterCooking()
        {
            GamePrefs.Delete("DeliveryCookingTier");
            GamePrefs.Delete("DeliveryCookingTID");
            if (cookingBuffs != null)
            {
                // Buff keys are deleted only for indices in the in-memory list.
                for (int i = 0; i < cookingBuffs.Count; i++)
                {
                    GamePrefs.Delete(string.Format("DeliveryCookingBuff_{0}", i));
                }
            }
        }

        private void AddCookingBuffs()
        {
            if (cookingBuffs != null)
            {
                for (int i = 0; i < cookingBuffs.Count; i++)
                {
                    GameApp.data.cooking.AddBuff(cookingBuffs[i]);
                }
            }
        }

        private void HealCooking()
        {
            if (CharacterManager.playerCharacter != null)
            {
                // The heal buff is inserted with the dish tier as its last argument.
                CharacterManager.playerCharacter.buffSystem.Insert(BuffNames.Cooking_Heal, 1, tier);
            }
        }

        protected bool TryRiskLevelUp()
        {
            // At maximum danger there is no roll at all.
            if (GameApp.data.stage.CheckDangerLevelMax())
            {
                return false;
            }

            float chance = RandomEx.GetFloatValue();
            float num = StatEx.FindPlayerValue(StatNames.RiskLevelUpChance);
            // A roll below the summed chance succeeds: 0.7 plus a stat of 0.1 gives 0.8, so a roll
            // of 0.75 raises the level.
            if (chance < RiskLevelUpChance + num)
            {
                return true;
            }

            return false;
        }

        private void SetCookingIconSprite()
        {
            Sprite sprite = SpriteEx.GetCookingIconSprite(cookingTID);
            if (sprite != null)
            {
                CookingIcon.SetSprite(sprite);
            }
        }

        private void SpawnCookingDetails()
        {
            if (details == null)
            {
                // The dish is chosen when the details first spawn, and existing details are kept
                // on later enters.
                details = ResourcesManager.SpawnCookingDetails(DetailsPoint);

                PickCooking();
                details.Setup(cookingTID, cookingBuffs, tier, 4);
            }
        }

        private void DespawnCookingDetails()
        {
            if (details != null)
            {
                ResourcesManager.Despawn(details.gameObject);
                details = null;
            }
        }
    }
}
