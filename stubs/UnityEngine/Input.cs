// Stands in for Unity's UnityEngine.Input: key, button and axis state that the host sets.
//
// Host hook (not Unity API):
//   Input.SetKey(KeyCode key, bool pressed)      press/release a key; GetKeyDown is true during the next
//                                                frame after it went down (GetKeyUp likewise after release),
//                                                even if it went down and up again between two frames
//   Input.SetButton(string name, bool pressed)   the same for a named button (Input Manager name)
//   Input.SetAxis(string name, float value)      an axis value, kept until set again
//   Input.SetJoystickNames(params string[] names) the pads plugged in, as GetJoystickNames reports them
//                                                (joystick N is names[N-1]); none until set
// anyKeyDown follows the keys and buttons.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        class ButtonState
        {
            public bool Pressed;
            public bool PendingDown;
            public bool PendingUp;
            public bool Down;
            public bool Up;
        }

        static readonly Dictionary<KeyCode, ButtonState> s_Keys = new Dictionary<KeyCode, ButtonState>();
        static readonly Dictionary<string, ButtonState> s_Buttons = new Dictionary<string, ButtonState>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static string[] s_JoystickNames = new string[0];

        public static void SetKey(KeyCode key, bool pressed)
        {
            ButtonState state;
            if (!s_Keys.TryGetValue(key, out state)) s_Keys[key] = state = new ButtonState();
            Set(state, pressed);
        }

        public static void SetButton(string name, bool pressed)
        {
            ButtonState state;
            if (!s_Buttons.TryGetValue(name, out state)) s_Buttons[name] = state = new ButtonState();
            Set(state, pressed);
        }

        public static void SetAxis(string name, float value) { s_Axes[name] = value; }

        public static void SetJoystickNames(params string[] names) { s_JoystickNames = names ?? new string[0]; }

        static void Set(ButtonState state, bool pressed)
        {
            if (pressed && !state.Pressed) state.PendingDown = true;
            if (!pressed && state.Pressed) state.PendingUp = true;
            state.Pressed = pressed;
        }

        internal static void BeginFrame()
        {
            foreach (ButtonState state in s_Keys.Values) Advance(state);
            foreach (ButtonState state in s_Buttons.Values) Advance(state);
        }

        static void Advance(ButtonState state)
        {
            state.Down = state.PendingDown;
            state.Up = state.PendingUp;
            state.PendingDown = false;
            state.PendingUp = false;
        }

        internal static void ResetState()
        {
            s_Keys.Clear();
            s_Buttons.Clear();
            s_Axes.Clear();
            s_JoystickNames = new string[0];
        }

        static ButtonState Key(KeyCode key)
        {
            ButtonState state;
            s_Keys.TryGetValue(key, out state);
            return state;
        }

        static ButtonState Button(string name)
        {
            ButtonState state;
            if (name != null) s_Buttons.TryGetValue(name, out state);
            else state = null;
            return state;
        }

        public static bool GetKey(KeyCode key) { ButtonState s = Key(key); return s != null && (s.Pressed || s.Down); }
        public static bool GetKeyDown(KeyCode key) { ButtonState s = Key(key); return s != null && s.Down; }
        public static bool GetKeyUp(KeyCode key) { ButtonState s = Key(key); return s != null && s.Up; }

        public static bool GetButton(string buttonName) { ButtonState s = Button(buttonName); return s != null && (s.Pressed || s.Down); }
        public static bool GetButtonDown(string buttonName) { ButtonState s = Button(buttonName); return s != null && s.Down; }
        public static bool GetButtonUp(string buttonName) { ButtonState s = Button(buttonName); return s != null && s.Up; }

        public static float GetAxis(string axisName)
        {
            float value;
            return axisName != null && s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (ButtonState s in s_Keys.Values) if (s.Down) return true;
                foreach (ButtonState s in s_Buttons.Values) if (s.Down) return true;
                return false;
            }
        }

        public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }
    }
}
