/*
 * Drives one enhance icon slot: its sprite, its lock overlay and frame, and a colored level label.
 * Every method null-checks the part it touches, so slots that lack any of them still work.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCEnhanceCandidateIcon : XBehaviour
    {
        public UCBaseImage Icon;
        public UCBaseImage Lock;
        public UCBaseImage LockFrame;
        public UCBaseText LevelText;

        public void SetIcon(WeaponNames weaponName)
        {
            if (Icon != null)
            {
                Icon.SetSprite(SpriteEx.GetWeaponEnhanceTexutre(weaponName));
            }
        }

        public void SetIcon(WeaponNames weaponName, EnhanceNames weaponEnhanceName)
        {
            if (Icon != null)
            {
                // Falls back to the weapon-wide enhance sprite when no sprite exists for this
                // particular enhance.
                Sprite sprite = SpriteEx.GetWeaponEnhanceTexutre(weaponName, weaponEnhanceName);
                if (sprite == null)
                {
                    sprite = SpriteEx.GetWeaponEnhanceTexutre(weaponName);
                }
                Icon.SetSprite(sprite);
            }
        }

        public void ActivateLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(true);
            }
            if (LockFrame != null)
            {
                LockFrame.SetActive(true);
            }
        }

        public void DeactiveLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(false);
            }
            if (LockFrame != null)
            {
                LockFrame.SetActive(false);
            }
        }

        public void SetLevel(int level)
        {
            if (LevelText != null)
            {
                // Level 0 clears the label, so an enhance that is not owned shows no number.
                if (level == 0)
                {
                    LevelText.SetText(null);
                }
                else
                {
                    LevelText.SetText(StringGetter.GetColorLevel(level));
                }
            }
        }

        /// <summary>
        /// Same visible result as SetLevel(0).
        /// </summary>
        public void ResetLevel()
        {
            if (LevelText != null)
            {
                LevelText.SetText(null);
            }
        }
    }
}
