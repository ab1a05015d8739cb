/*
 * Drives the trading machine's dialog by key and checks each trade against both balances: Gems,
 * and Cubes, which reads the cube count from the game data's currency store.
 */
using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class ShopDialogTests : UITest
    {
        static int Cubes
        {
            get { return GameApp.data.currency.Get(CurrencyNames.Cube); }
        }

        // Beside the trading machine the interaction prompt shows; E opens its trade dialog, which locks the
        // player and follows the machine; Down/Up move the focus, Return trades the focused row; Escape closes it.
        [Fact]
        public void TradingMachineOpensTheTradeDialogThatTradesTheFocusedRow()
        {
            Gems = 25;
            TradingMachine machine = Enter<TradingMachine>("Prefabs/MapObjects/TradingMachine");
            UIInteraction prompt = Object.FindObjectOfType<UIInteraction>();
            Assert.NotNull(prompt);
            Assert.Equal("Operate", prompt.Text.GetContent());

            Interact();
            DlgTradeInformation dialog = Assert.IsType<DlgTradeInformation>(Opened);
            Assert.True(GameOption.IsLockCharacterInput);
            Step(15);
            Assert.True(dialog.Items[0].FocusImage.ActiveSelf);

            Press(KeyCode.DownArrow);
            Assert.False(dialog.Items[0].FocusImage.ActiveSelf);
            Assert.True(dialog.Items[1].FocusImage.ActiveSelf);
            Press(KeyCode.Return);
            // Row 1 is the trade that later turns a cube into gems; before any row 0 trade, Return
            // on it leaves the gems at 25.
            Assert.Equal(25, Gems);
            Press(KeyCode.UpArrow);
            Press(KeyCode.Return);
            Press(KeyCode.Return);
            // Each row 0 trade costs 3 gems for a cube: two take 25 to 19 and give 2 cubes, and
            // the dialog's first currency label shows 19.
            Assert.Equal(19, Gems);
            Assert.Equal(2, Cubes);
            Assert.Equal("19", dialog.PlayerCurrencies[0].Text.GetContent());
            Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
            // Row 1 gives 2 gems for one cube: 19 to 21, 2 to 1.
            Assert.Equal(21, Gems);
            Assert.Equal(1, Cubes);

            Press(KeyCode.Escape);
            Assert.Null(Opened);
            Assert.False(GameOption.IsLockCharacterInput);
        }
    }
}
