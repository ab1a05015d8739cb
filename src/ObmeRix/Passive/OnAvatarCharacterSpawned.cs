/*
 * Runs a passive against a character when an avatar-character-spawned event arrives carrying its
 * SID. The handler resolves the SID to a Character, stores it in targetCharacter, then calls
 * TryExecute, which checks that character's vital, buffs, layer and identity before testing the
 * charge. On success Execute hands the character to the entity; otherwise ReverseExecute runs if
 * the passive data enables it.
 */
using ObmeRix.Data;

namespace ObmeRix.Passive {

    public class OnAvatarCharacterSpawned : PassiveTriggerReceiver {

        #region 변수

        /// <summary>
        /// Set on each event and read by TryExecute and Execute; it keeps the last lookup,
        /// including null, until the next event.
        /// </summary>
        private Character targetCharacter;

        #endregion

        public override void Register() {
            base.Register();
            GlobalEvent<SID>.Register(GlobalEventType.AVATAR_CHARACTER_SPAWNED, OnGlobalEvent);
        }

        public override void Unregister() {
            base.Unregister();
            GlobalEvent<SID>.Unregister(GlobalEventType.AVATAR_CHARACTER_SPAWNED, OnGlobalEvent);
        }

        private void OnGlobalEvent(SID SID) {
            // A failed lookup leaves null here, which makes TryExecute return false.
            targetCharacter = CharacterManager.Instance.Find(SID);

            if (TryExecute()) {
                Execute();
            } else {
                if (passiveData.UseReverseExecute) {
                    ReverseExecute();
                }
            }
        }

        public override bool TryExecute() {
            if (false == base.TryExecute()) {
                return false;
            }

            if (null == targetCharacter) {
                return false;
            }

            if (false == checker.CheckConditional(targetCharacter.MyVital)) {
                return false;
            }

            if (false == checker.CheckPassiveWeapon(passiveData.Weapon)) {
                return false;
            }

            if (false == checker.CheckConditionTargetBuff(targetCharacter)) {
                return false;
            }

            if (false == checker.TryTriggerTargetLayer(targetCharacter.MyVital)) {
                return false;
            }

            if (false == checker.TryTriggerTargetCharacter(targetCharacter)) {
                return false;
            }

            if (false == entity.CheckCharge()) {
                return false;
            }

            return true;
        }

        public override void Execute() {
            if (null != entity && null != targetCharacter) {
                entity.Execute(targetCharacter);
            }
            // base.Execute runs whether or not the entity was handed a target.
            base.Execute();
        }

        public override void ReverseExecute() {
            if (null != entity) {
                entity.ReverseExecute();
            }
        }
    }
}
