/*
 * Haley is an NPC that offers up to three drone gears through a child ShopGearGroup once her
 * tutorial is done, and shows a fixed drone sprite after a purchase. On player spawn,
 * OnPlayerCharacterSpawned picks one of three states from the purchased flag and the tutorial
 * check: drone only, nothing, or shop gears. Closing the tutorial talk box switches straight to
 * the shop state. ActivateGears builds the candidate drones, saves them to GamePrefs and hands
 * them to the gear group, so the same drones return on later spawns. Every saved key is deleted on
 * the next-stage command, so drone rolls and the purchase last for one stage.
 */
using UnityEngine;
using ObmeRix;
using ObmeRix.UI;

namespace ObmeRix
{
    public class Haley : NPC
    {
        /// <summary>
        /// Found by AutoGetComponents among the children; every gear call is skipped while this is
        /// null, and _isActivateGear then stays false.
        /// </summary>
        public ShopGearGroup LinkedShopGearGroup;
        public XSpriteRenderer DefaultDroneRenderer;

        /// <summary>
        /// One entry per drone slot, filled by LoadHelayDrones; a GearNames.None entry means that
        /// slot offers nothing.
        /// </summary>
        GearNames[] _gearCandidates;
        /// <summary>
        /// Set once the gears are active; from then on TrySpawnInteraction returns false and the
        /// base interaction prompt is not shown.
        /// </summary>
        bool _isActivateGear;

        /// <summary>
        /// Prefix for the per-slot keys: slot index i is stored under this prefix plus i + 1, so
        /// the keys end in 1, 2 and 3.
        /// </summary>
        const string HALEY_DRONES           = "Haley_Drones";
        const string HALEY_DRONES_PURCHASED = "Haley_Drones_Purchased";
        const int HALEY_DRONES_COUNT = 3;

        public override void AutoGetComponents()
        {
            LinkedShopGearGroup = GetComponentInChildren<ShopGearGroup>();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.COMMAND_MOVE_NEXT_STAGE, OnMoveStage);
        }

        private void OnMoveStage()
        {
            UnregisterGamePref();
        }

        protected override void OnPlayerCharacterSpawned()
        {
            base.OnPlayerCharacterSpawned();

            // The purchased flag takes priority over the tutorial state: the shop stays closed and
            // only the default drone shows.
            if (GamePrefs.GetBool(HALEY_DRONES_PURCHASED))
            {
                DeactiveGears();
                ActivateDefaultDrone();
            }
            else
            {
                // Before the tutorial talk neither gears nor drone are shown; OnCloseTalkbox opens
                // the shop when that talk ends.
                if (CheckCompleteTutorial() == false)
                {
                    DeactiveGears();
                    DeactiveDefaultDrone();
                }
                else
                {
                    ActivateGears();
                    DeactiveDefaultDrone();
                }
            }
        }

        protected override void OnCloseTalkbox()
        {
            // Checked before base.OnCloseTalkbox, which marks the tutorial complete, so this
            // branch runs only when the tutorial talk closes.
            if (CheckCompleteTutorial() == false)
            {
                ActivateGears();
                DeactiveDefaultDrone();
            }

            DespawnExclamation();
            base.OnCloseTalkbox();
        }

        protected override bool TrySpawnExclamation()
        {
            if (CheckCompleteTutorial() == false)
            {
                // The exclamation shows only before the tutorial is complete and only once an
                // affinity entry for this TID exists.
                if (GameApp.data.affinity.ContainsKey(TID))
                {
                    return true;
                }
            }

            return false;
        }

        public override bool TrySpawnInteraction()
        {
            if (!CheckCompleteTutorial())
            {
                return false;
            }

            if (_isActivateGear)
            {
                return false;
            }

            return base.TrySpawnInteraction();
        }

        private void SetCandidateGears()
        {
            if (LinkedShopGearGroup != null && _gearCandidates != null)
            {
                LinkedShopGearGroup.SetCandidates(_gearCandidates);
            }
        }

