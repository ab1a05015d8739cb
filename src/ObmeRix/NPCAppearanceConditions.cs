/*
 * Decides whether the owner NPC is present. The check runs again on every player spawn and
 * whenever the affinity for this owner's TID changes. The NPC despawns unless the tutorial,
 * cleared-stage, affinity and ignored-character conditions all pass and Owner.TrySpawn agrees. A
 * condition set to None or 0 is turned off. The string fields hold copies of the enum names,
 * written in AutoSetting.
 */
namespace ObmeRix
{
    public class NPCAppearanceConditions : XBehaviour
    {
        public NPC Owner;

        /// <summary>
        /// A value of 0 turns the check off; otherwise the stored affinity must be at least this
        /// value. Example: with 3 required, a stored 2 fails and a stored 3 passes.
        /// </summary>
        public int Affinity;

        /// <summary>
        /// The NPC is hidden whenever the current player character matches this name.
        /// </summary>
        public CharacterNames IgnorePlayerCharacterName;

        public TutorialNames ConditionAppearanceTutorial;

        public StageNames ConditionClearStage;

        /// <summary>
        /// AutoSetting fills these only for values other than None; otherwise they keep their
        /// previous contents.
        /// </summary>
        public string IgnorePlayerCharacterNameString;
        public string ConditionAppearanceTutorialString;
        public string ConditionClearStageString;

        public override void AutoGetComponents()
        {
            Owner = GetComponent<NPC>();
        }

        public override void AutoSetting()
        {
            if (ConditionAppearanceTutorial != TutorialNames.None)
            {
                ConditionAppearanceTutorialString = ConditionAppearanceTutorial.ToString();
            }

            if (ConditionClearStage != StageNames.None)
            {
                ConditionClearStageString = ConditionClearStage.ToString();
            }

            if (IgnorePlayerCharacterName != CharacterNames.None)
            {
                IgnorePlayerCharacterNameString = IgnorePlayerCharacterName.ToString();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffinityChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_AFFINITY_CHANGED, OnPlayerAffinityChanged);
        }

        protected void OnPlayerCharacterSpawned()
        {
            Refresh();
        }

        private void OnPlayerAffinityChanged(int npcTID)
        {
            // Affinity changes for other NPCs are ignored.
            if (Owner.TID == npcTID)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            if (CheckAppearanceConditions() == false)
            {
                Owner.Despawn();
                return;
            }

            // Even when every condition passes, the owner can still refuse to spawn, and in that
            // case it is despawned.
            if (Owner.TrySpawn() == false)
            {
                Owner.Despawn();
                return;
            }

            Owner.Spawn();
        }

        public bool CheckAppearanceConditions()
        {
            if (CheckCompleteTutorial() == false)
                return false;

            if (CheckClearStage() == false)
                return false;

            if (CheckAffinity() == false)
                return false;

            // The logic is inverted: a match means the NPC must not appear.
            if (CheckIgnorePlayerCharacter())
                return false;

            return true;
        }

        private bool CheckIgnorePlayerCharacter()
        {
            if (IgnorePlayerCharacterName != CharacterNames.None)
            {
                if (GameApp.data.character.CurrentCharacterName == IgnorePlayerCharacterName)
                {
                    return true;
                }
            }
            return false;
        }
        private bool CheckCompleteTutorial()
        {
            if (ConditionAppearanceTutorial == TutorialNames.None)
                return true;

            return GameApp.data.tutorial.CheckCompleted(ConditionAppearanceTutorial);
        }

        private bool CheckClearStage()
        {
            if (ConditionClearStage == StageNames.None)
                return true;

            return GameApp.data.stage.CheckClearedStage(ConditionClearStage);
        }

        private bool CheckAffinity()
        {
            if (Affinity == 0)
                return true;

            // 호감도가 존재하지 않는 경우
            if (GameApp.data.affinity.ContainsKey(Owner.Name) == false)
                return false;

            return (GameApp.data.affinity.FindAffinity(Owner.Name) >= Affinity);
        }
    }
}
