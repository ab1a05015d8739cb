namespace ObmeRix.UI
{
    /// <summary>
    /// 장비 아이템 : 장비명, 장비 설명, 장비아이콘
    /// </summary>
    public abstract class IGearItem : XBehaviour
    {
        /// <summary>
        /// Implementations shown here treat GearNames.None as nothing to display.
        /// </summary>
        public abstract void Setup(GearNames gearName, bool selected = false);

        public abstract void Select();

        public abstract void Deselect();
    }
}
