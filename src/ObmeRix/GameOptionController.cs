/*
 * Component wrapper around GameOption's input lock, suited to scene or event wiring. Each lock
 * call increments GameOption's lock counter and each unlock decrements it, so locks and unlocks
 * must be paired. The delayed overloads schedule the same call through CoroutineNextTimer. The
 * cheat methods toggle infinite mana.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GameOptionController : XBehaviour
    {
        /// <summary>
        /// When set, OnStart takes one input lock. Something else must release it later with a
        /// matching unlock.
        /// </summary>
        [SerializeField]
        public bool LockCharacterInputOnStart = false;


        #region XBehaviour

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (LockCharacterInputOnStart)
            {
                LockCharacterInput();
            }
        }

        #region 입력 제어

        public void LockCharacterInput()
        {
            GameOption.LockCharacterInput();
        }

        public void UnlockCharacterInput()
        {
            GameOption.UnlockCharacterInput();
        }

        /// <summary>
        /// A positive delay defers the lock through CoroutineNextTimer. A zero or negative delay
        /// locks at once. Either way, the counter is incremented exactly once.
        /// </summary>
        public void LockCharacterInput(float delayTime)
        {
            if (delayTime > 0f)
            {
                CoroutineNextTimer(delayTime, delegate ()
                {
                    GameOption.LockCharacterInput();
                });
            }
            else
            {
                GameOption.LockCharacterInput();
            }
        }

        /// <summary>
        /// Mirrors the delayed lock. GameOption clamps the counter at zero, so extra unlocks cannot
        /// push it negative.
        /// </summary>
        public void UnlockCharacterInput(float delayTime)
        {
            if (delayTime > 0f)
            {
                CoroutineNextTimer(delayTime, delegate ()
                {
                    GameOption.UnlockCharacterInput();
                });
            }
            else
            {
                GameOption.UnlockCharacterInput();
            }
        }

        #endregion
        #region CHEAT

        /// <summary>
        /// Turns infinite mana on; ResetManaInfinity turns it off. Both go through
        /// GameOption.SetManaInfinity.
        /// </summary>
        public void SetManaInfinity()
        {
            GameOption.SetManaInfinity(true);
        }

        public void ResetManaInfinity()
        {
            GameOption.SetManaInfinity(false);
        }

        #endregion

        #endregion
    }
}
