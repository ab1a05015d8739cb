/*
 * Coordinates a row of ShopGear slots found among the children. It picks a gear candidate per
 * slot, hands the candidates to the slots, activates them on a staggered timer, locks slots by an
 * affinity count and applies discounts to all of them. Candidates come from PickCandidates or
 * SetCandidates and reach the slots only through SetupGears. SetupGears has to run before the
 * activation methods, because a slot without a gear is deactivated instead. Exit raises OnExit
 * once the player has left every slot, and the slots call it from their sensor exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class ShopGearGroup : XBehaviour
    {
        /// <summary>
        /// Read by index: entry i sets the grade for slot i, and slots past the end get
        /// GradeNames.None.
        /// </summary>
        public GachaNames[]  Gachas;
        /// <summary>
        /// Indexed the same way as Gachas. Missing entries give GearTypes.None.
        /// </summary>
        public GearTypes[] GearTypes;
        public ShopGear[] Gears;

        /// <summary>
        /// When set, a purchase in any slot deactivates all slots.
        /// </summary>
        public bool UseOnce;

        public XEvent OnExit;

        private List<GearNames> _gearCandidates = new List<GearNames>();

        private const int kRiskGearGroupGearCount = 3;

        //----------------------------------------------------------------------------------------------------------------------
        // Initialize

        public override void AutoGetComponents()
        {
            Gears = GetComponentsInChildren<ShopGear>();
        }

        public override void AutoSetting()
        {
            if (Gears != null)
            {
                for (int i = 0; i < Gears.Length; ++i)
                {
                    // Indices follow the GetComponentsInChildren order.
                    Gears[i].Index = i;
                }
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public void Exit()
        {
            // Any slot still holding the player cancels the exit, so OnExit fires only when no
            // slot does.
            for (int i = 0; i < Gears.Length; ++i)
            {
                if (Gears[i].IsInPlayer)
                {
                    return;
                }
            }

            if (OnExit != null)
            {
                OnExit.Invoke();
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public GearNames[] PickCandidates()
        {
            _gearCandidates.Clear();

            // One deck is shared by all slots, so its ignore list grows with each pick.
            var gearDeck = new GearDeck();
            for (int i = 0; i < Gears.Length; ++i)
            {
                if (GearTypes != null && GearTypes.Length > i)
                {
                    gearDeck.GearType = GearTypes[i];
                }
                else
                {
                    gearDeck.GearType = ObmeRix.GearTypes.None;
                }

                if (Gachas != null && Gachas.Length > i)
                {
                    gearDeck.GradeName = GachaEx.GachaGearGrade(Gachas[i]);
                }
                else
                {
                    gearDeck.GradeName = GradeNames.None;
                }

                var gearName = gearDeck.PickCandidateName();
                // Adds the pick to the ignore list before the next slot picks.
                gearDeck.AddIgnoreGearName(gearName);
                _gearCandidates.Add(gearName);
            }

            return _gearCandidates.ToArray();
        }

        public bool CheckSettingGears()
        {
            if (Gears == null)
            {
                return false;
            }

            // An empty array passes. Any slot still set to None fails the check.
            for (int i = 0; i < Gears.Length; ++i)
            {
                if (Gears[i].GearName == GearNames.None)
                {
                    return false;
                }
            }

            return true;
        }

        public void SetCandidates(GearNames[] gearCandidates)
        {
            _gearCandidates.Clear();
            _gearCandidates.AddRange(gearCandidates);
        }

        public void SetupGears()
        {
            if (Gears != null)
            {
                // Declared outside the loop, so when there are fewer candidates than slots the
                // last candidate repeats. Example: two candidates and three slots give slot 2 the
                // second candidate again. With no candidates, every slot gets None.
                GearNames gearName = GearNames.None;
                for (int i = 0; i < Gears.Length; ++i)
                {
                    if (_gearCandidates.Count > i)
                    {
                        gearName = _gearCandidates[i];
                    }
                    Gears[i].Setup(gearName);
                }
            }
        }

        public void UnlockGears()
        {
            for (int i = 0; i < Gears.Length; i++)
            {
                Gears[i].Unlock();
            }
        }

        public void LockGearsWithAffinity(int affinity)
        {
            for (int i = 0; i < Gears.Length; ++i)
            {
                // Slots before the affinity index stay open. Example: affinity 2 with three slots
                // unlocks 0 and 1 and locks 2, while affinity 0 locks all.
                if (i >= affinity)
                {
                    Gears[i].Lock();
                }
                else
                {
                    Gears[i].Unlock();
                }
            }
        }

        public void ActivateGears()
        {
            if (Gears == null)
            {
                return;
            }

            for (int i = 0; i < Gears.Length; i++)
            {
                // Staggered start: slots appear at 1.0, 1.1, 1.2 seconds and so on.
                float delayTime = 1f + (0.1f * i);
                StartXCoroutine(ProcessActivateGear(Gears[i], delayTime));
            }
        }

        public void ActivateGears(int affinity)
        {
            if (Gears == null)
            {
                return;
            }

            for (int i = 0; i < Gears.Length; i++)
            {
                float delayTime = 1f + (0.1f * i);

                // Passed as isLocked, so slots at or past the affinity index are locked after
                // activating, the same split as LockGearsWithAffinity.
                bool isActive = i >= affinity;
                StartXCoroutine(ProcessActivateGear(Gears[i], delayTime, isActive));
            }
        }

        public void ActivateGearsWithOutContains(int affinity)
        {
            if (Gears == null)
            {
                return;
            }

            for (int i = 0; i < Gears.Length; i++)
            {
                // Gears the player already owns are deactivated at once instead of offered.
                if (!GameApp.data.gear.ContainsKey(Gears[i].GearName))
                {
                    float delayTime = 1f + (0.1f * i);

                    bool isActive = i >= affinity;
                    StartXCoroutine(ProcessActivateGear(Gears[i], delayTime, isActive));
                }
                else
                {
                    Gears[i].Deactivate();
                }
            }
        }

        public void DeactiveGears()
        {
            if (Gears == null)
            {
                return;
            }

            for (int i = 0; i < Gears.Length; i++)
            {
                Gears[i].Deactivate();
            }
        }

        private IEnumerator ProcessActivateGear(ShopGear riskGear, float delayTime, bool isLocked = false)
        {
            if (riskGear != null)
            {
                yield return new WaitForSeconds(delayTime);
                // Checked after the wait, so the outcome follows whatever gear the slot holds when
                // the delay ends.
                if (riskGear.TryActivate())
                {
                    riskGear.Activate();
                    // Lock and Unlock run after Activate because ShopGear changes its sensor and
                    // lock icon only once it is active.
                    if (isLocked)
                    {
                        riskGear.Lock();
                    }
                    else
                    {
                        riskGear.Unlock();
                    }
                }
                else
                {
                    riskGear.Deactivate();
                }
            }
        }

        //----------------------------------------------------------------------------------------------------------------------

        public void SetDiscountPrice(int price)
        {
            // GetPrice reads the discounts on each call, so these apply to the next price tag and
            // the next purchase.
            for (int i = 0; i < Gears.Length; i++)
            {
                Gears[i].SetDiscountPrice(price);
            }
        }

        public void SetDiscountRate(float rate)
        {
            for (int i = 0; i < Gears.Length; i++)
            {
                Gears[i].SetDiscountRate(rate);
            }
        }
    }
}
