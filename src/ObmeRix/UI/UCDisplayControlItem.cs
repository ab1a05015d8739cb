/*
 * Defines the contract for one row of the display settings panel, and UCDisplayOption, a row that
 * switches fullscreen, borderless or vsync. Setup copies the current GameOption flag into
 * m_isDecided, and Decide flips that flag and writes it back. The Selected image shows the on
 * state, while Focus and the text color show the highlight.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public abstract class UCDisplayControlItem : XBehaviour
    {
        public int Index;

        public abstract void Setup();

        public abstract void Refresh();

        public abstract void Select();

        public abstract void Deselect();

        public abstract bool Decide();

        public abstract void Cancel();

        public abstract void Execute();
    }

    public class UCDisplayOption : UCDisplayControlItem
    {
        /// <summary>
        /// Picks which GameOption flag the row reads and writes.
        /// </summary>
        public enum Types
        {
            FullScreen,
            Borderless,
            VSync,
        }

        public Types Type;
        public UCBaseImage Focus;
        public UCBaseImage Selected;
        public UCBaseText ContentText;

        private Vector2Int m_borderSize = new Vector2Int(8, 40);
        /// <summary>
        /// The row's on or off state, kept in step with the GameOption flag it controls.
        /// </summary>
        private bool m_isDecided;

        //======================================================================

        public override void Setup()
        {
            // There is no default case, so a value outside the three types leaves the state
            // unchanged.
            switch (Type)
            {
                case Types.FullScreen:
                    {
                        m_isDecided = GameOption.IsFullScreen;
                    }
                    break;

                case Types.Borderless:
                    {
                        m_isDecided = GameOption.IsBorderless;
                    }
                    break;

                case Types.VSync:
                    {
                        m_isDecided = GameOption.IsVSync;
                    }
                    break;
            }

            if (Selected != null)
            {
                Selected.SetActive(m_isDecided);
            }
        }

        public override void Refresh()
        {
        }

        public override void Select()
        {
            if (Focus != null)
            {
                Focus.SetActive(true);
            }
            if (ContentText != null)
            {
                // The selected state changes the text color; Deselect sets it back to the enabled
                // color.
                ContentText.RefreshSelectColor(TextStates.Selected);
            }
        }

        public override void Deselect()
        {
            if (Focus != null)
            {
                Focus.SetActive(false);
            }
            if (ContentText != null)
            {
                ContentText.RefreshSelectColor(TextStates.Enabled);
            }
        }

        public override bool Decide()
        {
            // The state is flipped before it is applied: fullscreen on becomes false, then
            // SetFullScreen(false).
            m_isDecided = !m_isDecided;
            switch (Type)
            {
                case Types.FullScreen:
                    GameOption.SetFullScreen(m_isDecided);
                    // Fullscreen and borderless changes queue a border update after 0.1 seconds;
                    // vsync does not.
                    CoroutineNextRealTimer(0.1f, GameOption.UpdateBorderless);
                    break;

                case Types.Borderless:
                    GameOption.SetBorderless(m_isDecided);
                    CoroutineNextRealTimer(0.1f, GameOption.UpdateBorderless);
                    break;

                case Types.VSync:
                    GameOption.SetVSync(m_isDecided);
                    break;
            }

            if (Selected != null)
            {
                Selected.SetActive(m_isDecided);
            }

            // Always returns false.
            return false;
        }

        public override void Cancel()
        {
        }

        public override void Execute()
        {
        }
    }
}
