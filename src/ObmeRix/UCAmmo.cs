/*
 * Shows a row of ammo icons, drawing the first m_count icons in the loaded color and the rest in
 * the empty color. Each public setter changes only state (the count, the spawn flag or the
 * visibility flag) and then calls Refresh. Refresh reapplies both the enabled flag and the color
 * to every non-null sprite renderer, so the display reflects the latest combined state.
 */
using UnityEngine;

namespace ObmeRix {

    /// <summary>
    /// 캐릭터 곁에 표시되는 탄환 아이콘 묶음.
    /// 장전된 탄환은 LoadedColor, 빈 탄환은 EmptyColor 로 표시한다.
    /// </summary>
    public class UCAmmo : XBehaviour {
        public SpriteRenderer[] Ammos;

        public Color LoadedColor = Color.white;
        public Color EmptyColor = new Color(1.0f, 1.0f, 1.0f, 0.3f);

        private int m_count;
        private bool m_isActiveRenderer;
        private bool m_isVisible = true;

        public override void AutoGetComponents() {
            Ammos = GetComponentsInChildren<SpriteRenderer>();
        }

        protected override void OnInit() {
            base.OnInit();

            if (Ammos == null || Ammos.Length == 0) {
                Ammos = GetComponentsInChildren<SpriteRenderer>();
            }

            // 프리팹에 놓인 상태(렌더러가 켜져 있는지)에서 시작한다.
            m_count = Ammos.Length;
            // The first icon's enabled flag stands for the whole set. It has to be read here,
            // before Refresh overwrites every flag.
            m_isActiveRenderer = Ammos.Length > 0 && Ammos[0] != null && Ammos[0].enabled;
            Refresh();
        }

        // 스폰/디스폰 시 렌더러 전체를 켜고 끈다.
        public void SetActiveRenderer(bool value) {
            m_isActiveRenderer = value;
            Refresh();
        }

        // 남은 탄환의 수.
        public void SetAmmo(int count) {
            // The count is clamped to the number of icons: with 6 icons, 9 gives 6 and -2 gives 0.
            m_count = Mathf.Clamp(count, 0, Ammos.Length);
            Refresh();
        }

        // 다음 빈 탄환 하나를 장전한다.
        public void ReloadOneByOne() {
            if (m_count < Ammos.Length) {
                m_count++;
                Refresh();
            }
        }

        // 해당 순번의 탄환까지 장전된 상태로 만든다.
        public void ReloadOnlyOne(int index) {
            if (index < 0 || index >= Ammos.Length) {
                return;
            }

            // Max never lowers the count: a count of 4 with index 1 stays at 4, while a count of 1
            // with index 3 becomes 4.
            m_count = Mathf.Max(m_count, index + 1);
            Refresh();
        }

        public void SetVisible() {
            m_isVisible = true;
            Refresh();
        }

        public void SetInvisible() {
            m_isVisible = false;
            Refresh();
        }

        private void Refresh() {
            if (Ammos == null) {
                return;
            }

            for (int i = 0; i < Ammos.Length; i++) {
                if (Ammos[i] == null) {
                    continue;
                }

                // An icon is drawn only when both the spawn flag and the visibility flag are on.
                Ammos[i].enabled = m_isActiveRenderer && m_isVisible;
                Ammos[i].color = (i < m_count) ? LoadedColor : EmptyColor;
            }
        }
    }
}
