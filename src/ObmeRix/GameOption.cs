using System.Collections.Generic;
using UnityEngine;


namespace ObmeRix
{
    public class GameOption
    {
        public const string kInputKeyboardTextureName = "ui_keyboard_input_keys";
        public const string kInputXBoxPadTextureName = "ui_xbox_input_button";
        public const string kInputPS4PadTextureName = "ui_ps4_input_button";
        public const string kInputAnalogArrowTextureName = "ui_analog_arrow_input_button";
        public const string kInputMouseTextureName = "ui_mouse_input_button";

        public const string kUIWeaponPassiveTextureNameFormat = "weapon_passive_icon_{0}";
        public const string kUIWeaponEnhanceTextureNameFormat = "weapon_enhance_icon_{0}";

        private static int blockPlayerCharacterInput = 0;
        private static bool blockUIInput = false;
        private static bool isWaitingInputForTimeStoper = false;
        private static bool isChangingCommandInput = false;
        private static CommandNames changingCommandInput = CommandNames.None;

        public static bool UseManaInfinity = false; //! 마나 무제한 사용
        public static bool UsePlayerInvulnerability = false; //! 플레이어 무적 사용
        public static bool IsIgnoreCooldownTime = false; //! 스킬 쿨타임 무시
        public static bool UseDamageInfinity = false; //! 데미지 무한 버프 사용
        public static bool ShowMonsterHealthValue = false; //! 몬스터 체력 수치 표시
        public static bool IsFullScreen;
        public static bool IsBorderless;
        public static bool IsVSync;
        public static int ScreenWidth;
        public static int ScreenHeight;

        private static readonly Dictionary<InputDevices, int> joystickIDs = new Dictionary<InputDevices, int>();

        public static bool IsLockCharacterInput
        {
            get { return blockPlayerCharacterInput > 0; }
        }

        public static bool IsLockUIInput
        {
            get { return blockUIInput; }
        }

        public static bool IsChangigInputControl
        {
            get { return (isChangingCommandInput && changingCommandInput != CommandNames.None); }
        }

        public static bool IsWaitingInputForTimeStoper
        {
            get { return isWaitingInputForTimeStoper; }
        }

        public static CommandNames ChangingCommandInput
        {
            get { return changingCommandInput; }
        }

        public static void Initialize()
        {
            InitializeDisplay();
        }

        public static void ResetDisplayValues()
        {
            IsFullScreen = true;
            IsBorderless = false;
            IsVSync = true;


            ScreenWidth = 1920;
            ScreenHeight = 1080;

            GamePrefs.SetInt("BladeAssault_IsFullScreen", IsFullScreen ? 1 : 0);
            GamePrefs.SetInt("BladeAssault_IsBorderless", IsBorderless ? 1 : 0);
            GamePrefs.SetInt("BladeAssault_IsVSync", IsVSync ? 1 : 0);
            GamePrefs.SetInt("BladeAssault_ScreenWidth", ScreenWidth);
            GamePrefs.SetInt("BladeAssault_ScreenHeight", ScreenHeight);
        }

        /// <summary>
        /// 디스플레이 초기화
        /// </summary>
        private static void InitializeDisplay()
        {
            IsVSync = (GamePrefs.GetInt("BladeAssault_IsVSync", 1) == 1);
            if (GamePrefs.HasKey("BladeAssault_IsFullScreen"))
            {
                IsFullScreen = (GamePrefs.GetInt("BladeAssault_IsFullScreen", 0) == 1);
            }
            else
            {
                IsFullScreen = true;
            }

            if (GamePrefs.HasKey("BladeAssault_IsBorderless"))
            {
                IsBorderless = (GamePrefs.GetInt("BladeAssault_IsBorderless", 0) == 1);
            }
            else
            {
                IsBorderless = true;
            }

            if (GamePrefs.HasKey("BladeAssault_ScreenWidth"))
            {
                ScreenWidth = GamePrefs.GetInt("BladeAssault_ScreenWidth", Screen.width);
            }
            else
            {
                ScreenWidth = 1920;
            }

            if (GamePrefs.HasKey("BladeAssault_ScreenHeight"))
            {
                ScreenHeight = GamePrefs.GetInt("BladeAssault_ScreenHeight", Screen.height);
            }
            else
            {
                ScreenHeight = 1080;
            }

            QualitySettings.vSyncCount = IsVSync ? 1 : 0;
            Application.targetFrameRate = 60;
#if !UNITY_EDITOR
            SetResolution();
#endif
        }
        /// <summary>
        /// 스크린 사이즈를 설정합니다.
        /// </summary>
        public static void SetScreenSize(int width, int height)
        {
            bool changed = false;
            if (ScreenWidth != width)
            {
                ScreenWidth = width;
                changed = true;
            }
            if (ScreenHeight != height)
            {
                ScreenHeight = height;
                changed = true;
            }

            if (changed)
            {
                SetResolution();
                GamePrefs.SetInt("BladeAssault_ScreenWidth", ScreenWidth);
                GamePrefs.SetInt("BladeAssault_ScreenHeight", ScreenHeight);
            }
        }
        /// <summary>
        /// 풀스크린 모드를 설정합니다.
        /// </summary>
        public static void SetFullScreen(bool value)
        {
            if (IsFullScreen != value)
            {
                IsFullScreen = value;
                SetResolution();
                GamePrefs.SetInt("BladeAssault_IsFullScreen", IsFullScreen ? 1 : 0);
            }
        }

