/*
 * Applies the player's saved and newly gained gear to the owning Character by reacting to global
 * gear events. Non-active gear becomes buffs and passives on the owner at the gear's level.
 * Active-grade gear instead gets one spawned ActiveGearEntity child that is configured, reloaded
 * and despawned as the active gear is registered, upgraded or unregistered. Most methods first
 * load a gear's data into the shared gearData field and then call helpers that read it. Booster
 * gears also level up matching cores with staggered floating text, and drone gears add and select
 * a drone in the saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class GearSystem : XBehaviour
    {
        public Character Owner;
        /// <summary>
        /// Null until an active gear is spawned and reset to null on despawn; each spawn path
        /// checks it first, so a second entity is not spawned over an existing one.
        /// </summary>
        public ActiveGearEntity ActiveGearEntity;
        /// <summary>
        /// Scratch slot for the most recently looked-up gear; AddGearPassive, AddGearBuff and the
        /// Remove helpers read it, so each caller must load it first.
        /// </summary>
        private Data.GearData gearData;

        /// <summary>
        /// Kept so that an entity spawned later can be handed the bar in OnSpawnActiveGearEntity.
        /// </summary>
        private UI.UICooldownProgressBar cooldownProgressBar;

        /// <summary>
        /// Delay step between successive core level-up texts; see Up1Core.
        /// </summary>
        private const float kCoreLevelUpTextIntervalTime = 0.5f;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Fallback for when AutoGetComponents did not fill Owner.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // Paired one-to-one with the Unregister calls below; a handler added here needs a
            // matching entry there, or it stays registered.
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_GEAR_ADDED, OnPlayerGearAdded);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_GEAR_REMOVED, OnPlayerGearRemoved);
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_GEAR_LEVEL_UP, OnPlayerGearLevelUp);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_GEAR_APPLIED, OnPlayerGearApplied);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_GEAR_ACTIVE_REGISTERED, OnPlayerActiveGearRegistered);
            GlobalEvent.Register(GlobalEventType.PLAYER_GEAR_ACTIVE_UNREGISTERED, OnPlayerActiveGearUnregistered);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_GEAR_ADDED, OnPlayerGearAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_GEAR_REMOVED, OnPlayerGearRemoved);
            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_GEAR_LEVEL_UP, OnPlayerGearLevelUp);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_GEAR_APPLIED, OnPlayerGearApplied);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_GEAR_ACTIVE_REGISTERED, OnPlayerActiveGearRegistered);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_GEAR_ACTIVE_UNREGISTERED, OnPlayerActiveGearUnregistered);
        }

        public void Initialize()
        {
            // Replays each saved gear through SetGear, which, unlike the add handler, also spawns
            // the active gear entity for active-grade gear.
            for (int i = 0; i < GameApp.data.gear.Count; i++)
            {
                var gear = GameApp.data.gear.Find(GameApp.data.gear.Keys[i]);
                SetGear(gear.TID, gear.Level);
            }
        }
        private void OnPlayerGearAdded(int gearTID, int gearLevel)
        {
            AddGear(gearTID, gearLevel);
            // Runs for every added gear; AddDrone itself returns early for anything that is not a
            // drone gear.
            AddDrone(gearTID);
        }
        private void OnPlayerGearRemoved(int gearTID)
        {
            RemoveGear(gearTID);
        }
        private void OnPlayerGearLevelUp(int gearTID, int gearLevel)
        {
            UpgradeGear(gearTID, gearLevel);
        }

        private void OnPlayerGearApplied(int gearTID)
        {
            Up1Core(gearTID);
        }

        private void OnPlayerActiveGearRegistered(int gearTID)
        {
            if (ActiveGearEntity == null)
            {
                SpawnActiveGearEntity();
            }

            // Re-checked because the spawn call above may still leave it null.
            if (ActiveGearEntity != null)
            {
                OnSpawnActiveGearEntity();
            }
        }

        private void OnPlayerActiveGearUnregistered()
        {
            // The timer is stopped before despawning, so the bar is reset while the entity still
            // exists.
            StopActiveGearCooldownProgressbar();

            DespawnActiveGearEntity();
        }

        private void AddGear(int TID, int level)
        {
            gearData = Data.JsonDataManager.FindGearDataClone(TID);

            if(gearData != null)
            {
                // Active-grade gear is skipped here; its entity comes from the
                // PLAYER_GEAR_ACTIVE_REGISTERED event or from SetGear.
                if(gearData.Grade != GradeNames.Active)
                {
                    AddGearBuff(level);
                    AddGearPassive(level);
                }
            }
        }

        private void RemoveGear(int TID)
        {
            gearData = Data.JsonDataManager.FindGearDataClone(TID);
            // An unknown TID is logged and nothing is removed.
            if (gearData == null)
            {
                Log.Error("캐릭터의 기어를 삭제할 수 없습니다. 기어 TID가 올바르지 않습니다. TID:{0}", TID);
                return;
            }

            // Removal ignores level and grade: every listed buff and passive the owner still has
            // is taken off.
            RemoveGearBuff();
            RemoveGearPassive();
        }

        private void SetGear(int TID, int level)
        {
            gearData = Data.JsonDataManager.FindGearDataClone(TID);

            if(gearData != null)
            {
                if(gearData.Grade != GradeNames.Active)
                {
                    AddGearBuff(level);
                    AddGearPassive(level);
                }
                else
                {
                    if (ActiveGearEntity == null)
                    {
                        SpawnActiveGearEntity();
                    }

                    if (ActiveGearEntity != null)
                    {
                        OnSpawnActiveGearEntity();
                    }
                }
            }
        }
        private void UpgradeGear(int TID, int level)
        {
            gearData = Data.JsonDataManager.FindGearDataClone(TID);

            if (gearData != null)
            {
                // Non-active gear re-applies its buffs and passives at the new level; passives
                // that already exist go through Replace.
                if (gearData.Grade != GradeNames.Active)
                {
                    AddGearBuff(level);
                    AddGearPassive(level);
                    return;
                }

                // Active gear is not spawned on level-up; it is only reloaded if it already
                // exists.
                if (ActiveGearEntity != null)
                {
                    OnSpawnActiveGearEntity();
                }
            }
        }

        private void AddGearPassive(int level)
        {
            if (gearData.Passives == null)
            {
                return;
            }

            if (gearData.Passives.Length == 0)
            {
                return;
            }

            for (int i = 0; i < gearData.Passives.Length; i++)
            {
                if (gearData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                // Passives the owner lacks are added and existing ones are replaced, so calling
                // this again at a higher level upgrades them; for example, level 3 after level 2
                // replaces the passive with level 3.
                if (!Owner.passiveSystem.ContainsKey(gearData.Passives[i]))
                {
                    Owner.passiveSystem.Add(gearData.Passives[i], 1, level);
                }
                else
                {
                    Owner.passiveSystem.Replace(gearData.Passives[i], 1, level);
                }
            }
        }

        private void AddGearBuff(int level)
        {
            if (gearData.Buffs == null)
            {
                return;
            }

            if (gearData.Buffs.Length == 0)
            {
                return;
            }

            for (int i = 0; i < gearData.Buffs.Length; i++)
            {
                Owner.buffSystem.Insert(gearData.Buffs[i], 1, level);
            }
        }

        private void RemoveGearPassive()
        {
            if (gearData.Passives == null)
            {
                return;
            }

            if (gearData.Passives.Length == 0)
            {
                return;
            }

            for (int i = 0; i < gearData.Passives.Length; i++)
            {
                if (gearData.Passives[i] == PassiveNames.None)
                {
                    continue;
                }

                if (Owner.passiveSystem.ContainsKey(gearData.Passives[i]))
                {
                    Owner.passiveSystem.Remove(gearData.Passives[i]);
                }
            }
        }

        private void RemoveGearBuff()
        {
            if (gearData.Buffs == null)
            {
                return;
            }

            if (gearData.Buffs.Length == 0)
            {
                return;
            }

            for (int i = 0; i < gearData.Buffs.Length; i++)
            {
                if (gearData.Buffs[i] == BuffNames.None)
                {
                    continue;
                }

                if (Owner.buffSystem.ContainsKey(gearData.Buffs[i]))
                {
                    Owner.buffSystem.Remove(gearData.Buffs[i]);
                }
            }
        }

        /// <summary>
        /// Only reports whether the active gear may fire; ExecuteActiveGear does the firing.
        /// </summary>
        public bool TryExecuteActiveGear()
        {
            if (ActiveGearEntity != null)
            {
                if (ActiveGearEntity.TryActivate())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Spawns the entity if needed, reloads it from the current active gear name and then
        /// activates it. The reload also stops any running cooldown timer, so Activate starts from
        /// an idle cooldown. The execute event is sent even when no entity could be spawned.
        /// </summary>
        public void ExecuteActiveGear()
        {
            if (ActiveGearEntity == null)
            {
                SpawnActiveGearEntity();
            }

            if (ActiveGearEntity != null)
            {
                OnSpawnActiveGearEntity();

                ActiveGearEntity.Activate();
            }

            GlobalEvent.Send(GlobalEventType.PLAYER_GEAR_ACTIVE_EXECUTE);
        }

        private void SpawnActiveGearEntity()
        {
            // Spawned as a child of this object's transform.
            ActiveGearEntity = ResourcesManager.SpawnActiveGearEntity(transform);

            // Overwrites the shared gearData with the active gear's data so that AddGearPassive
            // below acts on it.
            gearData = Data.JsonDataManager.FindGearDataClone(GameApp.data.gear.ActiveGearName);

            // The active gear's passives are put on the owner at level 1 when the entity spawns,
            // replacing any existing passive of the same name.
            AddGearPassive(1);
        }

        /// <summary>
        /// Order matters here. Owner and name must be set before LoadData looks up the data, and
        /// OnLoadData resets the cooldown reduction to zero, so the owner's stat-based reduction is
        /// applied after it. The bar is attached last so the count text shows the loaded remaining
        /// count.
        /// </summary>
        private void OnSpawnActiveGearEntity()
        {
            ActiveGearEntity.SetOwner(Owner);
            ActiveGearEntity.SetGearName(GameApp.data.gear.ActiveGearName);
            ActiveGearEntity.LoadData();
            ActiveGearEntity.OnLoadData();

            float cooldownReduction = Owner.statSystem.FindValue(StatNames.ActiveGearCooldownReduction);
            ActiveGearEntity.SetCooldownReduction(cooldownReduction);

            ActiveGearEntity.StopActiveGearCooldownTimer();
            ActiveGearEntity.SetCooldownProgressBar(cooldownProgressBar);
            ActiveGearEntity.UpdateCooldownProgressBarCountText();
        }

        private void DespawnActiveGearEntity()
        {
            if (ActiveGearEntity != null)
            {
                // Deactivate stops the timer and clears the data before the object is handed back
                // to ResourcesManager.
                ActiveGearEntity.Deactivate();
                ActiveGearEntity.Despawn();

                ActiveGearEntity = null;
            }
        }

        public void StopActiveGearCooldownProgressbar()
        {
            if (ActiveGearEntity != null)
            {
                ActiveGearEntity.StopActiveGearCooldownTimer();
            }
        }

        public void SetActiveGearCooldownProgressBar(UI.UICooldownProgressBar progressBar)
        {
            cooldownProgressBar = progressBar;

            if (ActiveGearEntity != null)
            {
                ActiveGearEntity.SetCooldownProgressBar(progressBar);
                ActiveGearEntity.UpdateCooldownProgressBarCountText();
            }
        }

        /// <summary>
        /// Sets the entity's reduction rather than adding to it; see
        /// ActiveGearEntity.SetCooldownReduction.
        /// </summary>
        public void ReduceCooldown(float cooldownReduction)
        {
            if (ActiveGearEntity != null)
            {
                ActiveGearEntity.SetCooldownReduction(cooldownReduction);
            }
        }

        /// <summary>
        /// Levels up by one each core tied to a booster gear. The first core's text appears at once
        /// and each later one waits 0.5 s times its index, so cores 1 and 2 show at 0.5 s and 1.0
        /// s.
        /// </summary>
        private void Up1Core(int TID)
        {
            Data.XCore[] cores = GetMyCores(TID);
            if (cores == null)
            {
                return;
            }

            for (int i = 0; i < cores.Length; i++)
            {
                LevelUpCore(cores[i].TID);

                if (i == 0)
                {
                    SpawnCoreLevelupFloatyText(cores[i].TID, cores[i].Level);
                    continue;
                }

                StartXCoroutine(ProcessSpawnCoreLevelUpText(cores[i].TID, cores[i].Level, kCoreLevelUpTextIntervalTime * i));
            }
        }

        private Data.XCore[] GetMyCores(int gearTID)
        {
            // Only the three booster gears map to a core type; any other TID yields null, and
            // Up1Core then does nothing.
            GearNames gearName = BitConvert.IntToEnum32<GearNames>(gearTID);
            switch (gearName)
            {
                case GearNames.ElectricBooster:
                    return GameApp.data.core.FindCoresByType(CoreTypes.Electric);
                case GearNames.IgnitionBooster:
                    return GameApp.data.core.FindCoresByType(CoreTypes.Ignition);
                case GearNames.FrozenBooster:
                    return GameApp.data.core.FindCoresByType(CoreTypes.Frozen);
                default:
                    break;
            }

            return null;
        }

        private void LevelUpCore(int coreTID)
        {
            GameApp.data.core.LevelUp(coreTID, 1);
        }

        private IEnumerator ProcessSpawnCoreLevelUpText(int tid, int level, float intervalTime)
        {
            yield return new WaitForSeconds(intervalTime);

            SpawnCoreLevelupFloatyText(tid, level);
        }

        private void SpawnCoreLevelupFloatyText(int tid, int level)
        {
            string coreName = StringGetter.GetCoreName(tid);
            // The shown level is one above the level passed in.
            string colorText = StringGetter.GetColorLevel(level + 1);
            string info = string.Format("+{0} {1}", coreName, colorText);

            XFloatyTextManager.Instance.SpawnContent(Owner.StatePoint, info);
        }

        private void AddDrone(int gearTID)
        {
            // Only the five drone gears map to a drone character; any other gear returns early.
            Data.GearData gear = Data.JsonDataManager.FindGearDataClone(gearTID);
            CharacterNames characterName = CharacterNames.None;
            switch (gear.Name)
            {
                case GearNames.RedDrone:
                    characterName = CharacterNames.RedDrone;
                    break;
                case GearNames.EnergyDrone:
                    characterName = CharacterNames.EnergyDrone;
                    break;
                case GearNames.MedicDrone:
                    characterName = CharacterNames.MedicDrone;
                    break;
                case GearNames.BoxDrone:
                    characterName = CharacterNames.BoxDrone;
                    break;
                case GearNames.SubMachineGunDrone:
                    characterName = CharacterNames.SubMachineGunDrone;
                    break;
                default:
                    return;
            }

            // A drone already owned is not added twice, but it is selected either way, so gaining
            // a drone gear switches to that drone.
            if (!GameApp.data.drone.ContainsKey(characterName))
            {
                GameApp.data.drone.Add(characterName);
            }
            GameApp.data.drone.Select(characterName);
        }
    }
}
