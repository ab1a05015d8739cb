/*
 * Drives the boss health bar in the HUD. The bar starts fully transparent and appears when a boss
 * character becomes battle-ready. On that event it looks the boss up by SID, fades in, and shows
 * the boss's speaker name. It then hands itself to the boss's health component as its progress bar
 * and passes its stack group to the boss's stack system. The boss's death event fades it out
 * again.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class HUDBossHealthProgressBar : UIProgressBar
    {
        public UCBaseText NameText;

        public UIStackGroup stackGroup;

        protected override void OnInit()
        {
            base.OnInit();
            // Whether the numeric value text is shown is read from the game option once, at init.
            UseValueText = GameOption.ShowMonsterHealthValue;
        }

        protected override void OnStart()
        {
            base.OnStart();
            SetAlpha(0f);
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
            Character character = CharacterManager.Instance.Find(bossSID);
            // An SID with no matching character leaves the bar hidden and unbound.
            if (character != null)
            {
                OnSpawn();
                FadeIn();
                SetBossNameText(character.Name);
                SetProgressBar(character);
                SetStackGroup(character);
            }
        }

        protected void OnBossCharacterDied(SID bossSID)
        {
            FadeOut();
        }

        private void SetProgressBar(Character bossCharacter)
        {
            bossCharacter.MyVital.health.SetProgressBar(this);
            bossCharacter.MyVital.health.RefreshProgressBar();
        }

        private void SetStackGroup(Character bossCharacter)
        {
            if (stackGroup != null)
            {
                bossCharacter.stackSystem.SetUIStackGroupExtern(stackGroup);
                // Every entry in the group is deactivated right after it is bound to the new boss.
                stackGroup.DeactiveAll();
            }
        }

        private void SetBossNameText(CharacterNames characterName)
        {
            if (NameText != null)
            {
                string name = StringGetter.GetSpeakerName(characterName.ToString());
                NameText.SetText(name);
            }
        }
    }
}
