/*
 * Base for rows of the settings list: the list assigns Index and matches it against its cursor to
 * call Select, Deselect and Decide, and ResetItems calls ResetValues and then Refresh. Type
 * defaults to ProgressBar.
 */
using UnityEngine;
using ObmeRix.Data;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public abstract class UCSettingControlItem : XBehaviour
    {
        public enum Types
        {
            ProgressBar,
            Option,
            Initializer,
        }

        public int Index;

        public abstract void ResetValues();
        public abstract void Setup();
        public abstract void Refresh();
        public abstract void Select();
        public abstract void Deselect();
        public abstract bool Decide();
        public abstract void Cancel();
        public abstract void Execute();

        public virtual Types Type
        {
            get { return Types.ProgressBar; }
        }
    }
}
