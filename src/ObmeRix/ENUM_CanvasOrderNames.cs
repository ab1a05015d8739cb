namespace ObmeRix
{
    // 캔버스 정렬 순서 (Canvas.sortingOrder). CanvasManager.Get 으로 캔버스를 찾습니다.
    public enum CanvasOrderNames
    {
        /// <summary>
        /// These values become the sorting order. IngameVFX at 20 draws above Ingame at 10, and the
        /// gaps leave room for canvases in between.
        /// </summary>
        Ingame = 10,        // 게임 UI (상세 정보, 대화 상자)
        IngameVFX = 20,     // 게임 화면을 따라다니는 UI (체력바, 상호작용, 말풍선)
    }
}
