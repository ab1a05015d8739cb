/*
 * Common base for rows of the input-settings list: the owning list matches Index against its
 * cursor and calls Select, Deselect and Decide, and a true result from a KeyBinds row starts key
 * capture.
 */
using UnityEngine;
using ObmeRix.Data;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public abstract class UCInputControlItem : XBehaviour
    {
        public enum Types
        {
            KeyBinds,
            Option,
            Initializer,
        }

        public int Index;
        public CommandNames CommandName;

        public abstract void Setup(CommandNames commandName, InputDevices inputDevice);
        public abstract void Refresh();

        public abstract void Select();
        public abstract void Deselect();
        public abstract bool Decide();
        public abstract void Cancel();
        public abstract void Execute();

        public virtual Types Type
        {
            get { return Types.KeyBinds; }
        }
    }
}
