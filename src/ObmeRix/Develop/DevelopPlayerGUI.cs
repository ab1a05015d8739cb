/*
 * Draws a developer panel for the player, with five tabbed sections: vitals, currency, sound
 * volume, input devices and saved data. Initialize fills the tab labels and the currency name list
 * once. ShowWindow runs on every GUI pass, draws the tab grid, and dispatches on selectCategory to
 * one Show method. Most controls are Buttons whose callbacks act directly on
 * CharacterManager.playerCharacter or on GameApp.data. The toggles and sliders instead write their
 * value back on every pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Develop
{
    public class DevelopPlayerGUI : XDevelopGUI
    {
        private string[] categories;
        private string[] joystickNames;
        private InputDeviceSource[] attachedDevices;
        /// <summary>
        /// Holds the CurrencyNames names, filled once in Initialize. ShowCurrency uses the selected
        /// grid index both to read a name from this list and, through BitConvert.IntToEnum32, as
        /// the currency itself.
        /// </summary>
        private List<string> currenciesString = new List<string>();
        private int selectCategory;
        private int selectCurrency;
        private int addValue;

        protected override DevelopGUINames Name => DevelopGUINames.Player;

        protected override void Initialize()
        {
            // The order of these labels must match the switch cases 0 to 4 in ShowWindow.
            // Reordering one without the other opens the wrong section.
            categories = new string[] { "Vital", "Currency", "Setting", "Device", "Data" };

            // Enum.GetNames returns names sorted by underlying value. A grid index therefore
            // matches a CurrencyNames value only when the values run 0, 1, 2… with no gaps.
            currenciesString.AddRange(System.Enum.GetNames(typeof(CurrencyNames)));
        }

        protected override void ShowWindow(int windowID)
        {
            base.ShowWindow(windowID);

            // scrollPosition is a field kept across passes, so the scroll offset survives from one
            // frame to the next.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true);
            {
                // Five columns put all five tabs on one row. The returned index replaces
                // selectCategory on every pass.
                selectCategory = SelectionGrid(selectCategory, categories, 5);

                GUILayout.BeginVertical("Box");
                {
                    // An index outside 0 to 4 matches no case and leaves the box empty.
                    switch (selectCategory)
                    {
                        case 0: ShowVital(); break;
                        case 1: ShowCurrency(); break;
                        case 2: ShowSetting(); break;
                        case 3: ShowDevice(); break;
                        case 4: ShowData(); break;
                    }
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndScrollView();
        }

        private void ShowVital()
        {
            GUILayout.BeginHorizontal("Box");
            Button("체력 회복 10", () => Heal(10), true, true);
            Button("체력 회복 100", () => Heal(100), true, true);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("Box");
            Button("체력 감소 10", () => Damage(10), true, true);
            Button("체력 감소 100", () => Damage(100), true, true);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("Box");
            Button("보호막 회복 10", () => Recharge(10), true, true);
            Button("보호막 회복 100", () => Recharge(100), true, true);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("Box");
            Button("마나 회복 10", () => RecoveryMana(10), true, true);
            Button("마나 회복 100", () => RecoveryMana(100), true, true);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("Box");
            Button("마나 사용 10", () => UseMana(10), true, true);
            Button("마나 사용 100", () => UseMana(100), true, true);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal("Box");
            // Shows the current count, formatted through ToSelectString(0), over the maximum. The
            // button next to it calls ResetResurrection.
            string resurrectionText = string.Format("부활 횟수: {0}/{1}",
                GameApp.data.resurrection.Current.ToSelectString(0), GameApp.data.resurrection.Max);
            TitleLabel(resurrectionText, true, true);
            Button("초기화", ResetResurrection, true, true);
            GUILayout.EndHorizontal();

            // Each toggle reads the current option and writes the result back on every GUI pass,
            // so the setter runs even when nothing was clicked. The first three go through setter
            // methods; the last two assign the option directly.
            GameOption.SetIgnoreCooldownTime(Toggle(GameOption.IsIgnoreCooldownTime, "재사용 대기시간 없음", false, true));
            GameOption.SetManaInfinity(Toggle(GameOption.UseManaInfinity, "무한 에너지", false, true));
            GameOption.SetPlayerInvulnerability(Toggle(GameOption.UsePlayerInvulnerability, "플레이어 무적", false, true));
            GameOption.UseDamageInfinity = Toggle(GameOption.UseDamageInfinity, "캐릭터 무한 공격력 (몬스터 처형)", false, true);
            GameOption.ShowMonsterHealthValue = Toggle(GameOption.ShowMonsterHealthValue, "몬스터 체력 표기", false, true);
        }

        private void Heal(int value)
        {
            // Heal, Recharge, Damage, RecoveryMana and UseMana all dereference playerCharacter
            // without a check, so they need a spawned player character.
            Character player = CharacterManager.playerCharacter;
            player.MyVital.HealHealth(value);
        }

        private void Recharge(int value)
        {
            Character player = CharacterManager.playerCharacter;
            player.MyVital.ReChargeBarrier(value);
        }

        private void Damage(int value)
        {
            Character player = CharacterManager.playerCharacter;
            // Builds a damage record with the Suicide hitmark, a cleared attack entity and a
            // forced result value. The player is its own attacker. DoDamage runs only when
            // TryDamage accepts the record, so a rejected hit changes nothing.
            XDamage damage = new XDamage();

            damage.SetHitmark(HitmarkNames.Suicide);
            damage.ResetAttackEntity();
            damage.ForceSetResultDamageValue(value);
            damage.SetAttacker(player);

            if (player.MyVital.TryDamage(damage))
            {
                player.MyVital.DoDamage(damage);
            }
        }

        private void RecoveryMana(int value)
        {
            Character player = CharacterManager.playerCharacter;
            player.MyVital.RecoveryMana(value);
        }

        private void UseMana(int value)
        {
            Character player = CharacterManager.playerCharacter;
            // Mana is spent only when TryUse passes; otherwise the click has no effect.
            if (player.MyVital.mana.TryUse(value))
            {
                player.MyVital.mana.Use(value);
            }
        }

        private void ResetResurrection()
        {
            GameApp.data.resurrection.Reset();
        }

        private void ShowCurrency()
        {
            // Six columns. ToArray allocates a new array on every GUI pass.
            selectCurrency = SelectionGrid(selectCurrency, currenciesString.ToArray(), 6);

            CurrencyNames currenyName = BitConvert.IntToEnum32<CurrencyNames>(selectCurrency);

            int currentValue = GameApp.data.currency.Get(currenyName);
            string text = string.Format("{0} : {1}", currenciesString[selectCurrency], currentValue);
            ContentLabel(text, false, false);

            Button("Add 1,000", () => GameApp.data.currency.Add(currenyName, 1000), true, true);
            // When a full 1,000 cannot be used, the else branch spends whatever balance is left.
            // For example, with a balance of 400 it calls Use with 400.
            Button("Use 1,000", () =>
            {
                if (GameApp.data.currency.TryUse(currenyName, 1000))
                {
                    GameApp.data.currency.Use(currenyName, 1000);
                }
                else
                {
                    int currencyValue = GameApp.data.currency.Get(currenyName);
                    GameApp.data.currency.Use(currenyName, currencyValue);
                }
            }, true, true);
        }

        private void ShowSetting()
        {
            TitleLabel("Volume", true, true);

            GUILayout.BeginVertical("Box");
            {
                GUILayout.BeginHorizontal();
                {
                    // The slider range is 0 to 1 and the label shows one decimal place. The setter
                    // is called on every pass with the slider's value, changed or not.
                    ContentLabel(string.Format("마스터 볼륨 ({0:0.0})", GameApp.data.setting.MasterVolume), true, true);
                    float value = GUILayout.HorizontalSlider(GameApp.data.setting.MasterVolume, 0, 1, GUILayout.Width(buttonWidth));
                    GameApp.data.setting.SetMasterVolume(value);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    ContentLabel(string.Format("배경음 볼륨 ({0:0.0})", GameApp.data.setting.MusicVolume), true, true);
                    float value = GUILayout.HorizontalSlider(GameApp.data.setting.MusicVolume, 0, 1, GUILayout.Width(buttonWidth));
                    GameApp.data.setting.SetMusicVolume(value);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                {
                    ContentLabel(string.Format("효과음 볼륨 ({0:0.0})", GameApp.data.setting.SfxVolume), true, true);
                    float value = GUILayout.HorizontalSlider(GameApp.data.setting.SfxVolume, 0, 1, GUILayout.Width(buttonWidth));
                    GameApp.data.setting.SetSFXVolume(value);
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }

        private void ShowDevice()
        {
            // Both arrays are re-read from InputManager.InputSystem on every pass, so the list
            // follows devices being plugged in or removed.
            joystickNames = InputManager.InputSystem.AttachedJoystickNames;
            attachedDevices = InputManager.InputSystem.Devices;

            TitleLabel("연결된 입력 장치 (유니티)", false, false);
            for (int i = 0; i < joystickNames.Length; i++)
            {
                string joystickName = joystickNames[i];
                // Numbers each joystick name from 1, so the first entry reads "name 1".
                ContentLabel(string.Format("{0} {1}", joystickName, i + 1), false, false);
            }

            TitleLabel("연결된 입력 장치 (블레이드 어썰트)", false, false);

            InputDevices currentInputDevice = GameApp.data.input.InputDevice;
            for (int i = 0; i < attachedDevices.Length; i++)
            {
                // Entries in Devices that are not attached are skipped and leave no gap in the
                // list.
                if (!attachedDevices[i].IsAttached)
                {
                    continue;
                }
                string deviceName = string.Format("{0} {1}", attachedDevices[i].Name, attachedDevices[i].JoystickID);

                // The device whose DeviceType equals the current GameApp.data.input.InputDevice is
                // drawn in yellow.
                if (attachedDevices[i].DeviceType == currentInputDevice)
                {
                    ContentLabel(deviceName, Color.yellow, false, false);
                }
                else
                {
                    ContentLabel(deviceName, false, false);
                }
            }
        }

        private void ShowData()
        {
            GUILayout.BeginHorizontal();
            {
                Button("게임 데이터 저장", () => GameApp.dataManager.Save(), true, true);
                Button("인게임 데이터 삭제", () =>
                {
                    // In-game data is removed first, and only then is the despawn event sent, so
                    // handlers of the event see the cleared data.
                    GameApp.data.RemoveIngameData();
                    GlobalEvent.Send(GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
                }, true, true);
            }
            GUILayout.EndHorizontal();
        }
    }
}
