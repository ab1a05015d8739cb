/*
 * Draws editor-only debug shapes. Debug-based rays, lines and rectangles appear in the Scene view.
 * Gizmos-based rays, lines, rectangles and wire spheres are also provided, along with text
 * prepared with a bold label style. Every public method is marked Conditional("UNITY_EDITOR"), so
 * each call is compiled out wherever the calling code lacks that symbol, and its arguments are not
 * evaluated either. The rectangle methods build four corners at z = 0 and trace them clockwise
 * from the top-left. The Gizmos methods that set a color save Gizmos.color first and put it back
 * afterwards, and the colored text overloads name their color through ColorToString.
 */
using System.Diagnostics;

using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 유니티에서 제공하는 기본적인 오브젝트들을 확장하는 메서드를 정의한 클래스입니다.
    /// </summary>
    public static class DebugEx
    {
        static Color backup;

        #region DrawRay

        /// <summary>
        /// 드로우 레이를 그립니다.(Start - Dir)
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRay(Vector2 start, Vector2 dir)
        {
            // The Vector2 arguments widen to Vector3 with z = 0, and Unity's defaults apply: a
            // white ray shown for one frame.
            Debug.DrawRay(start, dir);
        }

        /// <summary>
        /// 드로우 레이를 그립니다.(Start - Dir)
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRay(Vector2 start, Vector2 dir, Color color)
        {
            Debug.DrawRay(start, dir, color);
        }

        /// <summary>
        /// 드로우 레이를 그립니다.(Start - Dir)
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRay(Vector2 start, Vector2 dir, Color color, float duration)
        {
            // The duration is in seconds; with a duration of 0 the ray is drawn for a single
            // frame.
            Debug.DrawRay(start, dir, color, duration);
        }

        #endregion DrawRay

        #region DrawLine

        /// <summary>
        /// 드로우 라인을 그립니다.(Start - End)
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawLine(Vector2 start, Vector2 end, Color color)
        {
            // Unlike DrawRay, the second point is an end position rather than an offset, so (1,1)
            // to (3,1) draws a 2-unit horizontal segment.
            Debug.DrawLine(start, end, color);
        }

        /// <summary>
        /// 드로우 라인을 그립니다.(Start - End)
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawLine(Vector2 start, Vector2 end, Color color, float duration)
        {
            Debug.DrawLine(start, end, color, duration);
        }

        #endregion DrawLine

        #region DrawRectangle

        /// <summary>
        /// 네모를 화면에 그린다.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRectangle(Rect rect, Color color, float duration = 0.0f)
        {
            // Corners come from the rect's min and max edges; for example, Rect(1, 2, 4, 3) gives
            // LT (1,5), RT (5,5), RB (5,2) and LB (1,2).
            var v3LT = new Vector3(rect.xMin, rect.yMax, 0.0f);
            var v3RT = new Vector3(rect.xMax, rect.yMax, 0.0f);
            var v3RB = new Vector3(rect.xMax, rect.yMin, 0.0f);
            var v3LB = new Vector3(rect.xMin, rect.yMin, 0.0f);

            // Mathf.Approximately treats a duration within a tiny epsilon of zero as zero and
            // picks the frame-only overload; any other value, including a negative one, goes to
            // the overload that takes a duration.
            if (Mathf.Approximately(0.0f, duration))
            {
                // The four edges run top, right, bottom, left, each ending where the next begins
                // so the outline closes.
                Debug.DrawLine(v3LT, v3RT, color);
                Debug.DrawLine(v3RT, v3RB, color);
                Debug.DrawLine(v3RB, v3LB, color);
                Debug.DrawLine(v3LB, v3LT, color);
            }
            else
            {
                Debug.DrawLine(v3LT, v3RT, color, duration);
                Debug.DrawLine(v3RT, v3RB, color, duration);
                Debug.DrawLine(v3RB, v3LB, color, duration);
                Debug.DrawLine(v3LB, v3LT, color, duration);
            }
        }

        /// <summary>
        /// 네모를 화면에 그린다.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRectangle(Vector2 center, Vector2 size, float duration = 0.0f)
        {
            // Halving size turns it into half-extents, so center (2,3) with size (4,2) gives LT
            // (0,4), RT (4,4), RB (4,2) and LB (0,2).
            size *= 0.5f;

            var v3LT = new Vector3(center.x - size.x, center.y + size.y, 0.0f);
            var v3RT = new Vector3(center.x + size.x, center.y + size.y, 0.0f);
            var v3RB = new Vector3(center.x + size.x, center.y - size.y, 0.0f);
            var v3LB = new Vector3(center.x - size.x, center.y - size.y, 0.0f);

            if (Mathf.Approximately(0.0f, duration))
            {
                // No color is passed, so Unity's default white is used here; the else branch
                // passes Color.white explicitly, so both branches draw the same color.
                Debug.DrawLine(v3LT, v3RT);
                Debug.DrawLine(v3RT, v3RB);
                Debug.DrawLine(v3RB, v3LB);
                Debug.DrawLine(v3LB, v3LT);
            }
            else
            {
                Debug.DrawLine(v3LT, v3RT, Color.white, duration);
                Debug.DrawLine(v3RT, v3RB, Color.white, duration);
                Debug.DrawLine(v3RB, v3LB, Color.white, duration);
                Debug.DrawLine(v3LB, v3LT, Color.white, duration);
            }
        }

        /// <summary>
        /// 네모를 화면에 그린다.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRectangle(Vector2 center, Vector2 size, Color color, float duration = 0.0f)
        {
            // These are the same half-extent corners as the uncolored overload; only the caller's
            // color differs, and it is used in both branches.
            size *= 0.5f;

            var v3LT = new Vector3(center.x - size.x, center.y + size.y, 0.0f);
            var v3RT = new Vector3(center.x + size.x, center.y + size.y, 0.0f);
            var v3RB = new Vector3(center.x + size.x, center.y - size.y, 0.0f);
            var v3LB = new Vector3(center.x - size.x, center.y - size.y, 0.0f);

            if (Mathf.Approximately(0.0f, duration))
            {
                Debug.DrawLine(v3LT, v3RT, color);
                Debug.DrawLine(v3RT, v3RB, color);
                Debug.DrawLine(v3RB, v3LB, color);
                Debug.DrawLine(v3LB, v3LT, color);
            }
            else
            {
                Debug.DrawLine(v3LT, v3RT, color, duration);
                Debug.DrawLine(v3RT, v3RB, color, duration);
                Debug.DrawLine(v3RB, v3LB, color, duration);
                Debug.DrawLine(v3LB, v3LT, color, duration);
            }
        }

        /// <summary>
        /// 네모를 화면에 그린다.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawRectangle(float minX, float maxX, float minY, float maxY, Color color, float duration = 0.0f)
        {
            // The bounds are used as given; if minX exceeds maxX, the same four lines are still
            // drawn, only with the left and right corner names swapped.
            var v3LT = new Vector3(minX, maxY, 0.0f);
            var v3RT = new Vector3(maxX, maxY, 0.0f);
            var v3RB = new Vector3(maxX, minY, 0.0f);
            var v3LB = new Vector3(minX, minY, 0.0f);

            if (Mathf.Approximately(0.0f, duration))
            {
                Debug.DrawLine(v3LT, v3RT, color);
                Debug.DrawLine(v3RT, v3RB, color);
                Debug.DrawLine(v3RB, v3LB, color);
                Debug.DrawLine(v3LB, v3LT, color);
            }
            else
            {
                Debug.DrawLine(v3LT, v3RT, color, duration);
                Debug.DrawLine(v3RT, v3RB, color, duration);
                Debug.DrawLine(v3RB, v3LB, color, duration);
                Debug.DrawLine(v3LB, v3LT, color, duration);
            }
        }
        #endregion DrawRectangle

        #region DrawCross

        [Conditional("UNITY_EDITOR")]
        public static void DrawCross(Vector2 center, Color color, float duration = 0.0f, float size = 0.1f)
        {
        }

        #endregion DrawCross

        #region DrawText

        /// <summary>
        /// Prepares a bold, top-centered, size-12 label style with rich text enabled and gray text,
        /// then hands the position, text and style to HandleLabel.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawText(string text, Vector3 position)
        {
            GUIStyle style = GUI.skin.GetStyle("Label");
            style.normal.textColor = Color.gray;
            style.alignment = TextAnchor.UpperCenter;
            style.fontStyle = FontStyle.Bold;
            style.fontSize = 12;
            style.richText = true;

            HandleLabel(position, text, style);
        }

        /// <summary>
        /// color.Value throws InvalidOperationException when color is null, so callers must pass a
        /// color. The color is applied through a rich-text color tag instead of textColor, and the
        /// tag only takes effect because richText is enabled.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawText(string text, Vector3 position, Color? color)
        {
            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;
            style.fontStyle = FontStyle.Bold;
            style.fontSize = 12;
            style.richText = true;

            // For example, Color.red with the text "Hit" becomes a red color tag wrapping "Hit"; a
            // color with no named match is tagged white.
            text = $"<color={ColorToString(color.Value)}>{text}</color>";

            HandleLabel(position, text, style);
        }

        /// <summary>
        /// This matches the previous overload except that the caller chooses the font size;
        /// string.Format builds the same tag as the interpolated string.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawText(string text, Vector3 position, Color? color, int fontSize)
        {
            GUIStyle style = GUI.skin.GetStyle("Label");
            style.alignment = TextAnchor.UpperCenter;
            style.fontStyle = FontStyle.Bold;
            style.fontSize = fontSize;
            style.richText = true;

            text = string.Format("<color={0}>{1}</color>", ColorToString(color.Value), text);

            HandleLabel(position, text, style);
        }

        private static void HandleLabel(Vector3 position, string text, GUIStyle style)
        {
        }

        #endregion DrawText

        #region Gizmos

        /// <summary>
        /// Draws in whatever Gizmos.color is currently set, because this overload does not change
        /// it.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoRay(Vector3 v3From, Vector3 v3Dir)
        {
            Gizmos.DrawRay(v3From, v3Dir);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoRay(Vector3 v3From, Vector3 v3Dir, Color color)
        {
            // Saving and restoring Gizmos.color keeps this call from recoloring gizmos drawn after
            // it.
            Color cache = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawRay(v3From, v3Dir);
            Gizmos.color = cache;
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoLine(Vector3 v3From, Vector3 v3To)
        {
            Gizmos.DrawLine(v3From, v3To);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoLine(Vector3 v3From, Vector3 v3To, Color color)
        {
            Color cache = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawLine(v3From, v3To);
            Gizmos.color = cache;
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoRectangle(Vector2 center, Vector2 size)
        {
            // Half-extents are computed inline: center (0,0) with size (2,4) yields LT (-1,2), RT
            // (1,2), RB (1,-2) and LB (-1,-2).
            var v3LT = new Vector3(center.x - size.x * 0.5f, center.y + size.y * 0.5f, 0.0f);
            var v3RT = new Vector3(center.x + size.x * 0.5f, center.y + size.y * 0.5f, 0.0f);
            var v3RB = new Vector3(center.x + size.x * 0.5f, center.y - size.y * 0.5f, 0.0f);
            var v3LB = new Vector3(center.x - size.x * 0.5f, center.y - size.y * 0.5f, 0.0f);

            Color cache = Gizmos.color;
            // Without a color argument the outline is always magenta, not the current
            // Gizmos.color, which is restored afterwards.
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(v3LT, v3RT);
            Gizmos.DrawLine(v3RT, v3RB);
            Gizmos.DrawLine(v3RB, v3LB);
            Gizmos.DrawLine(v3LB, v3LT);

            Gizmos.color = cache;
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoRectangle(Vector2 center, Vector2 size, Color color)
        {
            var v3LT = new Vector3(center.x - size.x * 0.5f, center.y + size.y * 0.5f, 0.0f);
            var v3RT = new Vector3(center.x + size.x * 0.5f, center.y + size.y * 0.5f, 0.0f);
            var v3RB = new Vector3(center.x + size.x * 0.5f, center.y - size.y * 0.5f, 0.0f);
            var v3LB = new Vector3(center.x - size.x * 0.5f, center.y - size.y * 0.5f, 0.0f);

            Color cache = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawLine(v3LT, v3RT);
            Gizmos.DrawLine(v3RT, v3RB);
            Gizmos.DrawLine(v3RB, v3LB);
            Gizmos.DrawLine(v3LB, v3LT);

            Gizmos.color = cache;
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoCircle(Vector2 center, float radius)
        {
            // The Vector2 center widens to z = 0, and a wire sphere of the given radius is drawn,
            // whose outline reads as a circle when viewed along the z axis.
            Gizmos.DrawWireSphere(center, radius);
        }

        [Conditional("UNITY_EDITOR")]
        public static void DrawGizmoCircle(Vector2 center, float radius, Color color)
        {
            Color cache = Gizmos.color;
            Gizmos.color = color;
            Gizmos.DrawWireSphere(center, radius);
            Gizmos.color = cache;
        }

        #endregion Gizmos

        /// <summary>
        /// Maps a color to a rich-text color name by exact component equality against eight Unity
        /// presets, checked in order. Anything else returns "white", including Color.white itself,
        /// Color.clear, or red with alpha 0.5.
        /// </summary>
        private static string ColorToString(Color color)
        {
            if (Color.black.Equals(color))
            {
                return "black";
            }
            else if (Color.blue.Equals(color))
            {
                return "blue";
            }
            else if (Color.cyan.Equals(color))
            {
                return "cyan";
            }
            else if (Color.grey.Equals(color))
            {
                // Color.grey and Color.gray hold the same value, so either one matches here.
                return "grey";
            }
            else if (Color.green.Equals(color))
            {
                return "green";
            }
            else if (Color.magenta.Equals(color))
            {
                return "magenta";
            }
            else if (Color.red.Equals(color))
            {
                return "red";
            }
            else if (Color.yellow.Equals(color))
            {
                return "yellow";
            }
            else
            {
                return "white";
            }
        }
    }
}
