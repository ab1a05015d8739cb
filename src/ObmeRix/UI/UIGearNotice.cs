/*
 * Pooled notice shown when a gear is gained. Setup loads the gear's data and fills the name,
 * level, description, story and icon views. It activates the normal or the risk layout by grade,
 * then starts two coroutines. One plays the spawn animation, after DelayTimeToPlayAnimation when
 * that is non-zero. The other waits ShowingDuration, triggers the despawn animation, waits
 * DespawningDuration, returns the object to the pool and runs the registered callback. Setup
 * clears the callback, so RegisterDespawnEvent must follow Setup.
 */
using System.Collections;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI {

    /// <summary>
    /// 기어 획득시 등장하는 알림 UI
    /// </summary>
    public class UIGearNotice : XBehaviour, IPoolable {

        public XBehaviour Rect;                      // 아이템 정보 창의 크기를 키우기 위한 목적
        public XBehaviour RectOfRisk;                // 리스크 기어 정보인 경우 표시
        public Animator Animator;                    // UIGearNotice 전용 애니메이터

        public UCBaseImage BackgroundOutlineImage;   // 기어 배경이미지
        public UCBaseImage[] GearIconOutlineImages;  // 기어 아이콘 외곽선 이미지
        public UCBaseImage[] GearIconImages;         // 기어 스프라이트 이미지

        public UCBaseText GearLevelText;             // 레벨 텍스트

        public UIGearNameText[] GearNameTexts;       // 기어이름 텍스트
        public UIGearDescText GearDescText;          // 기어설명 텍스트
        public UIRiskGearDescText[] RiskGearDescTexts; // 기어설명 텍스트
        public UIGearStoryText[] GearStoryTexts;     // 기어 스토리 텍스트

        /// <summary>
        /// Zero, or nearly zero, means the spawn animation plays at once inside Setup.
        /// </summary>
        public float DelayTimeToPlayAnimation;      // 애니메이션 시작을 지연 시키는 시간

        /// <summary>
        /// With the defaults, the notice goes back to the pool 4 seconds after Setup: 3 seconds
        /// shown plus 1 second despawning.
        /// </summary>
        public float ShowingDuration = 3.0f;        // 보여지는 시간
        public float DespawningDuration = 1.0f;     // 디스폰 시간

        // 기어 이름
        private GearNames _gearName;
        private Data.GearData _gearData;                         // 기어 데이터 (로컬)

        /// <summary>
        /// Read only by RefreshWithCurrentLevel, which falls back to level 1 while this is null.
        /// </summary>
        private Data.Game.XGear m_gearInfo;

        // 코루틴 델리게이트
        private Coroutine _delaySpawnCoroutine;
        private Coroutine _despawnCoroutine;

        /// <summary>
        /// Set by RegisterDespawnEvent and cleared by each Setup. Only the timed Despawn invokes
        /// it; ForceDespawn does not.
        /// </summary>
        private UnityAction _onDespawnCallback;         // 기어 디스폰되고 UI 디스폰시 호출


        /// <summary>
        /// Fills references by child path and component search. GearIconImages and GearLevelText
        /// are not filled here and stay as assigned.
        /// </summary>
        public override void AutoGetComponents() {
            Rect = this.FindComponent<XBehaviour>("Rect");
            RectOfRisk = this.FindComponent<XBehaviour>("Rect (Risk)");
            Animator = GetComponent<Animator>();

            BackgroundOutlineImage = this.FindComponent<UCBaseImage>("Rect/Outline");
            GearIconOutlineImages = this.FindComponentsInChildren<UCBaseImage>("Rect/Icon Group/Outlines");

            GearNameTexts = GetComponentsInChildren<UIGearNameText>();
            GearDescText = GetComponentInChildren<UIGearDescText>();
            RiskGearDescTexts = GetComponentsInChildren<UIRiskGearDescText>();
            GearStoryTexts = GetComponentsInChildren<UIGearStoryText>();
        }

        public void OnSpawn() {
            // Each time the object comes out of the pool, both layouts start collapsed to zero
            // height at full width.
            Vector3 scale = new Vector3(1.0f, 0.0f, 1.0f);

            if (Rect != null) {
                Rect.localScale = scale;
            }

            if (RectOfRisk != null) {
                RectOfRisk.localScale = scale;
            }
        }

        public void OnDespawn() {
        }

        /// <summary>
        /// Stops the timed despawn first, so the coroutine cannot return the object to the pool a
        /// second time. The despawn callback is not run.
        /// </summary>
        public void ForceDespawn() {
            StopAutoDespawn();
            ResourcesManager.Despawn(gameObject, 0.0f);
        }

        /// <summary>
        /// Returns the object to the pool first, then invokes the callback, if one is set.
        /// </summary>
        private void Despawn() {
            ResourcesManager.Despawn(gameObject, 0.0f);

            if (_onDespawnCallback != null) {
                _onDespawnCallback.Invoke();
            }
        }

        public void Setup(GearNames gearName, int level) {
            _gearName = gearName;
            LoadGearData();
            // Drops any callback left from an earlier use of this pooled object.
            _onDespawnCallback = null;

            RefreshName();
            // The level is always drawn as selected here, in the coloured level format.
            RefreshLevel(level, true);
            RefreshDesc(level);
            RefreshStory(level);
            RefreshImage();

            // Stopping before starting keeps a repeated Setup on a visible notice from running two
            // sets of timers. StartAutoDespawn starts a new coroutine only while _despawnCoroutine
            // is null.
            StopDelaySpawn();
            StartDelaySpawn();
            StopAutoDespawn();
            StartAutoDespawn();

            if (Rect != null) {
                // Exactly one layout is active: the risk layout for GradeNames.Risk, and the
                // normal layout for every other grade.
                Rect.SetActive(_gearData.Grade != GradeNames.Risk);
            }

            if (RectOfRisk != null) {
                RectOfRisk.SetActive(_gearData.Grade == GradeNames.Risk);
            }
        }

        private void LoadGearData() {
            _gearData = Data.JsonDataManager.FindGearDataClone(_gearName);
        }

        private void RefreshName() {
            for (int i = 0; i < GearNameTexts.Length; i++) {
                if (GearNameTexts[i] != null) {
                    GearNameTexts[i].Setup(_gearName);
                }
            }
        }

        private void RefreshLevel(int level, bool isSelected) {
            if (GearLevelText != null) {
                // Gears of the Active grade show no level text at all.
                if (_gearData.Grade == GradeNames.Active) {
                    GearLevelText.ResetText();
                    return;
                }

                if (isSelected) {
                    GearLevelText.SetText(StringGetter.GetColorLevel(level));
                    GearLevelText.SetColor(Color.white);
                }
                else {
                    GearLevelText.SetText(StringGetter.GetLevel(level));
                    GearLevelText.SetColor(Color.white);
                }
            }
        }

        private void RefreshDesc(int level) {
            if (GearDescText != null) {
                GearDescText.Setup(_gearName, level);
            }

            if (RiskGearDescTexts != null) {
                for (int i = 0; i < RiskGearDescTexts.Length; i++) {
                    // Risk descriptions receive only whether the level is above zero, not the
                    // level itself.
                    RiskGearDescTexts[i].Setup(_gearName, level > 0);
                }
            }
        }

        private void RefreshStory(int level) {
            for (int i = 0; i < GearStoryTexts.Length; i++) {
                if (GearStoryTexts[i] != null) {
                    GearStoryTexts[i].Setup(_gearName);
                }
            }
        }

        private void RefreshImage() {
            // Without gear data, no icons or outline colours are set.
            if (_gearData != null) {
                for (int i = 0; i < GearIconImages.Length; i++) {
                    GearIconImages[i].SetGearIcon(_gearName);
                }

                // The background outline takes the grade's colour, and each icon outline takes the
                // grade's inline style.
                BackgroundOutlineImage.SetColor(_gearData.Grade.ToColor());

                for (int i = 0; i < GearIconOutlineImages.Length; i++) {
                    if (GearIconOutlineImages[i] != null) {
                        GearIconOutlineImages[i].SetGradeInline(_gearData.Grade);
                    }
                }
            }
        }

        /// <summary>
        /// 현재 레벨로 정보를 표시
        /// </summary>
        private void RefreshWithCurrentLevel() {
            int level = m_gearInfo != null ? m_gearInfo.Level : 1;
            RefreshLevel(level, true);
            RefreshDesc(level);
        }

        private void PlayAnimation() {
            if (Animator == null) {
                return;
            }

            // Clears IsChanged before firing the Spawn trigger.
            Animator.UpdateAnimatorBoolIfExists("IsChanged", false);
            Animator.UpdateAnimatorTriggerIfExists("Spawn");
        }

        private void StartDelaySpawn() {
            // Approximately treats a tiny delay as zero, so the animation then plays immediately
            // inside Setup.
            if (!Mathf.Approximately(0.0f, DelayTimeToPlayAnimation)) {
                _delaySpawnCoroutine = StartXCoroutine(ProcessDelaySpawn());
            }
            else {
                PlayAnimation();
            }
        }

        private void StopDelaySpawn() {
            StopXCoroutine(ref _delaySpawnCoroutine);
        }

        private IEnumerator ProcessDelaySpawn() {
            yield return new WaitForSeconds(DelayTimeToPlayAnimation);

            PlayAnimation();

            // Clears the handle once the coroutine has finished, so no stale reference is kept.
            _delaySpawnCoroutine = null;
        }

        private void StartAutoDespawn() {
            if (_despawnCoroutine == null) {
                _despawnCoroutine = StartXCoroutine(ProcessAutoDespawn());
            }
        }

        private void StopAutoDespawn() {
            StopXCoroutine(ref _despawnCoroutine);
        }

        private IEnumerator ProcessAutoDespawn() {
            yield return new WaitForSeconds(ShowingDuration);

            if (Animator != null) {
                Animator.UpdateAnimatorTriggerIfExists("Despawn");
            }

            yield return new WaitForSeconds(DespawningDuration);

            Despawn();

            // Cleared after Despawn, so StartAutoDespawn can start a new timer the next time this
            // pooled object is set up.
            _despawnCoroutine = null;
        }

        public void RegisterDespawnEvent(UnityAction callback) {
            _onDespawnCallback = callback;
        }
    }
}
