/*
 * Shows the player's active gear slot: its icon, a cover Image when no gear is active, and a
 * cooldown bar handed to the character's gear system on spawn. Spawn, registration and
 * unregistration reload the icon from game data and flash it, while a gear level-up only flashes.
 * Unregistering also clears the bar's remaining-time text and slider. The flash is a punch scale
 * plus a fading effect Image, and it also plays when the cooldown completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class HUDPlayerActiveGear : XBehaviour {
        public UCBaseImage IconImage;
        public UCBaseImage IconEffectImage;
        public UCBaseImage CoverImage;
        public UCBaseImage FrameImage;
        public UICooldownProgressBar CooldownProgressbar;
        public UIInputIcon InputIcon;

        protected override void OnStart() {
            base.OnStart();

            // Clears the frame sprite at start. Nothing in this class sets it again.
            ResetFrameSprite();
            LoadInputIcon();
            SetProgressBarCompletedEvent();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int, int>.Register(GlobalEventType.PLAYER_GEAR_LEVEL_UP, OnPlayerActiveGearLevelUp);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_GEAR_ACTIVE_REGISTERED, OnPlayerActiveGearRegistered);
            GlobalEvent.Register(GlobalEventType.PLAYER_GEAR_ACTIVE_UNREGISTERED, OnPlayerActiveGearUnregistered);
            GlobalEvent.Register(GlobalEventType.INPUT_DEVICE_CHANGED, LoadInputIcon);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int, int>.Unregister(GlobalEventType.PLAYER_GEAR_LEVEL_UP, OnPlayerActiveGearLevelUp);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_GEAR_ACTIVE_REGISTERED, OnPlayerActiveGearRegistered);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_GEAR_ACTIVE_UNREGISTERED, OnPlayerActiveGearUnregistered);
            GlobalEvent.Unregister(GlobalEventType.INPUT_DEVICE_CHANGED, LoadInputIcon);
        }

        private void OnPlayerCharacterSpawned() {
            StartRefreshEffect();
            LoadIconSprite();

            if (CharacterManager.playerCharacter != null) {
                // The bar is only handed over on spawn. A gear registered later reloads the icon
                // but keeps the same bar link.
                CharacterManager.playerCharacter.gearSystem.SetActiveGearCooldownProgressBar(CooldownProgressbar);
            }
        }

        /// <summary>
        /// Both event arguments are ignored. A level-up changes no icon and only plays the flash.
        /// </summary>
        private void OnPlayerActiveGearLevelUp(int gearTID, int gearLevel) {
            StartRefreshEffect();
        }

        private void OnPlayerActiveGearRegistered(int gearTID) {
            StartRefreshEffect();
            LoadIconSprite();
        }

        private void OnPlayerActiveGearUnregistered() {
            StartRefreshEffect();
            LoadIconSprite();

            // Clears the leftover cooldown display of the gear that was just removed.
            if (CooldownProgressbar != null) {
                CooldownProgressbar.ResetLastTimeText();
                CooldownProgressbar.ResetSliderValue();
            }
        }

        private void LoadIconSprite() {
            // With no active gear, only the cover is shown, and the icon and bar keep whatever
            // sprite they last held.
            if (GameApp.data.gear.ActiveGearName == GearNames.None) {
                // 0번의 장비는 설정정보가 없다.
                CoverImage.SetActive(true);
            } else {
                CoverImage.SetActive(false);
                Sprite iconSprite = SpriteEx.GetGearIcon(GameApp.data.gear.ActiveGearName);
                // A null sprite leaves both the bar and the icon on their previous sprite, even
                // though the cover has already been hidden.
                if (iconSprite != null) {
                    CooldownProgressbar.SetSprite(iconSprite);
                    IconImage.SetSprite(iconSprite);
                }
            }
        }

        private void StartRefreshEffect() {
            // The effect Image is set fully opaque before fading out over 0.5 seconds, so every
            // call begins the flash at full alpha.
            PunchScaleShort1Rewind();

            if (IconEffectImage != null) {
                IconEffectImage.SetAlpha(1.0f);
                IconEffectImage.FadeOut(0.5f);
            }
        }

        private void SetProgressBarCompletedEvent() {
            if (CooldownProgressbar != null) {
                // Every completion of the cooldown bar plays the same flash as a gear change.
                CooldownProgressbar.SetCompletedEvent(StartRefreshEffect);
            }
        }

        private void ResetFrameSprite() {
            if (FrameImage != null) {
                FrameImage.SetSprite(null);
            }
        }

        private void LoadInputIcon() {
            if (InputIcon != null) {
                InputIcon.LoadIcon();
            }
        }
    }
}
