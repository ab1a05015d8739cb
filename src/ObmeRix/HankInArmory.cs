/*
 * HankInArmory is an NPC that opens the weapon enhance dialog. The dialog offers three candidate
 * enhances for the current weapon, and it opens only when affinity is at least 1 and the enhance
 * collection is empty. Candidates are picked at player spawn and on every weapon change. They are
 * reused from data.enhance when that weapon already has a stored list; otherwise they are built
 * and then stored. Operate goes through the base StartOpenDialog path, and OnPrevOpenDialog fills
 * the dialog with candidates, affinity and price before it opens. Talk and exclamation rules
 * depend on the EnterChapter1, EnterArmory and OpenDialogWeaponEnhanceInArmory tutorials as well
 * as the NPC's own tutorial.
 */
using System.Collections.Generic;
using ObmeRix;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.UI;

namespace ObmeRix
{
    public partial class HankInArmory : NPC
    {
        /// <summary>
        /// Currency and price handed to the enhance dialog in OnPrevOpenDialog; they are separate
        /// from the base Currency and Price that UseCurrency charges.
        /// </summary>
        public CurrencyNames EnhanceCurrency;
        public int EnhancePrice;
        /// <summary>
        /// Rebuilt by PickCandidates and copied into the dialog; it is cleared first each time, so
        /// earlier lists never pile up.
        /// </summary>
        private readonly List<EnhanceNames> m_deckCandidates = new List<EnhanceNames>();

        /// <summary>
        /// Returning a name other than None lets StartOpenDialog go ahead instead of returning
        /// early.
        /// </summary>
        public override DialogNames DialogName
        {
            get { return DialogNames.StartWeaponEnhance; }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_WEAPON_CHANGED, OnWeaponChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_WEAPON_CHANGED, OnWeaponChanged);
        }

        protected override void OnPlayerCharacterSpawned()
        {
            // Reaching chapter 1 marks this NPC's own tutorial complete before the base method
            // runs, so the base tutorial checks already see it as done.
            if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
            {
                CompleteTutorial();
            }

            base.OnPlayerCharacterSpawned();

            // Candidates are picked only while operation is allowed, so none are built below
            // affinity 1 or once any enhance exists.
            if (TryOperate())
            {
                PickCandidates();
            }
        }

        private void OnWeaponChanged(int prevWeaponTID, int currentWeaponTID)
        {
            if (TryOperate())
            {
                PickCandidates();
            }
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            // Auto-talk on entering the sensor happens only before chapter 1, only before this
            // NPC's tutorial is complete, and only if the talk box setup succeeds.
            if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
            {
                return;
            }

            if (CheckCompleteTutorial())
            {
                return;
            }

            if (TryTalk() == false)
            {
                return;
            }

            Talk();
        }

        /// <summary>
        /// Always false, so TryTalk and TalkExtern pass isCompleted false to SetupTalkBox.
        /// </summary>
        public override bool CheckComplete()
        {
            return false;
        }

        /// <summary>
        /// Replaces the base close handler without calling it: in the tutorial case it turns
        /// UseTalk off so later TryTalk calls fail, and it never refreshes interaction text or
        /// respawns the price prompt.
        /// </summary>
        protected override void OnCloseTalkbox()
        {
            if (IsStartTalk)
            {
                if (CheckCompleteTutorial() == false)
                {
                    UseTalk = false;
                    GameApp.data.tutorial.Add(TutorialName);
                    DespawnExclamation();
                }
                else
                {
                    if (TrySpawnInteraction())
                    {
                        SpawnInteraction();
                    }

                    if (TrySpawnTalkInteraction())
                    {
                        SpawnTalkInteraction();
                    }
                }

                // The disappear cinematic is played directly here, as well as through
                // DeactiveProcess below when BlockCinematic is false.
                ObmeRix.ProCamera.XMainCamera.Instance.PlayDisappearCinematic();
                GameOption.UnlockCharacterInput();
                DeactiveProcess();
                CallOnClosedTalkEvent();

                isOperated = false;
                IsStartTalk = false;
            }
        }

