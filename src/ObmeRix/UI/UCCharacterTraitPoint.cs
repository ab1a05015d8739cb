/*
 * Writes the current trait point count into the PassivePoint text whenever Refresh is called.
 */
namespace ObmeRix.UI
{
    using UnityEngine.UI;

    public class UCCharacterTraitPoint : XBehaviour
    {
        public UCBaseText PassivePoint;

        public void Refresh()
        {
            PassivePoint.SetText(GameApp.data.trait.Point.ToString());
        }
    }
}
