/*
 * Interaction prompt that follows a world point and shows a command icon and a text label. Each
 * text setter refreshes the text and then resizes TextBackground so the backdrop fits the new
 * text. TextBackground is used without a null check whenever Text is set.
 */
using UnityEngine;
using UnityEngine.Events;
using ObmeRix.Data;

namespace ObmeRix.UI
{
    public class UIInteraction : XBehaviour
    {
        public UIFollowObject FollowObject;
        public UIInputIcon InputIcon;
        public UCBaseText Text;
        public Animator Animator;
        public UITextBackground TextBackground;

        public void SetFollowObject(Transform point)
        {
            FollowObject.Setup(point);
        }

        public void SetTextStringKey(string key)
        {
            if (Text != null)
            {
                Text.StringKey = key;
                Text.RefreshText();
                TextBackground.ResizeBackground();
            }
        }

        public void SetText(string content)
        {
            if (Text != null)
            {
                Text.SetText(content);
                Text.RefreshText();
                TextBackground.ResizeBackground();
            }
        }

        /// <summary>
        /// Assigns the command before LoadIcon, so the icon loads for that command.
        /// </summary>
        public void SetCommandIcon(CommandNames commandName)
        {
            if (InputIcon != null)
            {
                InputIcon.CommandName = commandName;
                InputIcon.LoadIcon();
            }
        }

        /// <summary>
        /// Builds the key "Command_" plus the command name, for example "Command_DirectionUp".
        /// </summary>
        public void SetCommandText(CommandNames commandName)
        {
            if (Text != null)
            {
                Text.StringKey = $"Command_{commandName.ToString()}";
                Text.RefreshText();
                TextBackground.ResizeBackground();
            }
        }
    }
}
