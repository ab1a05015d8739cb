using UnityEngine;
using ObmeRix.Data;

namespace ObmeRix
{
    public class CurrencyInitializer : XBehaviour
    {
        public CurrencyNames[] Names;

        public bool ClearCurrencyOnStart = false;

        protected override void OnStart()
        {
            base.OnStart();

            // A null list does nothing. Each listed currency is set to 0, and repeated names are
            // harmless.
            if (Names != null)
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    GameApp.data.currency.Set(Names[i], 0);
                }
            }
        }
    }
} // ObmeRix
