/*
 * Pooled panel that shows one weapon's details text over a background sprite chosen by weapon
 * name, and can follow a target through UIFollowObject. Setup stores the weapon, loads the
 * background, resets the text background, writes the details, then resizes the background so it
 * fits the new text.
 */
using Lean.Pool;

using UnityEngine;

namespace ObmeRix.UI
{
    public class UIWeaponDetails : XBehaviour, IPoolable
    {
        private const string BACKGROUND_TEXTURE_FORMAT = "ui_weapon_details_{0}";

        public UIFollowObject FollowObject;
        public UCBaseImage Background;
        public UCBaseText WeaponDetailsText;
        public UITextBackground TextBackground;

        public WeaponNames WeaponName;

        public override void AutoGetComponents()
        {
            FollowObject = GetComponent<UIFollowObject>();

            Background = this.FindComponent<UCBaseImage>("Background");
            WeaponDetailsText = this.FindComponent<UCBaseText>("Details Text");
            TextBackground = GetComponent<UITextBackground>();
        }

        /// <summary>
        /// Adds a follower when none was found, so FollowObject exists even on prefabs built
        /// without one.
        /// </summary>
        public override void AutoAddComponents()
        {
            if (FollowObject == null)
            {
                FollowObject = gameObject.AddComponent<UIFollowObject>();
            }
        }

        public override void AutoSetting()
        {
            // Re-applies the serialized weapon so the panel previews it from the inspector.
            Setup(WeaponName);
        }

        public void Setup(WeaponNames weaponName)
        {
            WeaponName = weaponName;

            RefreshBackground();

            ResetBackgroundSize();

            RefreshText();

            ResizeBackground();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        public void Despawn()
        {
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        private void RefreshBackground()
        {
            if (Background != null)
            {
                // The sprite name comes from the format with the weapon's lower-case name as {0}.
                Background.LoadAndSetSprite(BACKGROUND_TEXTURE_FORMAT, WeaponName.ToLowerString());
            }
        }

        private void RefreshText()
        {
            string details = StringGetter.GetWeaponDetails(WeaponName);
            // WeaponDetailsText must be assigned, because this step is not null-checked like the
            // background steps.
            WeaponDetailsText.SetText(details);
        }

        private void ResetBackgroundSize()
        {
            if (TextBackground != null)
            {
                TextBackground.ResetBackgroundSize();
            }
        }

        private void ResizeBackground()
        {
            if (TextBackground != null)
            {
                TextBackground.ResizeBackground();
            }
        }
    }
}
