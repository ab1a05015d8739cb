/*
 * Pooled details panel for a risk gear. Setup fills up to four gear texts with the same gear name
 * and grows the panel vertically from zero to full height over 0.2 seconds with an OutExpo ease.
 * It then starts a blink on the effect image. Each text and the effect image are skipped when
 * unassigned.
 */
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

namespace ObmeRix.UI {
    public class UIRiskGearDetails : XBehaviour, IPoolable {

        public UIFollowObject FollowObject;

        public UCBaseImage EffectImage;       // 등장 효과

        public UCGearText GearNameText;
        public UCGearText GearDesc1Text;
        public UCGearText GearDesc2Text;
        public UCGearText GearStoryText;

        public void Setup(GearNames gearName) {
            SetupText(gearName);
            ActivateScale();
            StartEffectBlink();
        }

        public void SetupText(GearNames gearName) {
            if (GearNameText != null) {
                GearNameText.Setup(gearName);
            }

            if (GearDesc1Text != null) {
                GearDesc1Text.Setup(gearName);
            }

            if (GearDesc2Text != null) {
                GearDesc2Text.Setup(gearName);
            }

            if (GearStoryText != null) {
                GearStoryText.Setup(gearName);
            }
        }

        public void OnSpawn() {
        }

        public void OnDespawn() {
        }

        public void Despawn() {
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        private void ActivateScale() {
            if (rectTransform != null) {
                // Vector3.right is (1, 0, 0), so the panel starts at full width and zero height,
                // and only Y is tweened.
                rectTransform.localScale = Vector3.right;
                rectTransform.DOScaleY(1.0f, 0.2f).SetEase(Ease.OutExpo);
            }
        }

        private void StartEffectBlink() {
            if (EffectImage != null) {
                EffectImage.StartBlink(0.1f, 1, 0.0f);
            }
        }
    }
}
