/*
 * Base class for menus driven by the UI commands of InputManager. Each UpdateInput call reads one
 * command set and sends it to the first matching branch in a fixed order: direction, submit,
 * cancel, restock, then hold-to-upgrade. Every branch except hold clears the command in
 * InputManager so it is not handled twice. Derived classes override the empty move, Decide,
 * Cancel, Restock and Upgrade hooks; the Try checks return false here, so restock and upgrade do
 * nothing by default. Activate clears the per-opening state, StartInputBlockTimeOnOpen drops input
 * for a short window, and Deactivate ends that window and clears any hold progress.
 */
using ObmeRix.Audio;
using UnityEngine;

namespace ObmeRix.UI
{
    /// <summary>
    /// UI 입력 모듈
    /// - InputManager 의 UI 명령을 읽어서 이동/결정/취소/재고 갱신/강화(꾹 누르기)를 호출한다.
    /// - 이동한 경우(_isMove) OnMove 를 호출한다.
    /// - 입력을 처리한 명령은 InputManager 에서 초기화하여 다음 프레임에 다시 처리되지 않도록 한다.
    /// </summary>
    public class XInputUIModule : XBehaviour
    {
        // 열린 직후 입력을 막는 시간 (실제 시간)
        private const float kInputBlockTimeOnOpen = 0.2f;

        public int MaxIndex;

        // 입력으로 닫을 수 없음
        public bool IsBlockInputClose;

        // 열려있는 동안 게임 시간을 멈추지 않음
        public bool IsBlockStopTimer;

        [Header("SFX")]
        public string MoveSFX;
        public string SelectSFX;
        public string SuccessSFX;
        public string FailureSFX;

        protected int _selectedIndex;
        protected int _decidedIndex;

        protected bool _isMove;
        protected bool _isDecided;
        protected bool _isSuccessed;

        // 이번 프레임에 읽은 UI 명령
        protected UICommandInfo UICommand = new UICommandInfo();

        /// <summary>
        /// m_inputBlock is a switch that callers turn on and off. The end time is a separate block
        /// that expires by itself, and either one stops UpdateInput.
        /// </summary>
        private bool m_inputBlock;
        private float m_inputBlockEndTime;

        public bool InputBlock
        {
            get { return m_inputBlock; }
        }

        public virtual void SetInputBlock(bool value)
        {
            m_inputBlock = value;
        }

        /// <summary>
        /// 입력을 받기 시작한다. (열릴 때마다 결정/성공 상태를 초기화)
        /// </summary>
        public virtual void Activate()
        {
            m_inputBlock = false;
            _isMove = false;
            _isDecided = false;
            _isSuccessed = false;
        }

        public virtual void Deactivate()
        {
            _isMove = false;
            // Zeroing the end time ends any open-time block at once, because unscaled time is
            // never below 0.
            m_inputBlockEndTime = 0f;
            ResetHold();
        }

        /// <summary>
        /// 열린 직후 잠깐 동안 입력을 받지 않는다.
        /// (게임 시간이 멈춰도 흐르는 실제 시간 기준)
        /// </summary>
        protected void StartInputBlockTimeOnOpen()
        {
            // Unscaled time keeps the 0.2 s window running even while the time scale is 0. If the
            // menu opens at 10.0 s, input is dropped until 10.2 s.
            m_inputBlockEndTime = Time.unscaledTime + kInputBlockTimeOnOpen;
        }

        private bool IsInputBlockTimeOnOpen
        {
            get { return Time.unscaledTime < m_inputBlockEndTime; }
        }

        #region Input

