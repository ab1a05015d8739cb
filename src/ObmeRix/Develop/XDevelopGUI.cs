/*
 * Base component for in-game developer panels drawn with Unity's immediate-mode GUILayout. A Unity
 * UI Toggle, wired up in Initialize, calls Switch, which sets isShow, recomputes window and button
 * sizes from the current screen and then calls the OnSwitch hook. Subclasses override OnSwitch to
 * load their data and ShowWindow to draw. The helper methods wrap text in rich-text colour tags,
 * size controls from the shared buttonWidth and buttonHeight, and use the styles built in OnInit.
 */
using System;
using ObmeRix.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ObmeRix.Develop
{
    public class XDevelopGUI : XBehaviour
    {
        //Field------------------------------------------------------------------------------------
        public Toggle GUIToggle;

        protected int Index = 0;
        protected bool isShow = false;
        /// <summary>
        /// Reset to false at the start of each ShowWindow pass.
        /// </summary>
        protected bool isChanged = false;
        protected float vScrollbarValue;
        protected Rect m_windowRect;
        protected Vector2 scrollPosition = Vector2.zero;
        protected Vector2 m_windowRectPos = new Vector2(100, 150); // 왼쪽 상단에서 (100, 150) 위치

        /// <summary>
        /// Sizes start from the screen at construction and are recomputed in Switch on each
        /// opening. A 1920×1080 screen gives a 960×756 window and 192×33.75 buttons.
        /// </summary>
        protected float windowWidth = Screen.width * 0.5f;
        protected float windowHeight = Screen.height * 0.7f;
        protected float buttonWidth = Screen.width * 0.1f;
        protected float buttonHeight = Screen.height * 0.03125f;

        /// <summary>
        /// Created in OnInit; every label helper draws with these, so labels depend on OnInit
        /// having run.
        /// </summary>
        private GUIStyle titleStyle;
        private GUIStyle contentStyle;

        /// <summary>
        /// Each subclass returns one of these from Name, and its text labels the toggle.
        /// </summary>
        protected enum DevelopGUINames
        {
            None,
            Console,
            Stage,
            Player,
            Stat,
            Weapon,
            Core,
            Gear,
            Buff,
            Drone,
            Character,
            Cooking,
            Tutorial,
            Achievements,
        }

        public UCBaseText Label;
        public Image ToggleGraphic;

        //Property---------------------------------------------------------------------------------
        protected virtual DevelopGUINames Name => DevelopGUINames.None;

        // ---------------------------------------------------------------------
        // Init
        public override void AutoGetComponents()
        {
            // The Toggle must be on this object and the image must be a child named "Toggle
            // Graphic"; that image becomes the toggle's on-state graphic.
            Label = GetComponentInChildren<UCBaseText>();
            GUIToggle = GetComponent<Toggle>();
            ToggleGraphic = ComponentEx.FindComponent<Image>(this, "Toggle Graphic");
            GUIToggle.graphic = ToggleGraphic;
        }

        public override void AutoSetting()
        {
            if (Label != null)
            {
                // The weapon panel's label, for example, reads ▼Weapon.
                Label.SetText(string.Format("▼{0}", Name.ToString()));
            }
        }

        // ---------------------------------------------------------------------
        // Init
        protected override void OnInit()
        {
            base.OnInit();

            if (Label != null)
            {
                Label.SetColor(Color.white);
            }

            // Titles are bold and centred; content text is left-aligned and wraps.
            titleStyle = new GUIStyle
            {
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleCenter,
                fontSize = 14
            };

            contentStyle = new GUIStyle
            {
                fontStyle = FontStyle.Normal,
                alignment = TextAnchor.MiddleLeft,
                wordWrap = true,
                fontSize = 12
            };
        }

        protected virtual void Initialize()
        {
            // Each call adds another listener to the toggle, so this should run once.
            if (GUIToggle != null)
            {
                GUIToggle.onValueChanged.AddListener(Switch);
            }
        }

        public void Switch(bool value)
        {
            // A value equal to the current state is ignored, so repeated events don't re-run
            // OnSwitch. On opening, sizes and the window rect are recomputed to follow any screen
            // change; on closing, only OnSwitch runs.
            if (isShow != value)
            {
                
                isShow = value;
                if (value)
                {
                    windowWidth = Screen.width * 0.5f;
                    windowHeight = Screen.height * 0.7f;

                    buttonWidth = Screen.width * 0.1f;
                    buttonHeight = Screen.height * 0.03125f;

                    m_windowRect = new Rect
                    {
                        x = m_windowRectPos.x,
                        y = m_windowRectPos.y,
                        width = windowWidth,
                        height = windowHeight
                    };
                }

                OnSwitch();
            }
        }

        protected virtual void OnSwitch()
        {
            // Subclasses call this base first; it only recolours the label, yellow when shown and
            // white when hidden.
            if (Label != null)
            {
                if (isShow)
                {
                    Label.SetColor(Color.yellow);
                }
                else
                {
                    Label.SetColor(Color.white);
                }
            }
        }

        protected virtual void ShowWindow(int windowID)
        {
            // Subclasses call this at the start of their drawing.
            isChanged = false;
        }

        protected virtual void OnShowWindow() { }

        // ---------------------------------------------------------------------

        // 그리드형의 선택 박스
        public int SelectionGrid(int index, String[] contents, int count)
        {
            // Rows are the entry count divided by columns, rounded up: 5 entries in 2 columns give
            // 3 rows and a height of 3 × buttonHeight. The width leaves one buttonWidth of margin
            // inside the window. The method returns the clicked index, or the passed one if
            // nothing was clicked.
            int line = Mathf.CeilToInt((float)contents.Length / (float)count);
            int newIndex = GUILayout.SelectionGrid(index, contents, count, GUILayout.Width(windowWidth - buttonWidth), GUILayout.Height(buttonHeight * line));
            return newIndex;
        }

        public void Button(string text, UnityAction OnClink, bool useWidth = true, bool useHeight = true)
        {
            // Both flags give a fixed buttonWidth × buttonHeight. Width alone fixes the width with
            // buttonHeight as a minimum height. Height alone keeps natural width at a fixed
            // height. Neither flag gives natural width with a minimum height. The callback runs in
            // the GUI pass that detects the click.
            bool isPressed = false;
            text = string.Format("<color=white>{0}</color>", text);
            if (!useWidth && !useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.ExpandWidth(false), GUILayout.MinHeight(buttonHeight));
            }
            else if (useWidth && useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                isPressed = GUILayout.Button(text, GUILayout.Width(buttonWidth), GUILayout.MinHeight(buttonHeight));
            }
            else if (useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.ExpandWidth(false), GUILayout.Height(buttonHeight));
            }

            if (isPressed && OnClink != null)
            {
                OnClink();
            }
        }

        public void Button(string text, UnityAction OnClink, float width, float height)
        {
            // Same as above but with an explicit size.
            text = string.Format("<color=white>{0}</color>", text);
            if (GUILayout.Button(text, GUILayout.Width(width), GUILayout.Height(height)))
            {
                if (OnClink != null)
                {
                    OnClink();
                }
            }
        }

        public void Button(string text, int arg, UnityAction<int> OnClink, bool useWidth = true, bool useHeight = true)
        {
            // Passes arg to the callback, so one handler can serve many buttons without a closure.
            bool isPressed = false;
            text = string.Format("<color=white>{0}</color>", text);
            if (!useWidth && !useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.ExpandWidth(false), GUILayout.MinHeight(buttonHeight));
            }
            else if (useWidth && useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                isPressed = GUILayout.Button(text, GUILayout.Width(buttonWidth), GUILayout.MinHeight(buttonHeight));
            }
            else if (useHeight)
            {
                isPressed = GUILayout.Button(text, GUILayout.ExpandWidth(false), GUILayout.Height(buttonHeight));
            }

            if (isPressed && OnClink != null)
            {
                OnClink(arg);
            }
        }

        public void Button(string text, int arg, UnityAction<int> OnClink, float width, float height)
        {
            text = string.Format("<color=white>{0}</color>", text);
            if (GUILayout.Button(text, GUILayout.Width(width), GUILayout.Height(height)))
            {
                if (OnClink != null)
                {
                    OnClink(arg);
                }
            }
        }

        public bool Toggle(bool value, string content, bool useWidth = true, bool useHeight = true)
        {
            // Returns the state after this pass; the caller has to store it and pass it back next
            // pass, or the toggle won't stay changed.
            if (useWidth && useHeight)
            {
                return GUILayout.Toggle(value, content, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                return GUILayout.Toggle(value, content, GUILayout.Height(buttonHeight));
            }
            else if (useHeight)
            {
                return GUILayout.Toggle(value, content, GUILayout.Width(buttonWidth));
            }
            else
            {
                return GUILayout.Toggle(value, content);
            }
        }

        // ---------------------------------------------------------------------
        // Content 출력

        public void TitleLabel(string text, bool useWidth = false, bool useHeight = false)
        {
            // Bold centred white text; the size flags follow Button's pattern, without the minimum
            // height.
            text = string.Format("<color=white>{0}</color>", text);
            if (!useWidth && !useHeight)
            {
                GUILayout.Label(text, titleStyle);
            }
            else if (useWidth && useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth));
            }
            else if (useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Height(buttonHeight));
            }
        }

        public void TitleLabel(string text, Color color, bool useWidth = false, bool useHeight = false)
        {
            // The colour is turned into a hex string for the rich-text tag.
            string hexColor = ColorEx.ColorToHex(color);
            text = string.Format("<color={1}>{0}</color>", text, hexColor);
            if (!useWidth && !useHeight)
            {
                GUILayout.Label(text, titleStyle);
            }
            else if (useWidth && useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth));
            }
            else if (useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Height(buttonHeight));
            }
        }
        public void TitleLabel(string text, string hexColor, bool useWidth = false, bool useHeight = false)
        {
            text = string.Format("<color={1}>{0}</color>", text, hexColor);
            if (!useWidth && !useHeight)
            {
                GUILayout.Label(text, titleStyle);
            }
            else if (useWidth && useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Width(buttonWidth));
            }
            else if (useHeight)
            {
                GUILayout.Label(text, titleStyle, GUILayout.Height(buttonHeight));
            }
        }
        public void ContentLabel(string text, float width, float height)
        {
            // Word-wrapped silver text with a leading space inside the colour tag.
            text = string.Format("<color=silver> {0}</color>", text);
            GUILayout.Label(text, contentStyle, GUILayout.Width(width), GUILayout.Height(height));
        }

        public void ContentLabel(string text, bool useWidth = false, bool useHeight = false)
        {
            text = string.Format("<color=silver> {0}</color>", text);
            if (!useWidth && !useHeight)
            {
                GUILayout.Label(text, contentStyle);
            }
            else if (useWidth && useHeight)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Width(buttonWidth));
            }
            else if (useHeight)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Height(buttonHeight));
            }
        }
        public void ContentLabel(string text, Color color, bool useWidth = false, bool useHeight = false)
        {
            string hexColor = ColorEx.ColorToHex(color);
            text = string.Format("<color={1}> {0}</color>", text, hexColor);
            if (!useWidth && !useHeight)
            {
                GUILayout.Label(text, contentStyle);
            }
            else if (useWidth && useHeight)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
            }
            else if (useWidth)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Width(buttonWidth));
            }
            else if (useHeight)
            {
                GUILayout.Label(text, contentStyle, GUILayout.Height(buttonHeight));
            }
        }

        // ---------------------------------------------------------------------
    }
}
