/*
 * Runs an outdoor NPC that gives the player a limitation gear at a preset level in exchange for
 * raising the stage's minimum danger level. The gear, its level and the danger increase are each
 * rolled once and kept in GamePrefs, so the offer stays the same until UnregisterGamePref deletes
 * the keys. OnSpawn loads these values before drawing the gear icon, and the player sensor shows a
 * details panel with all three values. TrySpawn refuses when the danger minimum is at its maximum,
 * and TryOperate refuses when the danger level is at its maximum. Operate raises the minimum,
 * grants the gear and removes the interaction, the icon and the panel.
 */
using Lean.Pool;
using UnityEngine;

namespace ObmeRix
{
    public class JackOutside : NPC, IPoolable
    {
        private const string LIMITATION_DANGER_LEVEL = "Limited_Add_Danger_Level";
        private const string LIMITATION_GEAR = "Limited_Add_Gear_TID";
        private const string LIMITATION_GEAR_LEVEL = "Limited_Add_Gear_Level";

        private GearNames _gearName;
        private UI.UILimitationDetails _details;

        /// <summary>
        /// The number of levels DangerMinLevelUp adds when the deal is taken.
        /// </summary>
        private int _addDangerLevel;
        /// <summary>
        /// The level at which the limitation gear is added.
        /// </summary>
        private int _addGearLevel;

        public Transform DetailsPoint;
        public XSpriteRenderer GearRenderer;


        public void OnSpawn()
        {
            // The gear must load before SetGearRenderer, which reads _gearName to choose its icon.
            LoadLimitationGear();
            LoadDangerLevel();
            SetGearRenderer();

            // Before the tutorial is complete the icon stays hidden and appears when the first
            // talk box closes.
            if (CheckCompleteTutorial())
            {
                GearRenderer.SetActive(true);
            }
            else
            {
                GearRenderer.SetActive(false);
            }
        }

        public void OnDespawn()
        {
        }

        public override bool TrySpawn()
        {
            // The NPC won't spawn once the stage's danger minimum is at its maximum; otherwise the
            // base rules decide.
            if (GameApp.data.stage.CheckDangerMinLevelMax())
            {
                return false;
            }

            return base.TrySpawn();
        }


        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            if (CheckCompleteTutorial())
            {
                SpawnUILimitationDetails();
            }
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();
            DespawnUILimitationDetails();
        }


        public override void Talk()
        {
            base.Talk();
            DespawnExclamation();
        }

        protected override void OnCloseTalkbox()
        {
            // Before the tutorial is complete, closing the talk box reveals the panel and the icon
            // that OnEnterPlayerSensor and OnSpawn held back.
            if (CheckCompleteTutorial() == false)
            {
                SpawnUILimitationDetails();
                GearRenderer.SetActive(true);
            }
            base.OnCloseTalkbox();
        }

        public override bool TryOperate()
        {
            if (TryLockDangerLevel())
            {
                return base.TryOperate();
            }

            return false;
        }

        public override void Operate()
        {
            base.Operate();
            LockDangerLevel();
            AddLimitationGear();
            // After the deal the interaction, the details panel and the gear icon are all removed.
            DespawnInteraction();
            DespawnUILimitationDetails();
            GearRenderer.SetActive(false);
        }

        public override void UnregisterGamePref()
        {
            GamePrefs.Delete(LIMITATION_DANGER_LEVEL);
            GamePrefs.Delete(LIMITATION_GEAR);
            GamePrefs.Delete(LIMITATION_GEAR_LEVEL);
        }

        //==================================================================================
        private bool TryLockDangerLevel()
        {
            if (GameApp.data.stage.CheckDangerLevelMax())
            {
                return false;
            }

            return true;
        }

        private void LoadDangerLevel()
        {
            if (GamePrefs.HasKey(LIMITATION_DANGER_LEVEL))
            {
                _addDangerLevel = GamePrefs.GetInt(LIMITATION_DANGER_LEVEL, 0);
            }
            else
            {
                // The draw is capped at 3 and at the levels left below the maximum. Example: a
                // maximum minus RiskMinLevel of 5 gives cloneMax 3; a difference of 2 gives 2.
                int cloneMax = Mathf.Min(3, GameDefine.DEFAULT_STAGE_RISK_LEVEL_MAX - GameApp.data.stage.RiskMinLevel);
                // Adding 1 means a draw of 0 still raises the minimum by one level.
                _addDangerLevel = RandomEx.Range(0, cloneMax) + 1;
                GamePrefs.SetInt(LIMITATION_DANGER_LEVEL, _addDangerLevel);
            }
        }

        private void LockDangerLevel()
        {
            GameApp.data.stage.DangerMinLevelUp(_addDangerLevel);
        }

        private void LoadLimitationGear()
        {
            if (GamePrefs.HasKey(LIMITATION_GEAR))
            {
                _gearName = GamePrefs.GetInt(LIMITATION_GEAR, 0).IntToEnum32<GearNames>();
            }
            else
            {
                // The deck is given only the limitation gear type before a name is picked from it.
                GearDeck deck = new GearDeck()
                {
                    GearType = GearTypes.Limitation
                };

                _gearName = deck.PickCandidateName();
                GamePrefs.SetInt(LIMITATION_GEAR, BitConvert.Enum32ToInt<GearNames>(_gearName));
            }

            if (GamePrefs.HasKey(LIMITATION_GEAR_LEVEL))
            {
                _addGearLevel = GamePrefs.GetInt(LIMITATION_GEAR_LEVEL, 0);
            }
            else
            {
                // The level is rolled once and saved, so the level shown in the panel matches the
                // level granted.
                _addGearLevel = RandomEx.Range(1, 100);
                GamePrefs.SetInt(LIMITATION_GEAR_LEVEL, _addGearLevel);
            }
        }

        private void AddLimitationGear()
        {
            // Nothing is granted for None, but the danger increase in Operate still applies.
            if (_gearName != GearNames.None)
            {
                GameApp.data.gear.Add(_gearName, _addGearLevel);
            }
        }

        private void SetGearRenderer()
        {
            if (GearRenderer != null)
            {
                Sprite sprite = SpriteEx.GetGearIcon(_gearName);
                // A missing icon leaves the renderer's current sprite in place.
                if (sprite != null)
                {
                    GearRenderer.SetSprite(sprite);
                }
            }
        }

        private void SpawnUILimitationDetails()
        {
            if (_details == null)
            {
                _details = ResourcesManager.SpawnLimitationDetails(DetailsPoint);
                // Setup runs only when the pool returned a panel; otherwise _details stays null
                // and the next sensor enter tries again.
                if (_details != null)
                {
                    _details.Setup(_gearName, _addGearLevel, _addDangerLevel);
                }
            }
        }

        private void DespawnUILimitationDetails()
        {
            if (_details != null)
            {
                // The panel goes back through ResourcesManager with no delay and the field is
                // cleared so it can be spawned again.
                ResourcesManager.Despawn(_details.gameObject, 0f);
                _details = null;
            }
        }
    }
}
