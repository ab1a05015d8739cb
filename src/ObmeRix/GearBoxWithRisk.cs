/*
 * A gear box that, when operated, may raise the stage's danger level and then offers one or three
 * gear candidates through its child GearForSelect slots. TrySpawn chooses a gacha kind and
 * candidate names, and refuses when the first name is None. OnSpawn locks the slots and rolls the
 * broken and solo states from the stage's risk traits. Operate picks the candidates again with the
 * current flags and sets the slots up, and the operate animation event then spawns them. When a
 * slot is taken, its Operated call closes every listed slot, and adding a risk trait mid-stage
 * rerolls the broken or solo state.
 */
using System;
using Lean.Pool;
using UnityEngine;

namespace ObmeRix
{
    public class GearBoxWithRisk : MapObject, IPoolable
    {
        /// <summary>
        /// Base chance for Operate to raise danger by one. TryRiskLevelUp adds the player's
        /// RiskLevelUpChance stat to it.
        /// </summary>
        [Range(0, 1)]
        public float RiskLevelUpChance = 0.7f;

        public GearForSelect[] Gears;

        public XSpriteRenderer BrokenGear;

        public Transform InteractionPoint;

        /// <summary>
        /// Chosen by PickGacha and passed, together with the broken flag, to GearEx.PickGearNames
        /// on every candidate pick.
        /// </summary>
        private GachaNames _gachaName;

        /// <summary>
        /// Written by PickCandidates. The setup, spawn and operated loops visit only slots that
        /// have an entry here, and log an error when it is null.
        /// </summary>
        private GearNames[] _candidateGearNames;

        private bool _isSolo;

        private bool _isBroken;

        /// <summary>
        /// Candidate count for a box that is not solo. A solo box offers a single candidate.
        /// </summary>
        private const int kGearBoxWithRiskGearCount = 3;

        public override void AutoGetComponents()
        {
            Gears = GetComponentsInChildren<GearForSelect>();
            BrokenGear = this.FindComponent<XSpriteRenderer>("Renderer/Broken Gear");
        }

