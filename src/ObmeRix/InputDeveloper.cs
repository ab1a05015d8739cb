/*
 * Developer-only keyboard shortcuts and input readouts. CheatInput acts only while Left Shift is
 * held, and its keys change currency, restore the player's vitals, switch HUD and canvas
 * visibility or the language, open or close the game result dialog, or send stage commands over
 * GlobalEvent. The Show methods write joystick, key and command-binding lines into a shared
 * StringBuilder, and Update clears that builder and copies it into Text. The character and weapon
 * helpers compare the current selection against fixed names and send a scene restart when it
 * differs. Every method carries Conditional for the editor and development builds, so calls to
 * them are compiled only there.
 */
using System.Text;
using System.Diagnostics;
using UnityEngine;

namespace ObmeRix
{
    public class InputDeveloper : XBehaviour
    {
        /// <summary>
        /// Single builder shared by the Show methods, which append to it, and by Update, which
        /// clears it before copying it to Text.
        /// </summary>
        private readonly StringBuilder stringBuilder = new StringBuilder();

        public UI.UCBaseText Text;

        /// <summary>
        /// Conditional removes calls to CheatInput from builds that define neither UNITY_EDITOR nor
        /// DEVELOPMENT_BUILD; the method body itself is still compiled.
        /// </summary>
        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        public void CheatInput()
        {
            // Left Shift acts as a guard: unless it is held, none of the shortcuts below fire,
            // even on the frame their own key goes down.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                return;
            }

            // Cheat money
            if (Input.GetKeyDown(KeyCode.Home))
            {
                // Home adds 100 each of Gem and Rose.
                GameApp.data.currency.Add(CurrencyNames.Gem, 100);
                GameApp.data.currency.Add(CurrencyNames.Rose, 100);
            }

            if (Input.GetKeyDown(KeyCode.End))
            {
                // On End, when TryUse for 100 Gem returns true, Use takes 100; when it returns
                // false, Gem is Set to 0, so one press either lowers the balance or clears it.
                // Rose is handled the same way just below.
                if (GameApp.data.currency.TryUse(CurrencyNames.Gem, 100))
                {
                    GameApp.data.currency.Use(CurrencyNames.Gem, 100);
                }
                else
                {
                    GameApp.data.currency.Set(CurrencyNames.Gem, 0);
                }

                if (GameApp.data.currency.TryUse(CurrencyNames.Rose, 100))
                {
                    GameApp.data.currency.Use(CurrencyNames.Rose, 100);
                }
                else
                {
                    GameApp.data.currency.Set(CurrencyNames.Rose, 0);
                }
            }

            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                // PageUp and PageDown mirror Home and End for Chip, Coin and Cube, using a step of
                // 10 instead of 100.
                GameApp.data.currency.Add(CurrencyNames.Chip, 10);
                GameApp.data.currency.Add(CurrencyNames.Coin, 10);
                GameApp.data.currency.Add(CurrencyNames.Cube, 10);
            }

            if (Input.GetKeyDown(KeyCode.PageDown))
            {
                if (GameApp.data.currency.TryUse(CurrencyNames.Chip, 10))
                {
                    GameApp.data.currency.Use(CurrencyNames.Chip, 10);
                }
                else
                {
                    GameApp.data.currency.Set(CurrencyNames.Chip, 0);
                }

                if (GameApp.data.currency.TryUse(CurrencyNames.Coin, 10))
                {
                    GameApp.data.currency.Use(CurrencyNames.Coin, 10);
                }
                else
                {
                    GameApp.data.currency.Set(CurrencyNames.Coin, 0);
                }

                if (GameApp.data.currency.TryUse(CurrencyNames.Cube, 10))
                {
                    GameApp.data.currency.Use(CurrencyNames.Cube, 10);
                }
                else
                {
                    GameApp.data.currency.Set(CurrencyNames.Cube, 0);
                }
            }
            
            // Cheat health
            if(Input.GetKeyDown(KeyCode.H))
            {
                // Each vital shortcut checks the player character first, so pressing H, B or M
                // with no player present does nothing. Each one restores 10 through MyVital.
                if(CharacterManager.playerCharacter)
                {
                    CharacterManager.playerCharacter.MyVital.HealHealth(10);
                }
            }

            // Cheat barrier
            if (Input.GetKeyDown(KeyCode.B))
            {
                if (CharacterManager.playerCharacter)
                {
                    CharacterManager.playerCharacter.MyVital.ReChargeBarrier(10);
                }
            }

            // Cheat mana
            if (Input.GetKeyDown(KeyCode.M))
            {
                if (CharacterManager.playerCharacter)
                {
                    CharacterManager.playerCharacter.MyVital.RecoveryMana(10);
                }
            }

