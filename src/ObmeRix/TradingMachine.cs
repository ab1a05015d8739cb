/*
 * Trading map object that opens the Trade dialog with its TradeItems when operated. The dialog
 * follows this object's transform. When it closes, Operated is called and _isOperated is cleared,
 * so the machine can be operated again.
 */
using ObmeRix.ProCamera;

namespace ObmeRix
{
    /// <summary>트레이딩 머신</summary>
    public class TradingMachine : MapObject
    {
        public TradeItem[] TradeItems;

        public override DialogNames DialogName
        {
            get
            {
                return DialogNames.Trade;
            }
        }

        /// <summary>
        /// Empty override, so the base naming is not applied.
        /// </summary>
        public override void AutoNaming()
        {
        }

        public override void Operate()
        {
            base.Operate();

            StartOpenDialog();
        }

        private void StartCinematic()
        {
            CinematicInfo info = CinematicInfo.AppearCinematic();

            XMainCamera.Instance.PlayCinematic(info);
        }

        protected override void SetDialogParams()
        {
            // The whole TradeItems array is passed as the dialog parameter.
            dialogParams = TradeItems;
        }

        protected override void OnOpenDialog()
        {
            if (dialog != null)
            {
                dialog.SetFollowing(transform);
            }
        }

        protected override void OnClosedDialog()
        {
            base.OnClosedDialog();

            Operated();

            // Cleared after Operated so the machine is not left in the operated state.
            _isOperated = false;
        }
    }
}
