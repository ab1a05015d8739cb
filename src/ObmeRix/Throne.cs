/*
 * A throne map object that operates itself when a boss character despawns, and then hides its
 * renderer.
 */
namespace ObmeRix
{
    public class Throne : MapObject
    {
        #region GlobalEvent

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            GlobalEvent<BossCharacter>.Register(GlobalEventType.BOSS_MONSTER_CHARACTER_DESPAWNED, OnBossCharacterDespawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<BossCharacter>.Unregister(GlobalEventType.BOSS_MONSTER_CHARACTER_DESPAWNED, OnBossCharacterDespawned);
        }

        #endregion GlobalEvent

        private void OnBossCharacterDespawned(BossCharacter bossCharacter)
        {
            Operate();
        }

        public override void Operate()
        {
            base.Operate();

            // The renderer is turned off after base.Operate, so the throne disappears once
            // operated, whether by the boss event or a direct call.
            if (_renderer != null)
            {
                _renderer.SetEnabled(false);
            }
        }
    }
}