        public virtual void UpdateInput()
        {
            // An explicit block leaves the pending command in InputManager untouched, unlike the
            // open-time block below, which throws it away.
            if (InputBlock)
            {
                return;
            }

            if (IsInputBlockTimeOnOpen)
            {
                // 열린 직후의 입력은 나중에 처리하지 않고 버린다.
                InputManager.ResetUICommand();
                return;
            }

            UICommand = InputManager.GetUICommand();

            // Each branch clears the command and returns, so at most one kind of command acts per
            // call. A direction and a submit that arrive together only move.
            if (UpdateDirectional())
            {
                InputManager.ResetUICommand();
                return;
            }

            if (UICommand.submit)
            {
                InputManager.ResetUICommand();
                Decide();
                return;
            }

            if (UICommand.cancel)
            {
                InputManager.ResetUICommand();
                Cancel();
                return;
            }

            if (UICommand.restock)
            {
                InputManager.ResetUICommand();
                // The command is used up even when TryRestock refuses, so a refused restock is not
                // tried again on the next frame.
                if (TryRestock())
                {
                    Restock();
                }
                return;
            }

            // Hold is reached only when no direction, submit, cancel or restock came in. It does
            // not clear the command, so hold progress builds up across frames.
            UpdateHold();
        }

        private bool UpdateDirectional()
        {
            if (UICommand.isChangedDirectional == false)
            {
                return false;
            }

            // The vertical and horizontal axes are checked separately, so a diagonal calls one
            // vertical and one horizontal hook in the same call.
            if (UICommand.directionalY > 0f)
            {
                MoveUp();
            }
            else if (UICommand.directionalY < 0f)
            {
                MoveDown();
            }

            if (UICommand.directionalX < 0f)
            {
                MoveLeft();
            }
            else if (UICommand.directionalX > 0f)
            {
                MoveRight();
            }

            // _isMove is set only by overriding hooks. It is cleared before OnMove, so a diagonal
            // that moved on both axes still plays one move sound.
            if (_isMove)
            {
                _isMove = false;
                OnMove();
            }

            // This returns true even when both axes are zero, so a change back to neutral still
            // uses up the command.
            return true;
        }

        /// <summary>
        /// 결정 버튼을 꾹 누르고 있는 동안 강화를 시도하고, 다 채우면 강화한다.
        /// 버튼을 떼면(dragUp) 한번 더 시도하여 진행 상태를 되돌린다.
        /// </summary>
        private void UpdateHold()
        {
            if (UICommand.upgradeTime > 0f || UICommand.dragUp)
            {
                if (TryUpgrade())
                {
                    // Upgrade runs only when the hold rate reaches 1 and TryUpgrade still allows
                    // it; below 1, a successful try just lets the hold continue.
                    if (UICommand.upgradeRate >= 1f)
                    {
                        Upgrade();
                    }
                }
                else if (UICommand.upgradeRate >= 1f)
                {
                    // A refused try at full rate plays the failure sound and clears hold progress
                    // both in UICommand and in the input system, so the next hold starts from
                    // zero.
                    OnFailure();
                    ResetHold();
                }
            }
        }

        /// <summary>
        /// 꾹 누르고 있는 시간과 양을 초기화
        /// </summary>
        protected void ResetHold()
        {
            UICommand.ResetHold();

            // When there is no input system, only the local copy of the hold values is cleared.
            if (InputManager.InputSystem != null)
            {
                InputManager.InputSystem.ResetUIHoldValue();
            }
        }

        #endregion Input

        #region Commands

        protected virtual void MoveUp()
        {
        }

        protected virtual void MoveDown()
        {
        }

        protected virtual void MoveLeft()
        {
        }

        protected virtual void MoveRight()
        {
        }

        protected virtual void OnMove()
        {
            PlaySFX(MoveSFX);
        }

        protected virtual void Decide()
        {
        }

        public virtual void Cancel()
        {
        }

        protected virtual bool TryRestock()
        {
            return false;
        }

        protected virtual void Restock()
        {
        }

        protected virtual bool TryUpgrade()
        {
            return false;
        }

        protected virtual void Upgrade()
        {
        }

        #endregion Commands

        #region SFX

        protected virtual void OnSeclet()
        {
            PlaySFX(SelectSFX);
        }

        protected virtual void OnSuccess()
        {
            PlaySFX(SuccessSFX);
        }

        protected virtual void OnFailure()
        {
            PlaySFX(FailureSFX);
        }

        private void PlaySFX(string clipName)
        {
            // An empty clip name means no sound, so a blank SFX field silences that event.
            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }

            AudioManager.PlaySFXOneShot(ResourcesManager.LoadClip(clipName));
        }

        #endregion SFX
    }
}
