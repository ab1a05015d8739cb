/*
 * Drives the boss health bar from global events. The bar starts invisible. When a boss is reported
 * battle-ready by SID, it is looked up, the bar fades in, and the bar is bound to that boss's
 * name, health and stack display. On a boss death event the bar fades out. Handlers are registered
 * and unregistered in matching pairs.
 */
namespace ObmeRix.UI
{
    public class UIBossHealthBar : XBehaviour
    {
        public UIProgressBar ProgressBar;
        public UCBaseText NameText;
        public UIStackGroup StackGroup;

        public override void AutoGetComponents()
        {
            ProgressBar = GetComponent<UIProgressBar>();
            NameText = this.FindComponent<UCBaseText>("Canvas Group/Name Text");
            StackGroup = GetComponentInChildren<UIStackGroup>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (ProgressBar != null)
            {
                // Whether the numeric health value is shown is copied from the game option at
                // init.
                ProgressBar.UseValueText = GameOption.ShowMonsterHealthValue;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ProgressBar != null)
            {
                // Alpha 0 keeps the bar hidden until a boss becomes battle-ready.
                ProgressBar.SetAlpha(0.0f);
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_BATTLE_READY, OnBossCharacterSpawned);
            GlobalEvent<SID>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_BATTLE_READY, OnBossCharacterSpawned);
            GlobalEvent<SID>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DIED, OnBossCharacterDied);
        }

        protected void OnBossCharacterSpawned(SID bossSID)
        {
            Character bossCharacter = CharacterManager.Instance.Find(bossSID);
            // If the SID matches no character, nothing is shown or bound.
            if (bossCharacter != null)
            {
                if (ProgressBar != null)
                {
                    // The front fill is deactivated before the fade-in, and the health binding
                    // below then refreshes the bar to the boss's current health.
                    ProgressBar.DeactivateFrontFill();
                    ProgressBar.FadeIn();
                }

                SetBossNameText(bossCharacter.Name);
                SetProgressBar(bossCharacter);
                SetStackGroup(bossCharacter);
            }
        }

        protected void OnBossCharacterDied(SID bossSID)
        {
            if (ProgressBar != null)
            {
                // Any boss death fades the bar out, because the SID is not compared with the boss
                // that was bound.
                ProgressBar.FadeOut();
            }
        }

        private void SetBossNameText(CharacterNames characterName)
        {
            if (NameText != null)
            {
                // The character enum's name is used as the key for the localized speaker name.
                string name = StringGetter.GetSpeakerName(characterName.ToString());
                NameText.SetText(name);
            }
        }

        private void SetProgressBar(Character bossCharacter)
        {
            if (ProgressBar != null)
            {
                // The bar is handed to the boss's health component and then refreshed so it shows
                // the current value at once.
                bossCharacter.MyVital.health.SetProgressBar(ProgressBar);
                bossCharacter.MyVital.health.RefreshProgressBar();
            }
        }

        private void SetStackGroup(Character bossCharacter)
        {
            if (StackGroup != null)
            {
                bossCharacter.stackSystem.SetUIStackGroupExtern(StackGroup);
                // The stack group is linked to the boss's stack system and then has all its
                // entries deactivated.
                StackGroup.DeactiveAll();
            }
        }
    }
}