        private static void SetResolution()
        {
            Screen.SetResolution(ScreenWidth, ScreenHeight, IsFullScreen);
        }

        /// <summary>
        /// 보더리스 모드를 설정합니다.
        /// </summary>
        public static void SetBorderless(bool value)
        {
            if (IsBorderless != value)
            {
                IsBorderless = value;
                GamePrefs.SetInt("BladeAssault_IsBorderless", IsBorderless ? 1 : 0);
            }
        }

        /// <summary>
        /// 클라이언트 설정을 갱신합니다.
        /// </summary>
        public static void UpdateBorderless()
        {
            if (IsFullScreen)
            {
                return;
            }

            if (IsBorderless)
            {
#if UNITY_EDITOR
#else
                BorderlessWindow.SetFramelessWindow();
#endif
            }
            else
            {
#if UNITY_EDITOR
#else
                BorderlessWindow.SetFramedWindow();
#endif
            }
        }

        /// <summary>
        /// 수직동기화를 설정합니다.
        /// </summary>
        public static void SetVSync(bool value)
        {
            if (IsVSync != value)
            {
                IsVSync = value;
                int vSyncCount = IsVSync ? 1 : 0;
                GamePrefs.SetInt("BladeAssault_IsVSync", vSyncCount);
                QualitySettings.vSyncCount = vSyncCount;
            }
        }

        public static void LockCharacterInput()
        {
            ++blockPlayerCharacterInput;
            if (blockPlayerCharacterInput != 1)
            {
                return;
            }

            if (CharacterManager.playerCharacter == null)
            {
                return;
            }

            CharacterManager.playerCharacter.commandSystem.ForceResetCommand();
        }

        public static void UnlockCharacterInput()
        {
            blockPlayerCharacterInput = Mathf.Max(blockPlayerCharacterInput - 1, 0);
        }

        public static void ClearCharacterInput()
        {
            blockPlayerCharacterInput = 0;
        }

        public static void LockUIInput()
        {
            blockUIInput = true;
        }

        public static void UnlockUIInput()
        {
            blockUIInput = false;
        }

        public static int GetJoystickID(InputDevices inputDevice)
        {
            if (joystickIDs.ContainsKey(inputDevice))
            {
                return joystickIDs[inputDevice];
            }
            return 0;
        }

        public static void SetJoystickID(InputDevices inputDevice, int joystickID)
        {
            if (!joystickIDs.ContainsKey(inputDevice))
            {
                joystickIDs.Add(inputDevice, joystickID);
                return;
            }

            joystickIDs[inputDevice] = joystickID;
        }

        public static void RemoveJoystickID(InputDevices inputDevice)
        {
            if (joystickIDs.ContainsKey(inputDevice))
            {
                joystickIDs.Remove(inputDevice);
            }
        }

        public static string GetInputTextureName(InputDevices inputDevice)
        {
            switch (inputDevice)
            {
                case InputDevices.KeyBoard: return kInputKeyboardTextureName;
                case InputDevices.XBoxPad: return kInputXBoxPadTextureName;
                case InputDevices.DualShock: return kInputPS4PadTextureName;
            }
            return null;
        }

        public static void SetManaInfinity(bool value)
        {
            UseManaInfinity = value;
        }

        public static void SetIgnoreCooldownTime(bool value)
        {
            IsIgnoreCooldownTime = value;
        }

        public static void SetPlayerInvulnerability(bool value)
        {
            UsePlayerInvulnerability = value;
        }

        public static void SetChangingCommandInput(bool value, CommandNames commandName = CommandNames.None)
        {
            if (value)
            {
                isChangingCommandInput = true;
                changingCommandInput = commandName;
            }
            else
            {
                isChangingCommandInput = false;
                changingCommandInput = CommandNames.None;
            }
        }

        public static void SetWaitingInputForTimeStoper(bool value)
        {
            isWaitingInputForTimeStoper = value;
        }
    }
}
