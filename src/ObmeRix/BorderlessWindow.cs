namespace ObmeRix
{
    //
    // 창 테두리 설정 (전체 창 모드). 여기에는 데스크톱 창이 없어 요청한 모양만 기억합니다.
    //
    public static class BorderlessWindow
    {
        private static bool s_isFrameless;

        /// <summary>
        /// Only records the requested mode. No window is changed here.
        /// </summary>
        public static void SetFramelessWindow()
        {
            s_isFrameless = true;
        }

        public static void SetFramedWindow()
        {
            s_isFrameless = false;
        }
    }
}
