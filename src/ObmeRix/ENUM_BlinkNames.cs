namespace ObmeRix
{
    // 블링크 이름 (BlinkAsset)
    public enum BlinkNames
    {
        /// <summary>
        /// This is the only member, so a field of this type holds None unless it is set from a raw
        /// integer.
        /// </summary>
        None = 0,
    }
}
