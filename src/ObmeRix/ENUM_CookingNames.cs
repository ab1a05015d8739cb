namespace ObmeRix
{
    public enum CookingNames
    {
        None = 0,       // 없음
        /// <summary>
        /// Dishes take implicit values 1 to 21 in declaration order, so reordering or inserting
        /// changes every later value.
        /// </summary>
        PineapplePizza, // 파인애플피자
        ChocolateCookies, // 초코쿠키
        SparklingWater, // 탄산수
        ProteinBar, // 프로틴바
        OldTunaCan, // 참치통조림
        MansOnigiri, // 사나이오니기리
        DeluxeBurger, // 디럭스버거
        Hotdog, // 핫도그
        DimSum, // 딤섬
        FishAndChips, // 피쉬앤칩스
        PinkDonut, // 꿀이떨어지는도넛
        TurkeyDish, // 터키요리
        TomahawkSteak, // 토마호크스테이크
        SmokedBarbecue, // 훈제바비큐
        ChefsSalad, // 쉐프의샐러드
        ChocolateCake, // 쇼콜라
        JembasBread, // 병사의 빵
        FreshBean, // 싱싱한원두
        SmokedSalmon, // 훈제연어
        StrawberryGateau, // 딸기가또
        LobsterDish, // 바다의풍미
    }
}
