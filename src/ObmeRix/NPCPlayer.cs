/*
 * Stands in the world as an NPC for a playable character and, when operated, switches the player
 * to that character. It does not spawn when that character is already the current one. Its
 * interaction text is built from a localized format string and the character's colored name, and
 * it is rebuilt when the player spawns or the language changes. Operate adds and selects the
 * character and its first weapon, clears the in-game enhance and vital data, and respawns the
 * player at the offset point or at the spawner's default position.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class NPCPlayer : NPC
    {
        /// <summary>
        /// The string key for the interaction format text; the colored character name fills its
        /// placeholder.
        /// </summary>
        private const string INTERACTION_PLAY_CHARACTER = "Interaction_CharacterPlay";

        public CharacterNames CharacterName;
        /// <summary>
        /// AutoSetting fills this from the enum when it is left empty.
        /// </summary>
        public string CharacterNameString;

        public Transform SpawnOffset;
        public PlayerCharacterSpawner PlayerCharacterSpawner;

        public override void AutoGetComponents()
        {
            SpawnOffset = this.FindComponent<Transform>("Points/Spawn Offset Point");
        }

        public override void AutoSetting()
        {
            if (string.IsNullOrEmpty(CharacterNameString) && CharacterName != CharacterNames.None)
            {
                CharacterNameString = CharacterName.ToString();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnLanguageChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.OPTION_CHANGE_LANGUAGE, OnLanguageChanged);
        }

        protected override void OnPlayerCharacterSpawned()
        {
            base.OnPlayerCharacterSpawned();
            RefreshInteractionText();
        }

        private void OnLanguageChanged()
        {
            RefreshInteractionText();
        }

        public override bool CheckComplete()
        {
            return false;
        }

        public override bool TryTalkInCompleted()
        {
            //캐릭터가 있는 경우, 말하기를 실행하지 않는다.
            XAffinity find = GameApp.data.affinity.Find(NpcName);
            // With no affinity record, the base rule decides.
            if (find == null)
            {
                return base.TryTalkInCompleted();
            }

            // Any non-zero affinity stops the talk after completion.
            if (find.Affinity != 0)
            {
                return false;
            }

            return base.TryTalkInCompleted();
        }

        protected override void RefreshInteractionText()
        {
            if (Sensor != null)
            {
                string interactionString = JsonDataManager.FindStringClone(INTERACTION_PLAY_CHARACTER);
                string coloredName = StringGetter.GetCharacterColorName(CharacterName);
                // The string key is cleared before the text is set directly, so the sensor holds
                // the formatted text.
                Sensor.SetInteractionTextStringKey(null);
                Sensor.SetInteractionText(string.Format(interactionString, coloredName));
            }
        }

        public override bool TrySpawnInteraction()
        {
            // The interaction is always offered, whatever the base conditions are.
            return true;
        }

        public override bool TrySpawn()
        {
            //현제 캐릭터와 같으면 생성하지 않음
            if (GameApp.data.character.CurrentCharacterName == CharacterName)
            {
                return false;
            }

            return true;
        }

        public override void Operate()
        {
            // This is checked again because the player may have switched to this character since
            // the NPC spawned.
            if (GameApp.data.character.CurrentCharacterName == CharacterName)
            {
                return;
            }

            // 캐릭터 추가/선택
            GameApp.data.character.AddCharacter(CharacterName);
            GameApp.data.character.SetCharacter(CharacterName);
            GameApp.data.weapon.AddCharacterFirstWeapon(CharacterName);
            GameApp.data.weapon.SetWeaponAsFirstWeaponOfCharacter(CharacterName);

            // 변신 관련 인게임 데이터 제거
            GameApp.data.enhance.RemoveIngameData();
            GameApp.data.vital.RemoveIngameData();

            // 캐릭터 배치
            if (PlayerCharacterSpawner != null)
            {
                // Without an offset point, the spawner positions the player through its method
                // based on the spawned character.
                if (SpawnOffset != null)
                {
                    PlayerCharacterSpawner.SetPosition(SpawnOffset.position);
                }
                else
                {
                    PlayerCharacterSpawner.SetPositionWithSpawnedCharacter();
                }

                // The position is set before ChangePlayerCharacter so the new character appears at
                // that spot.
                PlayerCharacterSpawner.ChangePlayerCharacter();
            }
        }
    }
}
