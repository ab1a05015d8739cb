/*
 * Gives an elite character's health a world-space bar, placed at its HUD point, that shows the
 * owner's level and an icon.
 */
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix {
    public class EliteHealth : Health {
        private UIEliteHealthBar _healthBar;

        /// <summary>
        /// Spawns at most once, and only when spawned bars are enabled and the owner exists.
        /// </summary>
        public override void SpawnProgressBar() {
            if (UseSpawnedProgressBar == false) {
                return;
            }
            
            if (_healthBar != null) {
                return;
            }

            if (Owner == null) {
                return;
            }

            _healthBar = ResourcesManager.SpawnEliteHealthBar(Owner.HUDPoint, ProgressBarOffset);
            if (_healthBar != null) {
                _progressBar = _healthBar.ProgressBar;
                _progressBar.SetLevelText(Owner.Level.ToPriceSpriteStringRed());
            }
        }

        public override void DespawnProgressBar(bool isForce = false) {
            base.DespawnProgressBar(isForce);
            // Clearing the reference lets SpawnProgressBar create a new bar later.
            _healthBar = null;
        }

        /// <summary>
        /// Does nothing until a bar has been spawned.
        /// </summary>
        public override void SetProgressBarIcon(string iconName) {
            if (_healthBar != null) {
                _healthBar.SetIcon(iconName);
            }
        }
    }
}
