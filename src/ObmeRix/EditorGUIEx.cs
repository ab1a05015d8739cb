/*
 * Declares static editor-style GUI helpers. The button methods take a label, an optional style or
 * pixel size and an optional click callback. The field methods for enums, bools, ints, floats,
 * vectors, GameObjects and Transforms each take a label and a current value and return a value of
 * the same type.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class EditorGUIEx
    {
        private const float kLayoutHeight = 18f;

        public static void Button(string label, UnityAction OnClick = null)
        {
        }

        public static void Button(string label, GUIStyle style, UnityAction OnClick = null)
        {
        }

        public static void Button(string label, int width, int height, UnityAction OnClick = null)
        {
        }

        public static System.Enum EnumPopup(string text, System.Enum value)
        {
            return null;
        }

        public static bool BoolField(string text, bool value)
        {
            return false;
        }

        public static int IntField(string text, int value)
        {
            return 0;
        }

        public static float FloatField(string text, float value)
        {
            return 0f;
        }

        public static Vector3 Vector3Field(string text, Vector3 value)
        {
            return Vector3.zero;
        }

        public static GameObject GameObjectField(string text, GameObject value)
        {
            return null;
        }

        public static Transform TransformField(string text, Transform value)
        {
            return null;
        }

        public static void LabelField(string text)
        {
        }

        /// <summary>
        /// Object resolves to UnityEngine.Object here, because the file imports only UnityEngine
        /// namespaces and not System.
        /// </summary>
        public static void SetDirty(Object target)
        {
        }
    }
}
