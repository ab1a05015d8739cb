/*
 * Shows a number of up to two digits with two sprite renderers, one for the ones digit and one for
 * the tens digit, taking the digit sprites from the ui_pixel_font atlas in a normal or a red
 * style.
 */
using UnityEngine;
namespace ObmeRix
{
    public class NumberRenderer : XBehaviour
    {
        public SpriteRenderer Renderer10;
        public SpriteRenderer Renderer1;

        /// <summary>
        /// Renderers are looked up by child name; a missing child leaves that field unchanged.
        /// </summary>
        public override void AutoSetting()
        {
            Transform renderer10 = transform.Find("Number Renderer10");
            if (renderer10 != null)
            {
                Renderer10 = renderer10.GetComponent<SpriteRenderer>();
            }

            Transform renderer1 = transform.Find("Number Renderer1");
            if (renderer1 != null)
            {
                Renderer1 = renderer1.GetComponent<SpriteRenderer>();
            }
        }
        public void Setup(int number, bool isContains)
        {
            int numberOne = number % 10;
            // Example: 47 gives numberOne 7 and (47 - 7) * 0.1 = 4 for numberTen; hundreds are
            // dropped, so 123 shows 23. A tens digit of 0 hides Renderer10, so 5 and 105 both show
            // a single 5.
            int numberTen = Mathf.FloorToInt((int)(number % 100 - numberOne) * 0.1f);

            Renderer10.gameObject.SetActive(numberTen != 0);

            string atlasPath = Data.PathManager.FindImagePath("ui_pixel_font");
            // True selects the normal digit sprites and false the red ones; both digits always use
            // the same style.
            if (isContains)
            {
                Renderer1.sprite = ResourcesManager.LoadSpriteInTexture(atlasPath, ValueTypeEx.ToPriceSpriteName(numberOne));
                if (numberTen != 0)
                {
                    Renderer10.sprite = ResourcesManager.LoadSpriteInTexture(atlasPath, ValueTypeEx.ToPriceSpriteName(numberTen));
                }
            }
            else
            {
                Renderer1.sprite = ResourcesManager.LoadSpriteInTexture(atlasPath, ValueTypeEx.ToPriceSpriteNameRed(numberOne));
                if (numberTen != 0)
                {
                    Renderer10.sprite = ResourcesManager.LoadSpriteInTexture(atlasPath, ValueTypeEx.ToPriceSpriteNameRed(numberTen));
                }
            }
        }
    }
}
