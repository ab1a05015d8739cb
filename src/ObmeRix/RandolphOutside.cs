/*
 * Drives an NPC that offers up to three elixirs in a linked ShopGearGroup and keeps the offer in
 * GamePrefs until the stage changes. On Spawn the candidates are loaded from prefs or rolled by
 * affinity, written back to prefs and handed to the shop group. The gears stay inactive until the
 * tutorial is done and no purchase has been recorded. Operate rerolls the candidates, activates
 * the gears and hides the prompt, and OnOperateShopGear records the purchase. Any stage move
 * deletes the stored candidates and the purchase flag, so the next visit rolls a fresh offer.
 */
using UnityEngine;
using Doozy.Engine;
using DG.Tweening;
using UnityEngine.UI;

namespace ObmeRix
{
    public class RandolphOutside : NPC
    {
        public ShopGearGroup LinkedShopGearGroup;

        /// <summary>
        /// One entry per grade slot; index 0 to 2 matches the pref keys suffixed 1 to 3, and None
        /// marks a slot above the current affinity.
        /// </summary>
        private GearNames[] _gearCandidates;
        /// <summary>
        /// Set once the gears are activated, after which the interaction prompt is no longer
        /// offered.
        /// </summary>
        private bool _isActivateGear;

        /// <summary>
        /// Pref keys are built from this prefix plus the slot number 1 to 3.
        /// </summary>
        private const string RANDOLPH_ELIXIRES = "Randolph_Elixires";
        private const string RANDOLPH_ELIXIRES_PURCHASED = "Randolph_Elixires_Purchased";
        private const int RANDOLPH_ELIXIRES_COUNT = 3;

