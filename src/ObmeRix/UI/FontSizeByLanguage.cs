/*
 * Serializable pair that maps one GameLanguages value to an integer FontSize.
 */
using System;

namespace ObmeRix.UI
{
    [Serializable]
    public struct FontSizeByLanguage
    {
        public GameLanguages Language;
        public int FontSize;
    }
}
