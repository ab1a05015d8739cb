/*
 * Copies the player's cooking buffs onto the owning character's buff system. Initialize adds every
 * buff that cooking data currently lists, each at its level. After that, global events add or
 * remove single buffs by TID as cooking changes. Owner falls back to the first parent Character
 * when it is not assigned.
 */
using ObmeRix.Data.Game;
using UnityEngine;


namespace ObmeRix
{
    public class CookingSystem : XBehaviour
    {
        /// <summary> 소유자 </summary>
        public Character Owner;


        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();

            // Registrations are paired with the unregistrations below, which use the same event
            // types and handlers.
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_COOKING_ADDED, OnPlayerCookingAdded);
            GlobalEvent<int>.Register(GlobalEventType.PLAYER_COOKING_REMOVED, OnPlayerCookingRemoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();

            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_COOKING_ADDED, OnPlayerCookingAdded);
            GlobalEvent<int>.Unregister(GlobalEventType.PLAYER_COOKING_REMOVED, OnPlayerCookingRemoved);
        }

        private void OnPlayerCookingAdded(int buffTID)
        {
            // The event carries only the TID, so the level is read from cooking data at the time
            // of the event.
            int level = GameApp.data.cooking.GetLevel(buffTID);
            AddBuff(buffTID, level);
        }

        private void OnPlayerCookingRemoved(int buffTID)
        {
            RemoveBuff(buffTID);
        }

        public void Initialize()
        {
            // Each cooking buff listed at this moment is added at its stored level.
            XCookingBuff[] cookingBuffs = GameApp.data.cooking.GetCookingBuffs();
            for (int i = 0; i < cookingBuffs.Length; i++)
            {
                AddBuff(cookingBuffs[i].TID, cookingBuffs[i].Level);
            }
        }

        private void AddBuff(int buffTID, int level)
        {
            // The TID is converted directly to a BuffNames value, so cooking buff TIDs must equal
            // the enum values.
            BuffNames buffName = BitConvert.IntToEnum32<BuffNames>(buffTID);
            Owner.buffSystem.Insert(buffName, 1, level);
        }

        private void RemoveBuff(int buffTID)
        {
            // Removal runs only when the buff is present, so removing a buff that was never added
            // does nothing.
            if (Owner.buffSystem.ContainsEntity(buffTID))
            {
                Owner.buffSystem.Remove(buffTID);
            }
        }
    }
}