        public override void AutoGetComponents()
        {
            LinkedShopGearGroup = GetComponentInChildren<ShopGearGroup>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // Every way of leaving the stage is routed to OnMoveStage so the stored offer is
            // cleared.
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMoveStage);
            GlobalEvent<int>.Register(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveStage);
            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveStage);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_PREV_STAGE, OnMoveStage);
            GlobalEvent<int>.Unregister(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, OnMoveStage);
            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_BONUS_STAGE, OnMoveStage);
        }

        private void OnMoveStage()
        {
            UnregisterGamePref();
        }

        /// <summary>
        /// Overload that matches the int-carrying custom stage event; the stage id is not needed.
        /// </summary>
        private void OnMoveStage(int stageTID)
        {
            UnregisterGamePref();
        }

        public override bool TrySpawn()
        {
            // The NPC appears only once an affinity entry exists for its TID.
            if (GameApp.data.affinity.ContainsKey(TID) == false)
            {
                return false;
            }

            return base.TrySpawn();
        }

        public override void Spawn()
        {
            base.Spawn();

            // Order matters: the candidates must be loaded before RegisterRandolphElixires writes
            // them to prefs and before SetCandidateGears passes them on, because both read
            // _gearCandidates.
            LoadRandolphElixires();
            RegisterRandolphElixires();
            SetCandidateGears();

            if (TrySpawnExclamation())
            {
                SpawnExclamation();
            }

            // A recorded purchase keeps the gears off for the rest of the stage; otherwise they
            // switch on only after the tutorial is complete.
            if (GamePrefs.GetBool(RANDOLPH_ELIXIRES_PURCHASED))
            {
                DeactiveGears();
            }
            else
            {
                if (!CheckCompleteTutorial())
                {
                    DeactiveGears();
                }
                else
                {
                    Operate();
                }
            }
        }

        protected override void OnCloseTalkbox()
        {
            // While the tutorial is incomplete, closing the talk box is what opens the shop; after
            // that, closing it adds nothing here.
            if (!CheckCompleteTutorial())
            {
                DespawnExclamation();
                Operate();
            }

            base.OnCloseTalkbox();
        }

        public override bool TryOperate()
        {
            if (LinkedShopGearGroup != null)
            {
                // Operating needs a linked shop group that still reports settable gears; without a
                // group it fails.
                if (LinkedShopGearGroup.CheckSettingGears() == false)
                {
                    return false;
                }

                return base.TryOperate();
            }

            return false;
        }

        public override void Operate()
        {
            base.Operate();

            // Rerolls and overwrites _gearCandidates before the gears are set up and activated.
            PickCandidateGears();
            ActivateGears();
            DespawnInteraction();
        }

        //-------------------------------------------------------------

        public override bool TrySpawnInteraction()
        {
            if (CheckCompleteTutorial() == false)
            {
                return false;
            }

            if (GamePrefs.GetBool(RANDOLPH_ELIXIRES_PURCHASED))
            {
                return false;
            }

            // Offered only while the gears are not yet active, so after Operate runs the prompt
            // stays hidden.
            bool isPossibleOpen = _isActivateGear == false && base.TrySpawnInteraction();
            return isPossibleOpen;
        }

        //-------------------------------------------------------------
        //  Shop
        //-------------------------------------------------------------

        // 후보 아이템
        private void PickCandidateGears()
        {
            int affinity = GameApp.data.affinity.FindAffinity(TID);

            var gearDeck = new GearDeck()
            {
                GearType = GearTypes.Elixir
            };

            _gearCandidates = new GearNames[3];

            // Affinity 3 fills Normal, Rare and Epic. Affinity 2 fills Normal and Rare and sets
            // the third slot to None. Affinity 1 fills Normal only. Any other affinity leaves the
            // new array at its default values.
            if (affinity == 3)
            {
                gearDeck.GradeName = GradeNames.Normal;
                _gearCandidates[0] = gearDeck.PickCandidateName();

                gearDeck.GradeName = GradeNames.Rare;
                _gearCandidates[1] = gearDeck.PickCandidateName();

                gearDeck.GradeName = GradeNames.Epic;
                _gearCandidates[2] = gearDeck.PickCandidateName();
            }
            else if (affinity == 2)
            {
                gearDeck.GradeName = GradeNames.Normal;
                _gearCandidates[0] = gearDeck.PickCandidateName();

                gearDeck.GradeName = GradeNames.Rare;
                _gearCandidates[1] = gearDeck.PickCandidateName();

                _gearCandidates[2] = GearNames.None;
            }
            else if (affinity == 1)
            {
                gearDeck.GradeName = GradeNames.Normal;
                _gearCandidates[0] = gearDeck.PickCandidateName();
                _gearCandidates[1] = GearNames.None;
                _gearCandidates[2] = GearNames.None;
            }
        }

        private void SetCandidateGears()
        {
            if (LinkedShopGearGroup != null)
            {
                // Skipped when the candidates were never built, so the group keeps whatever it
                // had.
                if (_gearCandidates != null)
                {
                    LinkedShopGearGroup.SetCandidates(_gearCandidates);
                }
            }
        }

        private void ActivateGears()
        {
            if (LinkedShopGearGroup != null)
            {
                LinkedShopGearGroup.SetupGears();
                LinkedShopGearGroup.ActivateGears();
                // The flag is set only when a group exists, so without one TrySpawnInteraction
                // keeps allowing the prompt.
                _isActivateGear = true;
            }
        }

        private void DeactiveGears()
        {
            if (LinkedShopGearGroup != null)
            {
                LinkedShopGearGroup.DeactiveGears();
            }
        }

        // 후보 아이템 
        private void LoadRandolphElixires()
        {
            _gearCandidates = new GearNames[3];
            int affinity = GameApp.data.affinity.FindAffinity(TID);

            var gearDeck = new GearDeck()
            {
                GearType = GearTypes.Elixir
            };

            int gradeIdx;
            string prefsKey;

            // Example: affinity 2 with no stored keys rolls slots 0 and 1 with the grades
            // converted from 1 and 2, and sets slot 2 to None. A stored key always wins, so an
            // offer rolled earlier in the stage is reused even if affinity has changed.
            for (int i = 0; i < RANDOLPH_ELIXIRES_COUNT; i++)
            {
                gradeIdx = i + 1;

                prefsKey = RANDOLPH_ELIXIRES + gradeIdx.ToString();
                if (GamePrefs.HasKey(prefsKey))
                {
                    _gearCandidates[i] = GetRandolphElixirInPref(prefsKey);
                }
                else
                {
                    if (i + 1 <= affinity)
                    {
                        gearDeck.GradeName = BitConvert.IntToEnum32<GradeNames>(gradeIdx);
                        _gearCandidates[i] = gearDeck.PickCandidateName();
                    }
                    else
                    {
                        _gearCandidates[i] = GearNames.None;
                    }
                }
            }
        }

        private GearNames GetRandolphElixirInPref(string prefsKey)
        {
            // Converts the stored int back to GearNames; the caller checks HasKey first, so the
            // default argument does not normally apply.
            return BitConvert.IntToEnum32<GearNames>(GamePrefs.GetInt(prefsKey, 0));
        }

        //-------------------------------------------------------------

        public void OnOperateShopGear()
        {
            RegisterRandolphDronePurchased();
        }

        //-------------------------------------------------------------
        //  Game Prefs
        //-------------------------------------------------------------

        private void RegisterRandolphDronePurchased()
        {
            // This flag is what Spawn and TrySpawnInteraction check to keep the shop closed after
            // a purchase.
            GamePrefs.SetBool(RANDOLPH_ELIXIRES_PURCHASED, true);
            GamePrefs.AddLocalKey(RANDOLPH_ELIXIRES_PURCHASED);
        }

        private void RegisterRandolphElixires()
        {
            for (int i = 0; i < RANDOLPH_ELIXIRES_COUNT; i++)
            {
                // Writes every slot, including None, so the next Spawn in the same stage reads
                // back the exact offer instead of rolling a new one.
                GamePrefs.SetInt(RANDOLPH_ELIXIRES + (i + 1).ToString(), BitConvert.Enum32ToInt<GearNames>(_gearCandidates[i]));
                GamePrefs.AddLocalKey(RANDOLPH_ELIXIRES + (i + 1).ToString());
            }
        }

        public override void UnregisterGamePref()
        {
            for (int i = 0; i < RANDOLPH_ELIXIRES_COUNT; i++)
            {
                // Removes all three slot keys and the purchase flag, so LoadRandolphElixires rolls
                // again and the shop can reopen.
                GamePrefs.Delete(RANDOLPH_ELIXIRES + (i + 1).ToString());
            }

            GamePrefs.Delete(RANDOLPH_ELIXIRES_PURCHASED);
        }

    }
}