        private void ActivateGears()
        {
            // Order matters: candidates must be loaded before RegisterHaleyDrones saves them and
            // before SetCandidateGears passes them on.
            LoadHelayDrones();
            RegisterHaleyDrones();

            SetCandidateGears();

            if (LinkedShopGearGroup != null)
            {
                LinkedShopGearGroup.SetupGears();
                LinkedShopGearGroup.ActivateGears();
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

        private void ActivateDefaultDrone()
        {
            if (DefaultDroneRenderer != null)
            {
                DefaultDroneRenderer.SetActive(true);
            }
        }

        private void DeactiveDefaultDrone()
        {
            if (DefaultDroneRenderer != null)
            {
                DefaultDroneRenderer.SetActive(false);
            }
        }

        private void LoadHelayDrones()
        {
            // The array is reallocated on every call; slots with a saved value get it back from
            // GamePrefs below.
            _gearCandidates = new GearNames[HALEY_DRONES_COUNT];

            // Affinity caps how many slots may roll a new drone: with affinity 2, slots 1 and 2
            // roll and slot 3 gets None unless it has a saved value.
            int affinity = GameApp.data.affinity.FindAffinity(TID);
            int candidate = 0;

            GearDeck deck = new GearDeck();
            deck.GearType = GearTypes.Drone;

            for (int i = 0; i < HALEY_DRONES_COUNT; i++)
            {
                // A saved nonzero value beats a new roll and keeps the drones stable across
                // respawns; a stored zero counts as no saved value.
                if (GamePrefs.HasKey(HALEY_DRONES + (i + 1).ToString()))
                {
                    candidate = GamePrefs.GetInt(HALEY_DRONES + (i + 1).ToString(), 0);

                    if (candidate != 0)
                    {
                        _gearCandidates[i] = BitConvert.IntToEnum32<GearNames>(candidate);
                        continue;
                    }
                }

                if (i + 1 <= affinity)
                {
                    // The grade value rises with the slot: slot index i uses grade value i + 2, so
                    // slot 1 rolls with value 2 and slot 3 with value 4.
                    deck.GradeName = BitConvert.IntToEnum32<GradeNames>(i + 2);
                    _gearCandidates[i] = deck.PickCandidateName();
                }
                else
                {
                    _gearCandidates[i] = GearNames.None;
                }
            }
        }

        /// <summary>
        /// Public hook for a used shop gear; the purchased flag sends later spawns into the
        /// drone-only state.
        /// </summary>
        public void OnOperateShopGear()
        {
            RegisterHaleyDronePurchased();
            ActivateDefaultDrone();
        }

        private void RegisterHaleyDronePurchased()
        {
            GamePrefs.SetBool(HALEY_DRONES_PURCHASED, true);
            GamePrefs.AddLocalKey(HALEY_DRONES_PURCHASED);
        }

        private void RegisterHaleyDrones()
        {
            int candidate = 0;

            for (int i = 0; i < HALEY_DRONES_COUNT; i++)
            {
                candidate = BitConvert.Enum32ToInt(_gearCandidates[i]);
                // A slot that converts to zero writes no key, so LoadHelayDrones rolls that slot
                // again on its next run.
                if (candidate != 0)
                {
                    GamePrefs.SetInt(HALEY_DRONES + (i + 1).ToString(), candidate);
                    GamePrefs.AddLocalKey(HALEY_DRONES + (i + 1).ToString());
                }
            }
        }

        /// <summary>
        /// Deletes all three slot keys and the purchased flag; it runs on the next-stage command,
        /// which resets both the rolls and the purchase.
        /// </summary>
        public override void UnregisterGamePref()
        {
            for (int i = 0; i < HALEY_DRONES_COUNT; i++)
            {
                GamePrefs.Delete(HALEY_DRONES + (i + 1).ToString());
            }

            GamePrefs.Delete(HALEY_DRONES_PURCHASED);
        }
    }
}