        public override void AutoSetting()
        {
            if (this.Gears != null)
            {
                for (int i = 0; i < this.Gears.Length; i++)
                {
                    // Each slot's Index matches its order under this box.
                    Gears[i].Index = i;
                }
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent<int>.Register(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnRiskTraitAdded);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<int>.Unregister(GlobalEventType.STAGE_RISK_TRAIT_ADDED, OnRiskTraitAdded);
        }

        private void OnRiskTraitAdded(int riskTriatTID)
        {
            // Only the BrokenGear and SoloGear traits are handled here; other traits are ignored.
            RiskTraitNames riskTraitName = BitConvert.IntToEnum32<RiskTraitNames>(riskTriatTID);
            if (riskTraitName == RiskTraitNames.BrokenGear)
            {
                // Adding the trait rerolls the broken state with a coin flip, so an already broken
                // box can become whole again.
                if (CheckBrokenGear())
                {
                    ActivateBrokenGear();
                }
                else
                {
                    DeactivateBrokenGear();
                }
                return;
            }

            if (riskTraitName == RiskTraitNames.SoloGear)
            {
                SetSoloGear();
            }
        }

        public bool TrySpawn()
        {
            // Candidates are picked with the solo flag as it stands before OnSpawn rolls it.
            // Operate picks again.
            PickGacha();

            if (_isSolo)
            {
                PickCandidates(1);
            }
            else
            {
                PickCandidates(kGearBoxWithRiskGearCount);
            }

            // An empty array passes; only a first entry of None makes the spawn fail.
            if (_candidateGearNames.Length > 0 && _candidateGearNames[0] == GearNames.None)
            {
                return false;
            }

            return true;
        }

        public void OnSpawn()
        {
            // Slots start locked with sensors off. SpawnCandidates turns on the sensors of slots
            // it spawns, and each slot unlocks when the player enters its sensor.
            LockCandidates();

            if (CheckBrokenGear())
            {
                ActivateBrokenGear();
            }
            else
            {
                DeactivateBrokenGear();
            }

            SetSoloGear();
        }

        public override bool TryOperate(Character character)
        {
            if (!base.TryOperate(character))
            {
                if (_sensor != null)
                {
                    // When the base refuses the operation, the sensor shows its price interaction.
                    _sensor.PressPriceInteraction();
                }
                return false;
            }
            return true;
        }

        public override void Operate()
        {
            // Danger is raised first, then candidates are picked again so that the current solo
            // and broken flags take effect.
            if (TryRiskLevelUp())
            {
                GameApp.data.stage.DangerLevelUp(1);
            }

            if (_isSolo)
            {
                PickCandidates(1);
            }
            else
            {
                PickCandidates(kGearBoxWithRiskGearCount);
            }

            SetupCandidates();
            base.Operate();

            // The broken state is cleared only after candidates were picked with it, so it shapes
            // only this opening.
            DeactivateBrokenGear();
        }

        public override void Operated()
        {
            // A slot's Operate calls this through its GearBox field. Every listed slot is then
            // force-closed, including the one just taken.
            OperatedCandidates();
        }

        public override void OnAnimationOperateEvent()
        {
            // Slots appear on the operate animation event rather than inside Operate.
            SpawnCandidates();
        }

        protected void LockCandidates()
        {
            for (int i = 0; i < this.Gears.Length; i++)
            {
                this.Gears[i].Lock();
                this.Gears[i].DeactiveSensor();
            }
        }

        protected void PickGacha()
        {
            // The three kinds go into a fresh deck that is shuffled before one is drawn, so each
            // call can choose a different kind.
            Deck<GachaNames> deck = new Deck<GachaNames>();

            deck.AddRange(new GachaNames[]
            {
                GachaNames.GearWithRisk1,
                GachaNames.GearWithRisk2,
                GachaNames.GearWithRisk3,
            });

            deck.Shuffle();

            _gachaName = deck.Pick();
        }

        protected void PickCandidates(int candidateCount)
        {
            _candidateGearNames = GearEx.PickGearNames(candidateCount, _gachaName, _isBroken);
        }

        private bool GetDoubleLevelUp()
        {
            // A double level-up happens when the stat is nonzero and exceeds a random roll. For
            // example, a stat of 0.25 against a roll of 0.1 gives a double. One roll covers all
            // candidates of this opening.
            float chance = StatEx.FindPlayerValue(StatNames.DoubleGearChance);
            if (!ValueTypeEx.IsZero(chance) && chance > RandomEx.GetFloatValue())
            {
                return true;
            }
            return false;
        }

        protected void SetupCandidates()
        {
            if (_candidateGearNames == null)
            {
                Log.Error("기어박스의 후보기어가 설정되지 않았다. {0}", this.GetHierarchyPath());
                return;
            }

            bool isDoubleLevelUp = GetDoubleLevelUp();

            // Slots beyond the candidate count keep their earlier setup. For example, a solo box
            // with three slots sets only slot 0.
            for (int i = 0; i < this.Gears.Length; i++)
            {
                if (i >= this._candidateGearNames.Length)
                {
                    break;
                }
                this.Gears[i].Setup(this._candidateGearNames[i], isDoubleLevelUp);
            }
        }

        protected void SpawnCandidates()
        {
            if (_candidateGearNames == null)
            {
                Log.Error("기어박스의 후보기어가 설정되지 않았다. {0}", this.GetHierarchyPath());
                return;
            }

            for (int i = 0; i < this.Gears.Length; i++)
            {
                if (i >= this._candidateGearNames.Length)
                {
                    break;
                }

                // A slot whose name is None refuses to spawn and is not shown.
                if (this.Gears[i].TrySpawn())
                {
                    this.Gears[i].Spawn();
                    this.Gears[i].ActiveSensor();
                }
            }
        }

        protected void OperatedCandidates()
        {
            if (_candidateGearNames == null)
            {
                Log.Error("기어박스의 후보기어가 설정되지 않았다. {0}", this.GetHierarchyPath());
                return;
            }

            for (int i = 0; i < this.Gears.Length; i++)
            {
                if (i >= this._candidateGearNames.Length)
                {
                    break;
                }
                this.Gears[i].ForceOperated();
            }
        }

        protected bool TryRiskLevelUp()
        {
            // Max라면
            if (GameApp.data.stage.CheckDangerLevelMax())
            {
                return false;
            }

            float roll = RandomEx.GetFloatValue();
            float chanceByUpgrade = StatEx.FindPlayerValue(StatNames.RiskLevelUpChance);
            // For example, a base of 0.7 plus a stat of 0.1 gives 0.8: a roll of 0.75 raises
            // danger and a roll of 0.85 does not.
            if (roll < RiskLevelUpChance + chanceByUpgrade)
            {
                return true;
            }
            return false;
        }

        private bool CheckBrokenGear()
        {
            if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.BrokenGear))
            {
                // With the trait present the box is broken on a coin flip; without it, the box is
                // never broken.
                return RandomEx.GetBoolValue();
            }

            return false;
        }

        private void ActivateBrokenGear()
        {
            if (BrokenGear != null)
            {
                BrokenGear.SetActive(true);
            }
            // PickCandidates reads this on the next pick.
            _isBroken = true;
        }

        private void DeactivateBrokenGear()
        {
            if (BrokenGear != null)
            {
                BrokenGear.SetActive(false);
            }
            _isBroken = false;
        }

        private void SetSoloGear()
        {
            if (GameApp.data.stage.ContaisRiskTrait(RiskTraitNames.SoloGear))
            {
                // Solo is a coin flip only while the stage has the SoloGear trait; otherwise it is
                // off.
                _isSolo = RandomEx.GetBoolValue();
                return;
            }

            _isSolo = false;
        }
    }
}
