using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix.Tests
{
    // A UI test drives menus as the player does: keys on the keyboard, read by InputSystem into InputManager's UI command.
    public abstract class UITest : WorldTest
    {
        // A key down for one frame and up, then the frames a menu waits before it takes the next key
        // (the directional block of InputSystem and the toggle groups: 0.2 s of real time).
        protected static new void Press(KeyCode key, int wait = 15)
        {
            // The key is held for exactly one frame, so it reads as one press.
            Input.SetKey(key, true);
            Step(1);
            Input.SetKey(key, false);
            // The default 15 frames cover the menus' 0.2 s block before the next key.
            Step(wait);
        }

        // The player operates the stage's port, which starts the battle.
        protected void OperatePort()
        {
            // Two frames let the player's new place register before the interaction; 60 let the
            // battle start.
            Player.position = GameApp.port.position;
            Step(2);
            Interact();
            Step(60);
        }

        // The player kills the monsters of each wave (with the greatest damage, once each can be hurt).
        protected void KillWaves(int waves)
        {
            for (int wave = 0; wave < waves; wave++)
            {
                foreach (MonsterCharacter monster in Object.FindObjectsOfType<MonsterCharacter>())
                {
                    if (monster.IsDied) continue;
                    // Up to 600 frames are waited while the monster can't be hurt; after that it
                    // is killed regardless.
                    for (int i = 0; i < 600 && !monster.MyVital.TryDamage(); i++) Step(1);
                    // The kill is credited to the player.
                    monster.MyVital.Suicide(Player);
                }
                // 120 frames let the next wave arrive.
                Step(120);
            }
        }

        protected static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        protected static XDialog Opened
        {
            // Null when no dialog manager exists in the scene.
            get { return DialogManager.Instance != null ? DialogManager.Instance.OpenedDialog : null; }
        }
    }
}
