/*
 * Runs one equipped active gear for its owner Character: it holds the gear's cloned data, a use
 * counter and a cooldown, and drives a cooldown progress bar. A caller first sets the owner and
 * gear name, then calls LoadData and then OnLoadData. TryActivate decides whether a use is
 * allowed, and Activate then runs passives, inserts buffs, starts the cooldown coroutine and
 * spends one use. The remaining count is mirrored into GameApp.data.gear so it survives a reload,
 * and running out of uses removes the active gear there and clears this entity through Deactivate.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
    public class ActiveGearEntity : XBehaviour, IEntity
    {
        /// <summary>
        /// Character whose passive, buff and floaty-text systems each activation step reads; it
        /// must be set before TryActivate or Activate.
        /// </summary>
        public Character Owner;

        private GearNames gearName;
        private Data.GearData gearData;
        /// <summary>
        /// Uses left, counted only when the gear data has a positive ActiveCount; with an
        /// ActiveCount of zero or less it is never decremented or checked, so the gear has no use
        /// limit.
        /// </summary>
        private int remainingCount;
        private XCooldown cooldown;
        private UI.UICooldownProgressBar cooldownBar;

        /// <summary>
        /// Handle of the running ProcessCooldown coroutine, null when idle;
        /// StartCooldownTimerOfActiveGear checks it so a second timer is not started.
        /// </summary>
        private Coroutine _cooldownCoroutine;

        protected override void OnInit()
        {
            base.OnInit();
            cooldown = new XCooldown();
        }

        public override void LoadData()
        {
            base.LoadData();
            // SetGearName must run before this, since the lookup is keyed by gearName.
            gearData = Data.JsonDataManager.FindGearDataClone(gearName);
            if (!IsValidData)
            {
                Log.Error("Failed to load gear data. {0}", gearName.ToLogString());
            }
        }

        public void OnLoadData()
        {
            if (!IsValidData)
            {
                return;
            }

            // A positive saved count wins over the data's full ActiveCount. For example, with a
            // saved 2 and an ActiveCount of 3 it resumes at 2, while a saved 0 restarts at 3.
            if (GameApp.data.gear.ActiveGearCount > 0)
            {
                remainingCount = GameApp.data.gear.ActiveGearCount;
            }
            else
            {
                remainingCount = gearData.ActiveCount;
            }

            if (cooldown != null)
            {
                // The reduction is reset to zero here, so any stat-based reduction has to be
                // applied after this call, as GearSystem does with SetCooldownReduction.
                cooldown.SetReduction(0);
                cooldown.SetGear(gearName);
                cooldown.SetDuration(gearData.ActiveCooldown);
            }
        }

        public void SetOwner(Character owner)
        {
            Owner = owner;
        }

        public void SetGearName(GearNames gearName)
        {
            this.gearName = gearName;
        }

        public void Activate()
        {
            // If any owned passive refuses TryExecute, the whole activation stops: no buff is
            // added, no cooldown starts and no use is spent.
            if (!ExecutePassive())
            {
                return;
            }

            ActivateBuff();
            StartCooldownTimerOfActiveGear();
            ReduceRemainingCountOfActiveGears();
        }

        /// <summary>
        /// Returns false as soon as one of the gear's passives that the owner has fails TryExecute;
        /// passives earlier in the array have already executed by then. Passives the owner lacks
        /// and None entries are skipped and do not block.
        /// </summary>
        private bool ExecutePassive()
        {
            if (gearData.Passives != null)
            {
                for (int i = 0; i < gearData.Passives.Length; i++)
                {
                    if (gearData.Passives[i] == PassiveNames.None)
                    {
                        continue;
                    }

                    if (Owner.passiveSystem.ContainsKey(gearData.Passives[i]))
                    {
                        if (Owner.passiveSystem.TryExecute(gearData.Passives[i]))
                        {
                            Owner.passiveSystem.Execute(gearData.Passives[i]);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private void ActivateBuff()
        {
            if (gearData.Buffs == null)
            {
                return;
            }

            for (int i = 0; i < gearData.Buffs.Length; i++)
            {
                if (gearData.Buffs[i] == BuffNames.None)
                {
                    continue;
                }

                Owner.buffSystem.Insert(gearData.Buffs[i]);
            }
        }

        public void Deactivate()
        {
            StopActiveGearCooldownTimer();

            gearName = GearNames.None;
            gearData = null;
            remainingCount = 0;
        }

        public void Apply()
        {
        }

        public void Release()
        {
        }

        public void Execute()
        {
        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject);
        }

        public bool TryActivate()
        {
            if (!IsValidData)
            {
                return false;
            }

            // Limited gear with no uses left is cleared here, so later calls fail at the
            // IsValidData check above.
            if (gearData.ActiveCount > 0 && remainingCount == 0)
            {
                Deactivate();
                return false;
            }

            // An ignore condition on the owner lets the gear fire even while the cooldown is
            // running.
            if (cooldown.CheckIgnore(Owner))
            {
                return true;
            }

            if (cooldown.IsCooldown)
            {
                if (Owner != null && Owner.floatyTextManager != null)
                {
                    Owner.floatyTextManager.SpawnFloatyWarningText(WarningTypes.Cooldown);
                }
                return false;
            }

            return true;
        }

        private void AddPassive()
        {
            if (gearData.Passives != null)
            {
                for (int i = 0; i < gearData.Passives.Length; i++)
                {
                    if (gearData.Passives[i] == PassiveNames.None)
                    {
                        continue;
                    }

                    if (!Owner.passiveSystem.ContainsKey(gearData.Passives[i]))
                    {
                        Owner.passiveSystem.Add(gearData.Passives[i], 1, 1);
                    }
                }
            }
        }

        private void ReduceRemainingCountOfActiveGears()
        {
            if (gearData.ActiveCount > 0)
            {
                // Example: with an ActiveCount of 3, a remainingCount of 1 drops to 0, so the gear
                // is removed and unregistered in the saved data and this entity is cleared. A
                // count of 3 drops to 2, and 2 is saved.
                --remainingCount;

                // Must run before Deactivate, which nulls gearData and would make this update
                // return early.
                UpdateCooldownProgressBarCountText();

                if (remainingCount <= 0)
                {
                    GameApp.data.gear.RemoveActive();
                    GameApp.data.gear.UnregisterActive();

                    Deactivate();
                }
                else
                {
                    GameApp.data.gear.SetActiveGearCount(remainingCount);
                }
            }
        }

        private void StartCooldownTimerOfActiveGear()
        {
            // Only one timer runs at a time; a call made while _cooldownCoroutine is set is
            // ignored.
            if (cooldown != null && _cooldownCoroutine == null)
            {
                _cooldownCoroutine = StartXCoroutine(ProcessCooldown());
            }
        }

        private IEnumerator ProcessCooldown()
        {
            float elaspedTime = 0f;
            float lastTime = cooldown.Duration;

            cooldown.SetCooldowning(true);

            cooldown.ResetElapsedTime();

            SetEnableCooldownBackgroundImage(true);

            WaitForFixedUpdate wait = new WaitForFixedUpdate();

            // cooldown.Duration is read on every tick, so a change to it while the timer runs
            // moves the end point; with a Duration of 10 and a fixedDeltaTime of 0.02 the loop
            // runs about 500 fixed steps.
            while (elaspedTime < cooldown.Duration)
            {
                yield return wait;

                // Elapsed time is accumulated inside the XCooldown object, which returns the new
                // total; the remaining time derived from it drives the bar.
                elaspedTime = cooldown.AddElapsedTime(Time.fixedDeltaTime);
                lastTime = cooldown.Duration - elaspedTime;

                SetProgressValues(lastTime);
            }

            SetEnableCooldownBackgroundImage(false);
            cooldown.ResetValues();
            if (cooldownBar != null)
            {
                cooldownBar.CallCompletedEvent();
            }

            ResetProgressValues();

            // Clearing the handle lets the next Activate start a new timer.
            _cooldownCoroutine = null;
        }

        /// <summary>
        /// Stops any running timer and returns the cooldown and bar to the idle state; it is called
        /// by Deactivate and by GearSystem whenever the entity is reloaded.
        /// </summary>
        public void StopActiveGearCooldownTimer()
        {
            if (cooldown != null)
            {
                StopXCoroutine(ref _cooldownCoroutine);
                cooldown.ResetValues();
            }
            SetEnableCooldownBackgroundImage(false);
            ResetProgressValues();
        }

        private void SetEnableCooldownBackgroundImage(bool value)
        {
            if (cooldownBar != null)
            {
                cooldownBar.SetEnableCooldownBackgroundImage(value);
            }
        }

        public void SetProgressValues(float lastTime)
        {
            if (cooldownBar != null)
            {
                // The slider shows the remaining fraction: 4 seconds left of 10 gives 0.4, falling
                // toward 0 as the cooldown ends.
                cooldownBar.SetSliderValue(lastTime / cooldown.Duration);
                cooldownBar.SetLastTimeText(lastTime);
            }
        }

        private void ResetProgressValues()
        {
            if (cooldownBar != null)
            {
                cooldownBar.ResetLastTimeText();
                cooldownBar.ResetSliderValue();
            }
        }

        /// <summary>
        /// Replaces the current reduction rather than adding to it, then recomputes the duration
        /// from it.
        /// </summary>
        public void SetCooldownReduction(float cooldownReduction)
        {
            if (cooldown != null)
            {
                cooldown.SetReduction(cooldownReduction);
                cooldown.CalculateDuration();
            }
        }

        public void SetCooldownProgressBar(UI.UICooldownProgressBar progressBar)
        {
            cooldownBar = progressBar;
        }

        public void UpdateCooldownProgressBarCountText()
        {
            if (!IsValidData)
            {
                return;
            }

            if (cooldownBar == null)
            {
                return;
            }

            // Limited-use gear shows the remaining count; gear with no use limit clears the text.
            if (gearData.ActiveCount > 0)
            {
                cooldownBar.SetCountText(remainingCount);
            }
            else
            {
                cooldownBar.ResetCountText();
            }
        }

        /// <summary>
        /// Passes the percent straight to the cooldown's ReduceDuration instead of storing a
        /// reduction the way SetCooldownReduction does.
        /// </summary>
        public void ReduceCooldown(float percent)
        {
            if (cooldown != null)
            {
                cooldown.ReduceDuration(percent);
            }
        }

        public GearNames GearName { get { return gearName; } }

        /// <summary>
        /// Valid only while gear data is loaded and names a real gear. Deactivate and a failed
        /// lookup both make it false, which makes OnLoadData, TryActivate and
        /// UpdateCooldownProgressBarCountText stop early.
        /// </summary>
        private bool IsValidData => gearData != null && gearData.Name != GearNames.None;
    }
}