            // HUD toggle
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                // Backquote flips the HUD and the development canvas together. Each is switched
                // only if its Instance exists, so one can toggle while the other is absent.
                if (HUDCanvas.Instance)
                {
                    HUDCanvas.Instance.SwitchHUD();
                }

                if (DevelopmentCanvas.Instance)
                {
                    DevelopmentCanvas.Instance.Switch();
                }
            }

            // Language
            if(Input.GetKeyDown(KeyCode.L))
            {
                GameApp.data.setting.NextLanguage();
            }
            
            // GameResult
            if (Input.GetKeyDown(KeyCode.R))
            {
                // R opens the game result dialog only when no dialog is open: Open comes first,
                // then Setup with an empty argument array, then ResetClosedCallback. While any
                // dialog is open, R instead closes the game result dialog, whichever dialog is the
                // open one.
                if (UI.DialogManager.Instance.OpenedDialog == null)
                {
                    var dialog = UI.DialogManager.Instance.Get(DialogNames.GameResult);
                    if (dialog != null)
                    {
                        object[] args = new object[0];
                        dialog.Open();
                        dialog.Setup(args);
                        dialog.ResetClosedCallback();
                    }
                }
                else
                {
                    var dialog = UI.DialogManager.Instance.Get(DialogNames.GameResult);
                    if (dialog != null)
                    {
                        dialog.Close();
                    }
                }
            }

            // Module Canvas On/Off
            if(Input.GetKeyDown(KeyCode.U))
            {
                // U shows the canvases when CanvasManager reports them hidden, and hides them
                // otherwise.
                if (CanvasManager.isHide)
                {
                    CanvasManager.Show();
                }
                else
                {
                    CanvasManager.Hide();
                }
            }

            if (Input.GetKeyDown(KeyCode.LeftBracket))
            {
                // The bracket and backslash keys send stage-move commands with no arguments. These
                // reach only listeners registered through the non-generic GlobalEvent for those
                // types.
                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_PREV_STAGE);
            }

            if (Input.GetKeyDown(KeyCode.RightBracket))
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            }

            if (Input.GetKeyDown(KeyCode.Backslash))
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_BONUS_STAGE);
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ShowJoystickNames()
        {
            // Entries come in joystick-slot order; InputDualShock.Attach maps the slot at index i
            // to JoystickID i + 1.
            var joysticks = Input.GetJoystickNames();
            for (int i = 0; i < joysticks.Length; i++)
            {
                stringBuilder.AppendLine(joysticks[i].ToDisableString());
            }

            // After the per-slot list, appends the selected input device and its joystick ID.
            var jid = GameOption.GetJoystickID(GameApp.data.input.InputDevice);
            stringBuilder.Append(GameApp.data.input.InputDevice.ToLogString());
            stringBuilder.AppendLine(jid.ToString());
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ShowInput()
        {
            // GetValues returns a new array on each call, and every KeyCode is polled; each key
            // that is held adds one "Key: " line.
            KeyCode[] codes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
            for (int i = 0; i < codes.Length; i++)
            {
                if (Input.GetKey(codes[i]))
                {
                    stringBuilder.Append("Key: ");
                    stringBuilder.AppendLine(codes[i].ToString());
                }
            }

            // Scans joysticks 1 to 4 and, for each one, numbers 0 to 19, building a button name
            // and an analog axis name from the same pair. Any non-zero axis reading, positive or
            // negative, is logged with its value.
            for (int j = 1; j <= 4; j++)
            {
                for (int k = 0; k < 20; k++)
                {
                    string buttonName = string.Format("joystick {0} button {1}", j, k);
                    if (Input.GetButton(buttonName))
                    {
                        stringBuilder.Append("Button: ");
                        stringBuilder.AppendLine(buttonName);
                    }

                    string axisName = string.Format("joystick {0} analog {1}", j, k);
                    float axis = Input.GetAxis(axisName);
                    if (UnityEngine.Mathf.Abs(axis) > 0.0f)
                    {
                        stringBuilder.Append("Axis: ");
                        stringBuilder.Append(axisName);
                        stringBuilder.Append(" : ");
                        stringBuilder.AppendLine(axis.ToBoolFloatString());
                    }
                }
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ShowCommand()
        {
            // Goes through each CommandNames value and looks up its binding for the current input
            // device; values with no entry are skipped.
            var dic = GameApp.data.input.GetInputDeviceControl();
            var names = System.Enum.GetValues(typeof(CommandNames));
            for (int i = 0; i < names.Length; i++)
            {
                if (dic.ContainsKey((CommandNames)names.GetValue(i)))
                {
                    // Only a ButtonID of 0 or more is printed as a button binding.
                    if (dic[(CommandNames)names.GetValue(i)].ButtonID >= 0)
                    {
                        stringBuilder.Append(((CommandNames)names.GetValue(i)).ToLogString());
                        stringBuilder.Append(", Button: ");
                        stringBuilder.AppendLine(dic[(CommandNames)names.GetValue(i)].ButtonID.ToString());
                    }

                    // An analog binding is printed only while its AxisValue is non-zero, with
                    // AnalogID and the axis value appended back to back.
                    if (UnityEngine.Mathf.Abs(dic[(CommandNames)names.GetValue(i)].AxisValue) > 0)
                    {
                        stringBuilder.Append(((CommandNames)names.GetValue(i)).ToLogString());
                        stringBuilder.Append(", Analog: ");
                        stringBuilder.Append(dic[(CommandNames)names.GetValue(i)].AnalogID.ToString());
                        stringBuilder.AppendLine(dic[(CommandNames)names.GetValue(i)].AxisValue.ToSelectString());
                    }
                }
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void Update()
        {
            // Runs only when Text is set and active in the hierarchy. Conditional strips compiled
            // calls, not the method itself, so it does not remove the engine's own per-frame call
            // to Update.
            if (Text != null && Text.ActiveInHierarchy)
            {
                // Clearing first means lines appended in earlier frames never carry over into
                // Text.
                stringBuilder.Clear();

                Text.SetText(stringBuilder.ToString());
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeCharacter1()
        {
            // Restarts the scene when the current character is Darcy, Jenny or Zett; Kill, or any
            // other name, sends nothing. ChangeCharacter2, 3 and 4 follow the same pattern,
            // leaving out Darcy, Jenny and Zett respectively.
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Darcy || 
                characterName == CharacterNames.Jenny || 
                characterName == CharacterNames.Zett)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeCharacter2()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Kill ||
                characterName == CharacterNames.Jenny || 
                characterName == CharacterNames.Zett)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeCharacter3()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Kill || 
                characterName == CharacterNames.Darcy || 
                characterName == CharacterNames.Zett)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeCharacter4()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Kill || 
                characterName == CharacterNames.Darcy || 
                characterName == CharacterNames.Jenny)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeWeapon1()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            // Each listed character restarts the scene unless it already holds its weapon: Kill
            // with Chainsaw, Darcy with Katana, Jenny with ChainSickle, Zett with Doom. A
            // character not listed matches no case, and nothing is sent.
            switch (characterName)
            {
                case CharacterNames.Kill:
                    if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Chainsaw)
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                    }
                    break;

                case CharacterNames.Darcy:
                    if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Katana)
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                    }
                    break;

                case CharacterNames.Jenny:
                    if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.ChainSickle)
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                    }
                    break;

                case CharacterNames.Zett:
                    if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Doom)
                    {
                        GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                    }
                    break;
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeWeapon2()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            // Only Kill is handled here, and it restarts the scene unless its weapon is already
            // Axe. ChangeWeapon3 and ChangeWeapon4 do the same with Gun and Blade.
            if (characterName == CharacterNames.Kill)
            {
                if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Axe)
                {
                    GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                }
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeWeapon3()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Kill)
            {
                if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Gun)
                {
                    GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                }
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ChangeWeapon4()
        {
            var characterName = GameApp.data.character.CurrentCharacterName;
            if (characterName == CharacterNames.Kill)
            {
                if (GameApp.data.weapon.CurrentWeaponName != WeaponNames.Blade)
                {
                    GlobalEvent.Send(GlobalEventType.COMMAND_RESTART_SCENE);
                }
            }
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void AddAndSetCharacter(CharacterNames characterName)
        {
            // The ConatainsCharacter check keeps AddCharacter from being called for a character
            // already owned; SetCharacter runs either way.
            if (!GameApp.data.character.ConatainsCharacter(characterName))
            {
                GameApp.data.character.AddCharacter(characterName);
            }
            GameApp.data.character.SetCharacter(characterName);
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void AddAndSetWeapon(WeaponNames weaponName)
        {
            // Unlike AddAndSetCharacter, this calls AddWeapon without checking first, so a weapon
            // already owned is passed to it again.
            GameApp.data.weapon.AddWeapon(weaponName);
            GameApp.data.weapon.SetWeapon(weaponName);
        }


        [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
        private void ClearWeaponPassiveAndEnhance()
        {
            // Reads the current weapon's data by its TID and removes each listed passive from that
            // weapon, converting each one with Enum32ToInt. After the loop, it drops the in-game
            // enhance data.
            var data = Data.JsonDataManager.FindWeaponDataClone(GameApp.data.weapon.CurrentWeaponTID);
            for (int i = 0; i < data.WeaponPassives.Length; i++)
            {
                GameApp.data.weapon.RemoveWeaponPassive(data.TID, data.WeaponPassives[i].Enum32ToInt());
            }
            GameApp.data.enhance.RemoveIngameData();
        }
    }
}
