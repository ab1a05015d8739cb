/*
 * Per-language font settings: five FontAssetData slots and an extra font size, keyed by the
 * GameLanguages value as TID. GetFontAssetData turns a FontTypes value into the matching slot.
 */
using TMPro;
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "FontAsset", menuName = "ObmeRix/FontAsset", order = 1)]
    public class FontAsset : ScriptableObject
    {
        public GameLanguages Language;

        public FontAssetData Title;
        public FontAssetData Content;
        public FontAssetData Content2;
        public FontAssetData Ingame;
        public FontAssetData Number;

        public int AdditionalFontSize;

        public int TID
        {
            get
            {
                return Language.Enum32ToInt();
            }
        }

        public FontAssetData GetFontAssetData(FontTypes fontType)
        {
            switch (fontType)
            {
                case FontTypes.Title:
                    return Title;
                case FontTypes.Content:
                    return Content;
                case FontTypes.Content2:
                    return Content2;
                case FontTypes.InGame:
                    return Ingame;
                case FontTypes.Number:
                    return Number;
                // Any FontTypes value without a case here falls through to the default of
                // FontAssetData instead of throwing.
                default:
                    return default;
            }
        }
    }
}
