namespace ObmeRix
{
    // 발사체 발사 각도 적용 방식 (ProjectileData.AngleApplication)
    public enum AngleApplications
    {
        /// <summary>
        /// Members take consecutive values from 0, so inserting one renumbers those after it.
        /// </summary>
        Add = 0,        // 열린 각도 (발사 순서 * 각도 간격)
        Scatter,        // 총구의 확산 범위 (타원 각도)
        ScatterMax,     // 총구의 확산 범위 (최대 각도를 나누어 퍼트림)
        Random,         // 최대 각도 안에서 무작위
    }
}
