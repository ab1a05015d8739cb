/*
 * One selectable gear slot inside a gear box. Setup assigns a gear name, reads its grade from gear
 * data and shows its sprite. TrySpawn refuses a None slot, and Spawn adds a legendary effect for
 * legendary grades. Entering the player sensor unlocks the slot and shows a details panel, and
 * leaving locks it and hides the panel. Operating it applies the gear to the player's data, then
 * tells the parent box, which force-closes the slots.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace ObmeRix
{
    public class GearForSelect : MapObject
    {
        public int Index;

        /// <summary>
        /// Found as the first MapObject parent. Operate calls its Operated once the gear has been
        /// applied.
        /// </summary>
        public MapObject GearBox;

        public GearRenderer[] Renderers;

        public Transform UIDetailsPoint;

        private UI.UIGearDetails _details;

        private GearNames _gearName;

        private GradeNames _gearGrade;

        /// <summary>
        /// Set per opening by Setup. It makes AddGear add two levels instead of one, and the
        /// details panel shows it.
        /// </summary>
        private bool _isDoubleLevelUp;

        private XVisualEffect _legendaryEffect;

        public override void AutoSetting()
        {
            if (this.Renderers != null)
            {
                for (int i = 0; i < this.Renderers.Length; i++)
                {
                }
            }
        }

        public override void AutoGetComponents()
        {
            GearBox = this.FindFirstParentCompnent<MapObject>();
            Renderers = GetComponentsInChildren<GearRenderer>();
            UIDetailsPoint = transform.Find("UIDetailsPoint");
        }

        public void Setup(GearNames gearName, bool isDoubleLevelUp)
        {
            // A None name clears the name and grade but keeps the earlier sprites and double flag.
            // TrySpawn then refuses the slot.
            if (gearName != GearNames.None)
            {
                Data.GearData gearData = Data.JsonDataManager.FindGearDataClone(gearName);
                
                _gearName = gearName;
                _gearGrade = gearData.Grade;
                _isDoubleLevelUp = isDoubleLevelUp;

                if (Renderers != null)
                {
                    for (int i = 0; i < this.Renderers.Length; i++)
                    {
                        Renderers[i].SetSprite(gearName);
                    }
                }
            }
            else
            {
                _gearName = GearNames.None;
                _gearGrade = GradeNames.None;
            }
        }

        public bool TrySpawn()
        {
            if (this._gearName == GearNames.None)
            {
                return false;
            }
            return true;
        }

        public override void Spawn()
        {
            base.Spawn();

            if (_gearGrade == GradeNames.Legendary)
            {
                SpawnLegendaryVFX();
            }
            else
            {
                DespawnLegendaryVFX();
            }
        }

        public override void Operate()
        {
            // The slot stays locked until the player enters its sensor, and is ignored once
            // operated.
            if (_isLocked)
            {
                return;
            }

            if (_isOperated)
            {
                return;
            }

            base.Operate();

            // The gear is applied before the box is told, so it is recorded before the slots are
            // closed.
            AddGear();

            if (GearBox != null)
            {
                GearBox.Operated();
            }
        }

        private void AddGear()
        {
            Data.GearData gearData  = Data.JsonDataManager.FindGearDataClone(_gearName);
            if (gearData == null || gearData.Name == GearNames.None)
            {
                return;
            }

            // A gear whose data has a negative MaxLevel is not added to the gear collection. Only
            // PLAYER_GEAR_APPLIED is sent, with the gear's int value.
            if (gearData.MaxLevel < 0)
            {
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_GEAR_APPLIED, BitConvert.Enum32ToInt(_gearName));
                return;
            }

            int countToAdd;
            if (_isDoubleLevelUp)
            {
                countToAdd = 2;
            }
            else
            {
                countToAdd = 1;
            }

            if (!GameApp.data.gear.ContainsKey(_gearName))
            {
                // A new gear is announced with the count it starts at, for example 2 for a double
                // level-up, before it is added.
                GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _gearName, countToAdd);
                GameApp.data.gear.Add(_gearName, countToAdd);
            }
            else
            {
                Data.Game.XGear xgear = GameApp.data.gear.Find(_gearName);
                // For an owned gear the notice shows the level it will reach. For example, level 3
                // with a double level-up shows 5. The notice is sent before Upgrade changes the
                // data.
                GlobalEvent<GearNames, int>.Send(GlobalEventType.UI_GEAR_NOTICE_OPEN, _gearName, xgear.Level + countToAdd);
                GameApp.data.gear.Upgrade(_gearName, countToAdd);
            }
        }

        public void ForceOperated()
        {
            if (_animator != null)
            {
                _animator.Operated();
            }

            if (_sensor != null)
            {
                _sensor.Lock();
            }

            DespawnOperateSFX();
            DespawnLegendaryVFX();

            this.gameObject.layer = (int)LayerNames.Default;
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();
            // Unlocking here is what lets Operate pass its lock check.
            Unlock();
            SpawnUIGearDetails();
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();
            Lock();
            DespawnUIGearDetails();
        }

        private void SpawnUIGearDetails()
        {
            // Only one panel exists at a time; entering again while one is shown keeps the
            // existing panel.
            if (_details == null)
            {
                _details = ResourcesManager.SpawnGearDetails(UIDetailsPoint);
                if (_details != null)
                {
                    _details.Setup(_gearName, _gearGrade, true, _isDoubleLevelUp);
                }
            }
        }

        private void DespawnUIGearDetails()
        {
            if (_details != null)
            {
                _details.Despawn();
                _details = null;
            }
        }

        private void SpawnLegendaryVFX()
        {
            var gearLegendaryVFXName = "fx_gear_legendary";
            // The effect is parented to this slot. It is despawned on a non-legendary Spawn or on
            // ForceOperated.
            _legendaryEffect = ResourcesManager.SpawnVFX(gearLegendaryVFXName, this.transform, true);
        }

        private void DespawnLegendaryVFX()
        {
            if (_legendaryEffect != null)
            {
                _legendaryEffect.ForceDespawn();
            }
        }
    }
}
