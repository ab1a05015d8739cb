/*
 * Canvas-level controller exposed through a static Instance. The UI_APPEAR_HUD and
 * UI_DISAPPEAR_HUD global events fade the whole HUD in or out over half a second, while SwitchHUD
 * and the Hide methods set alpha at once. _isHidden records the last requested state, so SwitchHUD
 * toggles from whatever state the events or earlier toggles left. The top, bottom and right groups
 * and the stage risk HUD are driven separately from the whole-HUD fader.
 */
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    //
    // 게임 HUD 캔버스. 위/아래/오른쪽 HUD 묶음과 스테이지 위험도 HUD를 보이고 숨깁니다.
    // 연출(시네마틱)이 보내는 UI_APPEAR_HUD / UI_DISAPPEAR_HUD 로 HUD 전체가 나타나고 사라집니다.
    //
    public class HUDCanvas : XBehaviour
    {
        /// <summary>
        /// 연출이 끝났을 때 HUD를 어떻게 할지
        /// </summary>
        public enum AppearTypes
        {
            Appear,                 // 연출이 끝나면 HUD를 보인다
            Disappear,              // 연출이 끝나도 HUD를 숨긴 채로 둔다
            AppearAndDisappear,     // 연출 동안 숨겼다가 끝나면 보인다
        }

        /// <summary>
        /// This is set in OnInit and cleared in OnRelease only when it still points to this object,
        /// so the release of an older canvas does not wipe a newer one that initialised first.
        /// </summary>
        public static HUDCanvas Instance;

        public UICanvasGroupFader Fader;            // HUD 전체
        public UICanvasGroupFader TopHUD;
        public UICanvasGroupFader BottomHUD;
        public UICanvasGroupFader RightHUD;
        public HUDDangerLevel StageRiskHUD;

        private const float kFadeDuration = 0.5f;

        private bool _isHidden;

        /// <summary>
        /// The three groups are looked up by the names Top, Bottom and Right, and the risk HUD
        /// search includes inactive children, so it is found even while hidden.
        /// </summary>
        public override void AutoGetComponents()
        {
            Fader = GetComponent<UICanvasGroupFader>();
            TopHUD = FindComponent<UICanvasGroupFader>("Top");
            BottomHUD = FindComponent<UICanvasGroupFader>("Bottom");
            RightHUD = FindComponent<UICanvasGroupFader>("Right");
            StageRiskHUD = GetComponentInChildren<HUDDangerLevel>(true);
        }

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            if (Instance == this)
            {
                Instance = null;
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent.Register(GlobalEventType.UI_APPEAR_HUD, AppearHUD);
            GlobalEvent.Register(GlobalEventType.UI_DISAPPEAR_HUD, DisappearHUD);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent.Unregister(GlobalEventType.UI_APPEAR_HUD, AppearHUD);
            GlobalEvent.Unregister(GlobalEventType.UI_DISAPPEAR_HUD, DisappearHUD);
        }

        private void AppearHUD()
        {
            _isHidden = false;
            Fade(Fader, true);
        }

        private void DisappearHUD()
        {
            _isHidden = true;
            Fade(Fader, false);
        }

        /// <summary>
        /// HUD 전체를 켜고 끕니다. (개발용)
        /// </summary>
        public void SwitchHUD()
        {
            // Unlike the event handlers, this changes alpha instantly: after UI_DISAPPEAR_HUD has
            // set _isHidden, one SwitchHUD call shows the HUD at alpha 1.
            _isHidden = !_isHidden;
            if (Fader != null)
            {
                Fader.KillFade();
                Fader.SetAlpha(_isHidden ? 0f : 1f);
            }
        }

        public void HideTopHUD()
        {
            Hide(TopHUD);
        }

        public void HideBottomHUD()
        {
            Hide(BottomHUD);
        }

        public void HideRightHUD()
        {
            Hide(RightHUD);
        }

        /// <summary>
        /// 스테이지 위험도 HUD를 켭니다.
        /// </summary>
        public void AppearStageRiskHUD()
        {
            if (StageRiskHUD != null)
            {
                StageRiskHUD.SetActive(true);
            }
        }

        /// <summary>
        /// 스테이지 위험도 HUD가 서서히 나타납니다.
        /// </summary>
        public void FadeInStageRisk()
        {
            if (StageRiskHUD != null)
            {
                StageRiskHUD.FadeIn();
            }
        }

        /// <summary>
        /// AppearHUD fades only Fader, so a group hidden here stays at alpha 0 until something sets
        /// it again.
        /// </summary>
        private void Hide(UICanvasGroupFader fader)
        {
            if (fader != null)
            {
                fader.KillFade();
                fader.SetAlpha(0f);
            }
        }

        private void Fade(UICanvasGroupFader fader, bool isIn)
        {
            if (fader == null)
            {
                return;
            }

            // The duration is set on every call, so each event fade takes kFadeDuration (0.5 s)
            // whatever the fader held before.
            fader.SetDuration(kFadeDuration);
            if (isIn)
            {
                fader.FadeIn();
            }
            else
            {
                fader.FadeOut();
            }
        }
    }
}
