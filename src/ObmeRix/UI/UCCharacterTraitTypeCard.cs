/*
 * Groups the step rows of one trait type. AutoSetting pushes this card's TraitType into every
 * child step. Setup does the same and also rebuilds each step.
 */
namespace ObmeRix.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UCCharacterTraitTypeCard : XBehaviour
    {
        public CharacterTraitTypes TraitType;

        public UCCharacterTraitStep[] PassiveSteps;

        public override void AutoGetComponents()
        {
            PassiveSteps = GetComponentsInChildren<UCCharacterTraitStep>();
        }

        public override void AutoSetting()
        {
            if (PassiveSteps != null)
            {
                for (int i = 0; i < PassiveSteps.Length; i++)
                {
                    PassiveSteps[i].TraitType = TraitType;
                }
            }
        }

        public void Setup()
        {
            if (PassiveSteps != null)
            {
                for (int i = 0; i < PassiveSteps.Length; i++)
                {
                    PassiveSteps[i].TraitType = TraitType;
                    PassiveSteps[i].Setup();
                }
            }
        }

        /// <summary>
        /// Returns the first child step whose Step equals the argument, or null when none match.
        /// </summary>
        public UCCharacterTraitStep GetStep(int step)
        {
            for (int i = 0; i < PassiveSteps.Length; i++)
            {
                if (PassiveSteps[i].Step == step)
                {
                    return PassiveSteps[i];
                }
            }
            return null;
        }
    }
}
