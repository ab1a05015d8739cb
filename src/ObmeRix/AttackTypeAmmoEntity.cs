/*
 * Drives the ammo UI for one attack of a character, on top of the counting and reload logic of
 * XAmmoEntity. Calls to the ammo group's renderer are passed on only when an AmmoGroup is
 * attached. A reload progress bar is spawned over the HUD point only for player-controlled owners.
 * The base reload coroutines call these overrides in order: spawn the bar, set its despawn mode,
 * fill it, then despawn it and run the despawn callback, which drops the bar reference and shows
 * reload feedback on the owner.
 */
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix {

    public class AttackTypeAmmoEntity : XAmmoEntity {
        public override void SpawnUCAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.SetActiveRenderer(true);
            }
        }

        public override void DespawnUCAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.SetActiveRenderer(false);
            }
        }

        public override void SetCountUCAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.SetAmmo(_remainingAmmos);
            }
        }

        public override void ReloadOneByOneUIAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.ReloadOneByOne();
            }
        }

        public override void ReloadOnlyOneUIAmmo(int index) {
            if (AmmoGroup != null) {
                AmmoGroup.ReloadOnlyOne(index);
            }
        }

        public override void VisibleUCAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.SetVisible();
            }
        }

        public override void InvisibleUCAmmo() {
            if (AmmoGroup != null) {
                AmmoGroup.SetInvisible();
            }
        }

        protected override void SpawnAmmoProgressBar() {
            // Non-player owners never get a bar, so every later progress-bar override does nothing
            // for them because AmmoProgressBar stays null.
            if (Owner is PlayerCharacter) {
                // An existing bar is reused, so a repeated reload does not spawn a second one.
                if (AmmoProgressBar == null) {
                    AmmoProgressBar = ResourcesManager.SpawnAmmoProgressBar(Owner.HUDPoint, Vector2.zero);
                }
            }
        }

        protected override void SetUseIncreseDespawnProgressBar(bool value) {
            if (AmmoProgressBar != null) {
                AmmoProgressBar.SetUseIncreseDespawn(value);
            }
        }

        protected override void DespawnAmmoProgressBar() {
            if (AmmoProgressBar != null) {
                AmmoProgressBar.Despawn();
            }
        }

        protected override void OnDespawnAmmoProgressBar() {
            // The base call clears the reloading flag before the owner feedback below runs.
            base.OnDespawnAmmoProgressBar();

            if (AmmoProgressBar != null) {
                // Dropping the reference lets the next SpawnAmmoProgressBar create a fresh bar.
                AmmoProgressBar = null;
            }

            if (Owner != null) {
                if (Owner.floatyTextManager != null) {
                    Owner.floatyTextManager.SpawnFloatyStateTextWithKey("Reload");
                }

                if (Owner.characterRenderer != null) {
                    Owner.characterRenderer.StartBlendColor(ColorNames.BlendAttackReady);
                }
            }
        }

        protected override void ReloadAmmoProgressBar(float duration, UnityAction OnReload = null) {
            if (AmmoProgressBar != null) {
                // Resetting to zero first makes every reload fill the whole range. For example, a
                // 2 second duration fills from 0 to 1 over 2 seconds and then calls OnReload.
                AmmoProgressBar.SetFillAmount(0f);

                AmmoProgressBar.IncreseProgressBar(1f, duration, OnReload);
            }
        }

        public override void SetAmmoText() {
            // Exits quietly until Initialize has bound an attack entity that has a cooldown bar.
            if (AttackEntity == null) {
                return;
            }

            if (AttackEntity.CooldownProgressBar == null) {
                return;
            }

            if (LoadedAmmos == 0) {
                // 탄창이 필요없는 스킬.
                AttackEntity.CooldownProgressBar.SetAmmoText(null);
                return;
            }

            if (LoadedAmmos >= 999) {
                // 무한대 탄창.
                AttackEntity.CooldownProgressBar.SetAmmoText(JsonDataManager.FindStringClone("Infinity"));
                return;
            }

            // Only the Attack type shows a count, and other types keep whatever text the bar had.
            // The count is shown against LoadedAmmos alone. For example, 3 left of 6 shows "3/6"
            // in white, and 0 left shows "0/6" in red.
            if (AttackType == CharacterAttackTypes.Attack) {
                AttackEntity.CooldownProgressBar.SetAmmoText($"{_remainingAmmos}/{LoadedAmmos}");
                if (_remainingAmmos < 1) {
                    AttackEntity.CooldownProgressBar.SetAmmoTextColor(Color.red);
                } else {
                    AttackEntity.CooldownProgressBar.SetAmmoTextColor(Color.white);
                }
            }
        }
    }
}
