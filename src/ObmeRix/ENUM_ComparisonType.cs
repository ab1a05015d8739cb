namespace ObmeRix
{
    public enum ComparisonTypes
    {
        None = 0,           // == 없음(오류)
        /// <summary>
        /// The operators are implicit 1 to 5, and None (0) is the default and matches no operator.
        /// </summary>
        NotLessThan,        // >= 이상
        MoreThan,           // >  초과
        NotMoreThan,        // <= 이하
        LessThan,           // <  미만
        Equals,             // == 같음
    }
}
