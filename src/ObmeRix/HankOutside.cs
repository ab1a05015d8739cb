/*
 * A weapon-enhancement NPC. On every player spawn it builds a list of enhancement candidates and
 * keeps it in stage data, so later spawns in the same stage reuse the same list. Just before the
 * selection dialog opens, it hands that list to the dialog. Closing the dialog runs Operated,
 * which keeps the NPC usable until every weapon enhance reaches max level. Until its tutorial is
 * complete, closing the talk box reopens the dialog, only the talk prompt can appear, and the
 * exclamation mark is shown; releasing the NPC clears the stored list.
 */
using System.Collections.Generic;

namespace ObmeRix
{
    public class HankOutside : NPC
    {
        /// <summary>
        /// When true, isSpawned is set before the base spawn handling runs, which
        /// TrySpawnExclamation then sees.
        /// </summary>
        public bool IsInAircraft;

        public override DialogNames DialogName { get { return DialogNames.SelectWeaponEnhance; } }

        /// <summary>
        /// PickCandidates appends to this list and OnPrevOpenDialog copies it into the dialog;
        /// nothing in this class clears it.
        /// </summary>
        private List<EnhanceNames> m_deckCandidates = new List<EnhanceNames>();

        protected override void OnRelease()
        {
            base.OnRelease();

            // With the stored list cleared, the next PickCandidates call builds a fresh set
            // instead of reusing the old one.
            GameApp.data.enhance.ClearHankEnhanceListInStage();
        }

        protected override void OnPlayerCharacterSpawned()
        {
            if (IsInAircraft)
            {
                // 비행체 안에서는 폰이 생성되기 전에는 호출되지 않도록 합니다.
                isSpawned = true;
            }

            base.OnPlayerCharacterSpawned();

            // Runs on every player spawn, after the base handling.
            PickCandidates();
        }

        public override bool CheckComplete()
        {
            // Counts as complete only when the tutorial is done and no weapon enhance can level
            // further.
            return CheckCompleteTutorial() && CheckAllWeaponEnhancesMaxLevel();
        }

        public override bool TryTalkInCompleted()
        {
            // While any enhance can still level, the completed-state talk is refused.
            if (CheckAllWeaponEnhancesMaxLevel() == false)
                return false;

            return base.TryTalkInCompleted();
        }

        protected override void OnCloseTalkbox()
        {
            if (CheckCompleteTutorial() == false)
            {
                // 튜토리얼이 완료되기 전까지는 대화창을 닫으면 대화할 수 있는 선택창을 바로 연다.
                StartOpenDialog();

                // 튜토리얼이 어느정도 진행될 때까지 느낌표 애니메이션이 튀어나오지 않도록 한다.
                DespawnExclamation();
            }

            base.OnCloseTalkbox();
        }

        public override bool TryTalk()
        {
            // Replaces the base checks with three of its own, applied in order: locked, inactive
            // in the hierarchy, or talk disabled each refuse the talk.
            if (isLocked)
                return false;

            if (this.ActiveInHierarchy == false)
                return false;

            if (UseTalk == false)
                return false;

            return SetupTalkBox(false);
        }

        public override bool TryOperate()
        {
            // Once everything is at max level there is nothing left to offer, so operating is
            // refused.
            if (CheckAllWeaponEnhancesMaxLevel() == true)
                return false;

            return base.TryOperate();
        }

        public override void Operate()
        {
            base.Operate();

            StartOpenDialog();
        }

        public override void Operated()
        {
            base.Operated();

            // isOperated stays false while any enhance can still level, so the NPC can be operated
            // again.
            isOperated = CheckAllWeaponEnhancesMaxLevel();
        }

        public override bool TrySpawnInteraction()
        {
            if (CheckCompleteTutorial() == false)
                return false;

            return base.TrySpawnInteraction();
        }

        public override bool TrySpawnTalkInteraction()
        {
            // Before the tutorial is done this returns true, so the talk prompt appears even
            // though TrySpawnInteraction hides the interaction prompt.
            if (CheckCompleteTutorial() == false)
                return true;

            return base.TrySpawnTalkInteraction();
        }

        protected override bool TrySpawnExclamation()
        {
            // The exclamation mark needs the NPC spawned and appears only while the tutorial is
            // still incomplete.
            if (isSpawned == false)
                return false;

            if (CheckCompleteTutorial() == true)
                return false;

            return base.TrySpawnExclamation();
        }

        private bool CheckAllWeaponEnhancesMaxLevel()
        {
            return GameApp.data.enhance.CheckAllWeaponEnhancesMaxLevel();
        }

        protected void PickCandidates()
        {
            EnhanceNames[] enhances = GameApp.data.enhance.GetHankEnhanceListInStage();
            // A non-empty stored list means candidates were already picked in this stage, so they
            // are reused unchanged.
            if (enhances != null && enhances.Length > 0)
            {
                // 이전에 선택된 강화 무기 후보 리스트를 사용한다.
                m_deckCandidates.AddRange(enhances);
                return;
            }

            // "보유중인 강화" + "무기에 적용할 수 있는 강화" [0 ~ 3 개 가능]

            WeaponNames currentWeaponName = GameApp.data.weapon.CurrentWeaponName;
            List<EnhanceNames> myEnhances = WeaponEx.GetUpgradableMyEnhances(currentWeaponName);
            // The not-owned enhances are the pool used to fill the candidate list up to three.
            EnhanceNames[] notMyUpgradableEnhances = WeaponEx.GetUpgradableNotMyEnhances(currentWeaponName, myEnhances.ToArray());

            Deck<EnhanceNames> deckUpgradableEnhances = new Deck<EnhanceNames>();
            deckUpgradableEnhances.AddRange(notMyUpgradableEnhances);
            deckUpgradableEnhances.Shuffle();

            // Example: one owned upgradable enhance gives count 2, so deck entries 0 and 1 are
            // added for three candidates. With three or more owned, nothing is added and all owned
            // enhances stay.
            int count = 3 - myEnhances.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    myEnhances.Add(deckUpgradableEnhances.Get(i));
                }
            }

            m_deckCandidates.AddRange(myEnhances);

            // 선택된 강화무기 들을 Data 에 저장해 놓는다.
            GameApp.data.enhance.SetHankEnhanceListInStage(myEnhances.ToArray());
        }

        protected override void OnPrevOpenDialog()
        {
            base.OnPrevOpenDialog();

            // 무기강화 선택창
            if (dialog != null)
            {
                // The as cast yields null for any other dialog type, so only the weapon-enhance
                // dialog receives candidates.
                UI.DialogSelectWeaponEnhance dialogWeapon = dialog as UI.DialogSelectWeaponEnhance;
                if (dialogWeapon != null)
                {
                    dialogWeapon.SetCandidate(m_deckCandidates.ToArray());
                }
            }
        }

        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();

            // Every dialog close passes through Operated, which recomputes isOperated from the
            // max-level check.
            Operated();
        }
    }
}
