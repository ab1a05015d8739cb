/*
 * Builds one tutorial card for a command: its illustration, input icon, optional direction icon,
 * name and description. It also plays the card's spawn and despawn animations. Setup fills every
 * part from the command name. Each part is skipped when its component is unassigned, so a prefab
 * can omit parts. Despawn plays the exit animation and then returns the object after
 * DespawnDelayTime.
 */
using UnityEngine;


namespace ObmeRix.UI
{
    public class UITutorialManual : XBehaviour
    {
        public enum ManualTypes
        {
            Attack = 0,
            Charge,
            Skill,
            SubWeapon,
            Jump,
            DownJump,
            Dash,
        }

        /// <summary>
        /// Seconds handed to ResourcesManager.Despawn, so the Despawn animation has time to play
        /// before removal.
        /// </summary>
        public float DespawnDelayTime = 3f;
        public UCBaseImage ManualImage;

        public UIInputIcon InputIcon;
        public UIInputIcon DirectionalInputIcon;
        public Transform DirectionalInputGroup;

        public UCBaseText ManualName;
        public UCBaseText ManualDesc;

        public Animator Animator;

        public void Setup(CommandNames commandName)
        {
            // The sprite name uses the lowercased enum name, while SetDesc below keeps the enum's
            // case in its key.
            SetManualSprite(commandName.ToString());
            SetInputSprite(commandName);
            SetDirectionalInputSprite(commandName);
            SetName(commandName);
            SetDesc(commandName);
        }

        public void PlaySpawnAnimation()
        {
            if (Animator != null)
            {
                Animator.Play("Spawn");
            }
        }

        public void PlayDespawnAnimation()
        {
            if (Animator != null)
            {
                Animator.Play("Despawn");
            }
        }

        public void Despawn()
        {
            PlayDespawnAnimation();
            // The despawn is requested right after the animation starts. The delay, not the
            // animation's length, decides when the object goes.
            ResourcesManager.Despawn(gameObject, DespawnDelayTime);
        }

        private void SetManualSprite(string commandNameString)
        {
            // For example, CommandNames.Dash loads "tutorial_manual_dash". When that sprite is not
            // found, the image keeps its previous sprite.
            var sprite = ResourcesManager.LoadSprite(string.Format("tutorial_manual_{0}", commandNameString.ToLower()));
            if (sprite != null && ManualImage != null)
            {
                ManualImage.SetSprite(sprite);
            }
        }

        private void SetInputSprite(CommandNames commandName)
        {
            if (InputIcon != null)
            {
                InputIcon.CommandName = commandName;
                InputIcon.LoadIcon();
            }
        }

        private void SetDirectionalInputSprite(CommandNames commandName)
        {
            if (DirectionalInputIcon != null)
            {
                // Only DownJump needs a second icon, which shows the down direction next to the
                // jump input. All other commands hide the group. DirectionalInputGroup is used
                // without a null check, so it must be assigned whenever DirectionalInputIcon is.
                if (commandName == CommandNames.DownJump)
                {
                    DirectionalInputGroup.gameObject.SetActive(true);

                    DirectionalInputIcon.CommandName = CommandNames.DirectionDown;
                    DirectionalInputIcon.LoadIcon();
                }
                else
                {
                    DirectionalInputGroup.gameObject.SetActive(false);
                }
            }
        }

        private void SetName(CommandNames commandName)
        {
            if (ManualName != null)
            {
                // Shows the raw enum name, not localized text.
                ManualName.SetText(string.Format("{0}", commandName));
            }
        }

        private void SetDesc(CommandNames commandName)
        {
            if (ManualDesc != null)
            {
                var desc = Data.JsonDataManager.FindStringClone(string.Format("Tutorial_Manual_{0}", commandName));
                // A missing or empty description leaves the previous text in place.
                if (!string.IsNullOrEmpty(desc))
                {
                    ManualDesc.SetText(desc);
                }
            }
        }
    }
}
