namespace ObmeRix
{
    /// <summary>
    /// NPC 호감도 (저장 데이터)
    /// </summary>
    [System.Serializable]
    public class XAffinity
    {
        /// <summary>
        /// Serialized by field name, so renaming a field loses its value in existing saves.
        /// </summary>
        public int NPC;
        public int Affinity;
        public int AffinityQuest;
    }
}
