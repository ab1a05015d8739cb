/*
 * Keeps the Character's buffs in step with the player's dice, each dice carrying a buff and a
 * debuff given by type id and level. Initialize applies both for every dice in
 * GameApp.data.dice.Dices, and the dice added and removed events apply or take away the pair for
 * one dice. Owner must be found, by AutoGetComponents or OnInit, before Initialize or the added
 * event runs.
 */
using System.Collections.Generic;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix
{
    public class DiceSystem : XBehaviour
    {
        public Character Owner;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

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
            GlobalEvent<XDice>.Register(GlobalEventType.PLAYER_DICE_ADDED, OnPlayerDiceAdded);
            GlobalEvent<XDice>.Register(GlobalEventType.PLAYER_DICE_REMOVED, OnPlayerDiceRemoved);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<XDice>.Unregister(GlobalEventType.PLAYER_DICE_ADDED, OnPlayerDiceAdded);
            GlobalEvent<XDice>.Unregister(GlobalEventType.PLAYER_DICE_REMOVED, OnPlayerDiceRemoved);
        }

        private void OnPlayerDiceAdded(XDice dice)
        {
            AddBuff(dice.Buff.TID, dice.Buff.Level);
            AddBuff(dice.Debuff.TID, dice.Debuff.Level);
        }

        private void OnPlayerDiceRemoved(XDice dice)
        {
            RemoveBuff(dice.Buff.TID, dice.Buff.Level);
            RemoveBuff(dice.Debuff.TID, dice.Debuff.Level);
        }

        public void Initialize()
        {
            int count = GameApp.data.dice.Dices.Count;
            for (int i = 0; i < count; i++)
            {
                XDice xDice = GameApp.data.dice.Dices[i];
                AddBuff(xDice.Buff.TID, xDice.Buff.Level);
                AddBuff(xDice.Debuff.TID, xDice.Debuff.Level);
            }
        }


        /// <summary>
        /// The type id is converted to a BuffNames value and inserted with grade 1 at the dice's
        /// level.
        /// </summary>
        private void AddBuff(int buffTID, int buffLevel)
        {
            BuffNames buffName = BitConvert.IntToEnum32<BuffNames>(buffTID);
            Owner.buffSystem.Insert(buffName, 1, buffLevel);
        }

        /// <summary>
        /// Works on the player character's buff system: when the existing level is above the dice's
        /// level the buff is replaced at the difference, e.g. level 5 minus 2 leaves level 3, while
        /// 2 minus 2 or lower removes it. An id with no entity is ignored.
        /// </summary>
        private void RemoveBuff(int buffTID, int buffLevel)
        {
            BuffEntity buffEntity = CharacterManager.playerCharacter.buffSystem.FindEntity(buffTID);
            if (buffEntity != null)
            {
                if (buffEntity.Level > buffLevel)
                {
                    CharacterManager.playerCharacter.buffSystem.Replace(buffEntity.BuffName, buffEntity.Grade,
                        buffEntity.Level - buffLevel);
                }
                else
                {
                    CharacterManager.playerCharacter.buffSystem.Remove(buffEntity.TID);
                }
            }
        }
    }
}
