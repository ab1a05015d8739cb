/*
 * Sprite renderer for map objects that puts its GameObject on layer 14 and picks a sorting layer.
 * CustomSortingLayer None selects the MapObject sorting layer; any other value is applied as set.
 * AutoSetting and OnInit do the same layer work. AutoSetting runs it in the editor. OnInit also
 * finds the parent MapObject when Owner was not assigned.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary> 오브젝트 전용 렌더러 </summary>
    public class MapObjectRenderer : XSpriteRenderer
    {
        public MapObject Owner;

        public override void AutoGetComponents()
        {
            // The owner is the nearest MapObject among the parents.
            Owner = this.FindFirstParentCompnent<MapObject>();
        }

        public override void AutoSetting()
        {
            GameLayer.SetLayer(gameObject, 14);

            if (CustomSortingLayer == GameSortingLayers.None)
            {
                SetGameSortingLayer(GameSortingLayers.MapObject);
            }
            else
            {
                ApplyCustomSortingLayer();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Fallback for instances where AutoGetComponents never ran or found nothing.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<MapObject>();
            }

            GameLayer.SetLayer(gameObject, 14);

            if (CustomSortingLayer == GameSortingLayers.None)
            {
                SetGameSortingLayer(GameSortingLayers.MapObject);
            }
            else
            {
                ApplyCustomSortingLayer();
            }
        }
    }
}
