namespace ObmeRix
{
    // 유니티 레이어 번호
    public enum LayerNames
    {
        /// <summary>
        /// Values here must equal the layer indices set in the Unity project; Default is Unity's
        /// built-in layer 0.
        /// </summary>
        Default = 0,
    }
}
