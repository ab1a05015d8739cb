namespace ObmeRix
{
    //
    // 개발용 GUI 캔버스. InputDeveloper 의 단축키로 켜고 끕니다.
    //
    public class DevelopmentCanvas : XBehaviour
    {
        public static DevelopmentCanvas Instance;

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            // Clear the static reference only if it still points here, so a canvas registered
            // later is not wiped by an older one's release.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// 캔버스를 켜고 끕니다.
        /// </summary>
        public void Switch()
        {
            SetActive(!ActiveSelf);
        }
    }
}
