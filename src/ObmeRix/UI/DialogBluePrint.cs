/*
 * Shows a blueprint dialog that reads input until a choice is decided, and closes itself once a
 * choice is confirmed.
 */
namespace ObmeRix.UI
{
    public class DialogBluePrint : XDialog
    {
        public override DialogNames DialogName => DialogNames.BluePrint;

        private void LateUpdate()
        {
            if (_isDecided == false)
            {
                UpdateInput();
            }
        }

        protected override void Decide()
        {
            base.Decide();

            Close();
        }
    }
}
