/*
 * Finds scene canvases by CanvasOrderNames and caches them. Get returns a cached canvas, or
 * searches the scene and stores what it finds. Hide and Show go through Get for every enum value,
 * so toggling also fills the cache and logs an error for each order that has no canvas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    //
    // 씬의 캔버스를 정렬 순서(CanvasOrderNames)로 찾습니다.
    // 캔버스의 sortingOrder 가 CanvasOrderNames 값과 같은 캔버스, 없으면 이름이 같은 캔버스를 씁니다.
    //
    public static class CanvasManager
    {
        /// <summary>
        /// Only Get writes here, and only non-null results; entries are never removed.
        /// </summary>
        private static readonly Dictionary<CanvasOrderNames, Canvas> s_canvases = new Dictionary<CanvasOrderNames, Canvas>();

        /// <summary>
        /// Hide()로 캔버스를 숨겼는지 여부
        /// </summary>
        public static bool isHide { get; private set; }

        public static Canvas Get(CanvasOrderNames orderName)
        {
            Canvas canvas;
            // Unity's overloaded != treats a destroyed Canvas as null, so a canvas lost with its
            // scene is looked up again instead of being returned.
            if (s_canvases.TryGetValue(orderName, out canvas) && canvas != null)
            {
                return canvas;
            }

            canvas = Find(orderName);
            if (canvas != null)
            {
                s_canvases[orderName] = canvas;
            }
            else
            {
                Log.Error("캔버스를 찾을 수 없습니다. {0}", orderName.ToString());
            }
            return canvas;
        }

        /// <summary>
        /// 게임 캔버스들을 모두 숨깁니다. (개발용: 화면 촬영)
        /// </summary>
        public static void Hide()
        {
            SetCanvasesEnabled(false);
            isHide = true;
        }

        public static void Show()
        {
            SetCanvasesEnabled(true);
            isHide = false;
        }

        private static void SetCanvasesEnabled(bool enabled)
        {
            foreach (CanvasOrderNames orderName in System.Enum.GetValues(typeof(CanvasOrderNames)))
            {
                Canvas canvas = Get(orderName);
                if (canvas != null)
                {
                    canvas.enabled = enabled;
                }
            }
        }

        private static Canvas Find(CanvasOrderNames orderName)
        {
            int sortingOrder = (int)orderName;
            // FindObjectsOfType returns only active canvases. A sortingOrder match wins over a
            // name match, so enum value 10 picks the canvas sorted at 10 even if another canvas
            // carries the enum's name.
            Canvas[] canvases = Object.FindObjectsOfType<Canvas>();
            for (int i = 0; i < canvases.Length; i++)
            {
                if (canvases[i].sortingOrder == sortingOrder)
                {
                    return canvases[i];
                }
            }

            string canvasName = orderName.ToString();
            for (int i = 0; i < canvases.Length; i++)
            {
                if (canvases[i].name == canvasName)
                {
                    return canvases[i];
                }
            }
            return null;
        }
    }
}
