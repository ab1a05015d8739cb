/*
 * Runs an outdoor trader NPC that takes one owned gear of a fixed grade and gives a fixed output
 * gear in return. On spawn it restores or rolls the grade and the output gear from GamePrefs, then
 * draws the panels, icons and effects, keeping the gear group hidden until the tutorial is
 * complete. Entering the player sensor shows a details panel for the output gear. TryOperate gates
 * the trade on ownership, currency and the output gear's level. Operate lowers one input gear,
 * upgrades or adds the output gear, and refreshes the panel. Operated clears isOperated so the
 * trade can be repeated.
 */
using System.Collections.Generic;
using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class DjangoOutside : NPC, IPoolable
    {
        /// <summary>
        /// Both keys keep the rolled deal across reloads; UnregisterGamePref deletes them so the
        /// next Load rolls a new one.
        /// </summary>
        private const string INPUT_GRADE_PREF_KEY = "Django_InputGrade";
        private const string OUTPUT_GEAR_PREF_KEY = "Django_OutputGear";

        /// <summary>
        /// The grade the player pays with; it also sets the look of every panel and is given to the
        /// deck that picks the output gear.
        /// </summary>
        public GradeNames InputGradeName;
        public GearNames OutputGearName;

        public Transform UIDetailsPoint;
        /// <summary>
        /// Index 0 is punched as the input panel and index 1 as the output panel, so the order of
        /// the children matters.
        /// </summary>
        public GearPanelRenderer[] PanelRenderers;

        public GearIconRenderer InputGearRenderer;
        public GearIconRenderer OutputGearRenderer;
        public XSpriteRenderer InputEffectRenderer;
        public XSpriteRenderer OutputEffectRenderer;
        public XBehaviour GearGroup;

        private int _purchaseCount;
        /// <summary>
        /// The details UI for the output gear while the player is in range; it is null when none is
        /// spawned.
        /// </summary>
        private UI.UIGearDetails _details;

        public override void AutoGetComponents()
        {
            // The paths are relative to this object, so a renamed child leaves its field null;
            // every later use checks for null.
            InputGearRenderer = this.FindComponent<GearIconRenderer>("Renderer/Gears/Input Panel/Input Gear");
            OutputGearRenderer = this.FindComponent<GearIconRenderer>("Renderer/Gears/Output Panel/Output Gear");
            InputEffectRenderer = this.FindComponent<XSpriteRenderer>("Renderer/Gears/Input Panel/Input Effect");
            OutputEffectRenderer = this.FindComponent<XSpriteRenderer>("Renderer/Gears/Output Panel/Output Effect");
            PanelRenderers = GetComponentsInChildren<GearPanelRenderer>();
        }

        public void OnSpawn()
        {
            // Load must run first because the panel sprite and the output icon read InputGradeName
            // and OutputGearName, which it sets.
            Load();
            SetGearPanelSprite();
            ResetInputGearSprite();
            SetOutputGearSprite();
            // Both effects start off and only light briefly through the flicker helpers.
            DeactiveInputEffect();
            DeactiveOutputEffect();

            // Before the tutorial is complete the gear group stays hidden until the first talk box
            // closes.
            if (CheckCompleteTutorial())
            {
                ShowGearGroup();
            }
            else
            {
                HideGearGroup();
            }
        }

        public void OnDespawn()
        {
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            if (CheckCompleteTutorial())
            {
                // Spawn does nothing if a panel already exists, and Setup then fills the panel
                // with the current deal.
                SpawnOutputGearDetails();
                SetOutputGearDetails();
            }
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();
            // The panel is despawned on every exit, whether or not the tutorial allowed it to
            // spawn.
            DespawnOutputGearDetails();
        }

        public override void Talk()
        {
            base.Talk();
            DespawnExclamation();
        }

        protected override void OnCloseTalkbox()
        {
            // A talk that closes before the tutorial is complete reveals the gear group and
            // flashes both panels.
            if (CheckCompleteTutorial() == false)
            {
                ShowGearGroup();
                FlickerInputEffect();
                FlickerOutputEffect();
            }

            base.OnCloseTalkbox();
        }

        public override bool TryOperate()
        {
            // Currency is spent inside TryExchange, so base.TryOperate is reached only after the
            // trade has been paid for.
            if (TryExchange())
            {
                return base.TryOperate();
            }

            return false;
        }

        public override void Operate()
        {
            base.Operate();
            // Exchange changes the output gear's level, so the details panel is refreshed
            // afterwards to show the new level.
            Exchange();
            SetOutputGearDetails();
        }

        public override void Operated()
        {
            base.Operated();
            // Clearing the flag lets the player trade again and again with the same NPC.
            isOperated = false;
        }

        public override void UnregisterGamePref()
        {
            GamePrefs.Delete(INPUT_GRADE_PREF_KEY);
            GamePrefs.Delete(OUTPUT_GEAR_PREF_KEY);
        }

        //==================================================================================
        private void SpawnSameGearWarningText()
        {
            string content = StringGetter.GetWarningText(WarningTypes.SameGearOfGrade);
            string textGradeName = StringGetter.GetGradeName(InputGradeName);
            // The warning text is a format string, and its placeholder receives the localized
            // grade name.
            XFloatyTextManager.Instance.RegisterSpawnContent(FloatyPoint, string.Format(content, textGradeName));
        }

        private void SpawnNoHaveGearWarningText()
        {
            string content = StringGetter.GetWarningText(WarningTypes.NotHaveGearOfGrade);
            string textGradeName = StringGetter.GetGradeName(InputGradeName);
            XFloatyTextManager.Instance.RegisterSpawnContent(FloatyPoint, string.Format(content, textGradeName));
        }

        private void Load()
        {
            // Node : 입력 등급
            if (GamePrefs.HasKey(INPUT_GRADE_PREF_KEY))
            {
                // The grade is stored as an int and converted back; the fallback of 0 is not
                // reached because HasKey was checked first.
                InputGradeName = GamePrefs.GetInt(INPUT_GRADE_PREF_KEY, 0).IntToEnum32<GradeNames>();
            }
            else
            {
                SetInputGradeName();
            }

            // Node : 출력 장비
            if (GamePrefs.HasKey(OUTPUT_GEAR_PREF_KEY))
            {
                OutputGearName = GamePrefs.GetInt(OUTPUT_GEAR_PREF_KEY, 0).IntToEnum32<GearNames>();
            }
            else
            {
                // The output gear is rolled only when no saved value exists, and it reads
                // InputGradeName, which the block above has already set.
                SetOutputGearName();
            }
        }

        private void SetInputGradeName()
        {
            // The grade is drawn from the gacha table for this NPC and saved at once so the deal
            // stays fixed.
            InputGradeName = GachaEx.GachaGrade(GachaNames.DjangoOutside);
            GamePrefs.SetInt(INPUT_GRADE_PREF_KEY, InputGradeName.Enum32ToInt());
            GamePrefs.AddLocalKey(INPUT_GRADE_PREF_KEY);
        }

        private void SetOutputGearName()
        {
            // The deck is given the regular gear type and the input grade before a name is picked
            // from it.
            GearDeck deck = new GearDeck()
            {
                GearType = GearTypes.Gear,
                GradeName = InputGradeName
            };

            OutputGearName = deck.PickCandidateName();
            GamePrefs.SetInt(OUTPUT_GEAR_PREF_KEY, OutputGearName.Enum32ToInt());
            GamePrefs.AddLocalKey(OUTPUT_GEAR_PREF_KEY);
        }

        private bool TryExchange()
        {
            // A grade or gear of None means no deal exists, so the trade is refused without a
            // warning.
            if (InputGradeName == GradeNames.None)
            {
                return false;
            }

            if (OutputGearName == GearNames.None)
            {
                return false;
            }

            // 경고 : 선택한 등급의 장비를 가지고 있지 않음
            List<GearNames> inputCandidateNames = new List<GearNames>();
            // Both regular and broken gear of the grade count as payment.
            inputCandidateNames.AddRange(GameApp.data.gear.FindGears(InputGradeName, GearTypes.Gear));
            inputCandidateNames.AddRange(GameApp.data.gear.FindGears(InputGradeName, GearTypes.Broken));

            if (inputCandidateNames.Count == 0)
            {
                SpawnNoHaveGearWarningText();
                return false;
            }

            // 경고 : 교환할 장비가 같음
            if (inputCandidateNames.Count == 1)
            {
                if (inputCandidateNames[0] == OutputGearName)
                {
                    SpawnSameGearWarningText();
                    return false;
                }
            }

            // Currency is charged only after the ownership checks pass, so those two warnings cost
            // the player nothing.
            if (TryUseCurrencyWithUI() == false)
            {
                return false;
            }

            // 경고 : 출력 장리 레벨 최대치 도달
            if (GameApp.data.gear.ContainsKey(OutputGearName))
            {
                // Only gear the player owns can be at max level, so gear that isn't held skips
                // this lookup.
                GearData gearData = JsonDataManager.FindGearDataClone(OutputGearName);
                if (gearData.CheckMaxLevel())
                {
                    SpawnWarningFloatyText();
                    return false;
                }
            }

            return true;
        }

        private void Exchange()
        {
            // The input gear is picked here, after TryExchange, from the same two lists but with
            // the output gear left out.
            GearNames inputGearName = PickInputGearName();

            // Node : 입력 장비 제거
            if (inputGearName != GearNames.None)
            {
                // The input gear loses a level, and its icon shows in the input slot until the
                // timer clears it.
                GameApp.data.gear.Downgrade(inputGearName);
                SetInputGearSprite(inputGearName);
                FlickerInputEffect();
                PunchInputGearPanel();

                // After one second the input icon clears and the output side flashes and punches,
                // so the trade plays as a hand-over from input to output. The output gear itself
                // is granted right after this call, not when the timer fires.
                CoroutineNextTimer(1.0f, () =>
                {
                    ResetInputGearSprite();
                    FlickerInputEffect();
                    FlickerOutputEffect();
                    PunchOutputGearPanel();
                });
            }

            // Node : 출력 장비 획득
            AddGear();
        }

        /// <summary>
        /// A broken candidate is returned first, otherwise a random one. Example: candidates A, B
        /// (broken) and C with C as the output gear return B. List.Remove drops only the first
        /// matching entry.
        /// </summary>
        private GearNames PickInputGearName()
        {
            // Node : 장비 + 고장난 장비 취합
            List<GearNames> inputCandidateNames = new List<GearNames>();
            inputCandidateNames.AddRange(GameApp.data.gear.FindGears(InputGradeName, GearTypes.Gear));
            inputCandidateNames.AddRange(GameApp.data.gear.FindGears(InputGradeName, GearTypes.Broken));

            // Node : 출력 장비와 일치하는 후보가 있을 경우 제거
            if (inputCandidateNames.Contains(OutputGearName))
            {
                inputCandidateNames.Remove(OutputGearName);
            }

            // Node : 고장난 장비 우선적으로 선정
            for (int i = 0; i < inputCandidateNames.Count; i++)
            {
                if (inputCandidateNames[i].CheckBrokenGear())
                {
                    return inputCandidateNames[i];
                }
            }

            // Node : 후보 중 랜덤으로 선정
            return inputCandidateNames[RandomEx.Range(0, inputCandidateNames.Count)];
        }

        private void AddGear()
        {
            // An owned output gear gains a level; otherwise the gear is added fresh.
            if (GameApp.data.gear.ContainsKey(OutputGearName))
            {
                GameApp.data.gear.Upgrade(OutputGearName);
            }
            else
            {
                GameApp.data.gear.Add(OutputGearName);
            }
        }

        private void SetInputGearSprite(GearNames inputGearName)
        {
            if (InputGearRenderer != null)
            {
                InputGearRenderer.SetIcon(inputGearName);
                InputGearRenderer.PunchScaleShort1Rewind();
            }
        }

        private void ResetInputGearSprite()
        {
            if (InputGearRenderer != null)
            {
                // This clears the input slot, on spawn and again one second after each trade.
                InputGearRenderer.ResetIcon();
            }
        }

        private void SetOutputGearSprite()
        {
            if (OutputGearRenderer != null)
            {
                OutputGearRenderer.SetIcon(OutputGearName);
            }
        }

        private void ShowGearGroup()
        {
            if (GearGroup != null)
            {
                GearGroup.SetActive(true);
            }
        }

        private void HideGearGroup()
        {
            if (GearGroup != null)
            {
                GearGroup.SetActive(false);
            }
        }

        private void SetGearPanelSprite()
        {
            if (PanelRenderers != null)
            {
                for (int i = 0; i < PanelRenderers.Length; i++)
                {
                    // Every panel takes its look from the input grade.
                    PanelRenderers[i].Setup(InputGradeName);
                }
            }
        }

        private void PunchInputGearPanel()
        {
            // The length checks let a prefab with fewer panels skip the punch instead of indexing
            // out of range.
            if (PanelRenderers != null && PanelRenderers.Length > 0)
            {
                PanelRenderers[0].PunchScaleShort1Rewind();
            }
        }

        private void PunchOutputGearPanel()
        {
            if (PanelRenderers != null && PanelRenderers.Length > 1)
            {
                PanelRenderers[1].PunchScaleShort1Rewind();
            }
        }

        private void FlickerInputEffect()
        {
            if (InputEffectRenderer != null)
            {
                InputEffectRenderer.SetActive(true);
                // The effect shows for 0.05 seconds and is then hidden by the timer callback.
                CoroutineNextTimer(0.05f, DeactiveInputEffect);
            }
        }

        private void DeactiveInputEffect()
        {
            if (InputEffectRenderer != null)
            {
                InputEffectRenderer.SetActive(false);
            }
        }

        private void FlickerOutputEffect()
        {
            if (OutputEffectRenderer != null)
            {
                OutputEffectRenderer.SetActive(true);
                CoroutineNextTimer(0.05f, DeactiveOutputEffect);
            }
        }

        private void DeactiveOutputEffect()
        {
            if (OutputEffectRenderer != null)
            {
                OutputEffectRenderer.SetActive(false);
            }
        }

        private void SpawnOutputGearDetails()
        {
            // The guard keeps one details panel per NPC.
            if (_details == null)
            {
                _details = ResourcesManager.SpawnGearDetails(UIDetailsPoint);
            }
        }

        private void DespawnOutputGearDetails()
        {
            if (_details != null)
            {
                _details.Despawn();
                // _details is reset to null so the next sensor enter spawns a new panel.
                _details = null;
            }
        }

        private void SetOutputGearDetails()
        {
            if (_details != null)
            {
                // This runs on sensor enter and after each trade. It does nothing while no panel
                // is spawned, for example before the tutorial is complete.
                _details.Setup(OutputGearName, InputGradeName, true, false);
            }
        }

        private void SpawnWarningFloatyText()
        {
            // The warning shows on the player's floaty text, not at this NPC's FloatyPoint, and is
            // skipped when no player character exists.
            if (CharacterManager.playerCharacter != null && CharacterManager.playerCharacter.floatyTextManager != null)
            {
                CharacterManager.playerCharacter.floatyTextManager.SpawnFloatyWarningText(WarningTypes.GearMaxLevel);
            }
        }
    }
}