        protected void PickCandidates()
        {
            m_deckCandidates.Clear();

            WeaponNames weaponName = GameApp.data.weapon.CurrentWeaponName;

            // A stored list for this weapon is reused, so its candidates stay fixed across
            // respawns and weapon swaps.
            var enhances = GameApp.data.enhance.GetHankEnhanceListInArmory(weaponName);
            if (enhances != null && enhances.Length > 0)
            {
                m_deckCandidates.AddRange(enhances);
            }
            else
            {
                var myEnhances = weaponName.GetUpgradableMyEnhances();
                var notMyEnhances = weaponName.GetUpgradableNotMyEnhances(myEnhances.ToArray());
                var randomNotMyEnhances = new Deck<EnhanceNames>();
                randomNotMyEnhances.AddRange(notMyEnhances);
                randomNotMyEnhances.Shuffle();

                // Tops the list up to three: with one upgradable owned enhance, two shuffled
                // others are appended; with three or more, lackCount is zero or below and nothing
                // is added.
                int lackCount = 3 - myEnhances.Count;
                if (lackCount > 0)
                {
                    for (int i = 0; i < lackCount; i++)
                    {
                        myEnhances.Add(randomNotMyEnhances.Get(i));
                    }
                }

                m_deckCandidates.AddRange(myEnhances);

                // Storing the built list means the next call for this weapon takes the first
                // branch.
                GameApp.data.enhance.SetHankEnhanceListInArmory(weaponName, m_deckCandidates.ToArray());
            }
        }

        public override bool TryTalkInCompleted()
        {
            // Completed된 이후 다시 획득 준비 대사는 불필요
            return false;
        }
    }

    public partial class HankInArmory : NPC
    {
        /// <summary>
        /// Affinity below 1 or any existing enhance blocks operation before the base locked,
        /// operated and waiting checks run.
        /// </summary>
        public override bool TryOperate()
        {
            if (GameApp.data.affinity.FindAffinity(TID) < 1)
            {
                return false;
            }

            if (GameApp.data.enhance.Enhances.Count != 0)
            {
                return false;
            }

            return base.TryOperate();
        }

        public override void Operate()
        {
            base.Operate();

            StartOpenDialog();

            // Recording this tutorial ends the affinity branch of TrySpawnExclamation, so that
            // branch shows the exclamation only until the first dialog opens.
            CompleteTutorial(TutorialNames.OpenDialogWeaponEnhanceInArmory);
        }

        protected override void OnPrevOpenDialog()
        {
            base.OnPrevOpenDialog();

            // dialog was set by OpenDialog just before this hook; the cast yields null for any
            // other dialog type, and all values must be set here, before Open and Setup.
            if (dialog != null)
            {
                DialogStartWeaponEnhance dlg = dialog as DialogStartWeaponEnhance;
                if (dlg != null)
                {
                    dlg.SetCandidate(m_deckCandidates.ToArray());
                    dlg.SetDescriptionCount(1);
                    dlg.SetAffinity(Affinity);
                    dlg.SetCurrency(EnhanceCurrency, EnhancePrice);
                }
            }
        }

        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();

            // Operated acts only while isOperated is true, so it must run before isOperated is
            // reassigned below.
            Operated();
            DespawnExclamation();

            WeaponNames weaponName = GameApp.data.weapon.CurrentWeaponName;
            // Once the current weapon has an enhance, isOperated stays true, so base TryOperate
            // keeps failing and the prompt is removed; otherwise the NPC can be operated again.
            if (GameApp.data.enhance.GetCount(weaponName) >= 1)
            {
                // 초월 이벤트를 체험한 경우는 isOperated 상태로 유지
                isOperated = true;
                DespawnInteraction();
            }
            else
            {
                isOperated = false;
            }
        }

        protected override bool TrySpawnExclamation()
        {
            // Before chapter 1, the exclamation shows until the armory tutorial is done; after
            // that, with affinity above 0, it shows until the enhance dialog has been opened once.
            if (CheckCompleteTutorial(TutorialNames.EnterChapter1) == false)
            {
                if (CheckCompleteTutorial(TutorialNames.EnterArmory) == false)
                {
                    return true;
                }
            }

            if (0 < GameApp.data.affinity.FindAffinity(TID))
            {
                if (CheckCompleteTutorial(TutorialNames.OpenDialogWeaponEnhanceInArmory) == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fully replaces the base rule: TutorialConditionForOperate and the NPC's own tutorial are
        /// ignored, and only chapter 1, affinity and an empty enhance collection count.
        /// </summary>
        public override bool TrySpawnInteraction()
        {
            if (CheckCompleteTutorial(TutorialNames.EnterChapter1))
            {
                if (0 < GameApp.data.affinity.FindAffinity(TID))
                {
                    if (GameApp.data.enhance.Enhances.Count == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
