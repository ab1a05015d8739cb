/*
 * Shows one of two sprites on an image depending on a boolean. When no image is assigned, it uses
 * the image on the same object, and Switch does nothing while no image is found.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    /// <summary>
    /// On이랑 Off 상태에 따라 스위치 되는 UI.
    /// </summary>
    public class UIImageSwitch : XBehaviour
    {
        public UCBaseImage Image;
        public Sprite OnSpirte;
        public Sprite OffSprite;

        protected override void OnInit()
        {
            base.OnInit();

            if (this.Image == null)
            {
                this.Image = GetComponent<UCBaseImage>();
            }
        }

        public void Switch(bool enabled)
        {
            if (this.Image != null)
            {
                if (enabled)
                {
                    this.Image.SetSprite(this.OnSpirte);
                }
                else
                {
                    this.Image.SetSprite(this.OffSprite);
                }
            }
        }
    }
}
