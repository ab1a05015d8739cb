using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class BuffTests : CombatTest
    {
        // A monster with the stage's EchoOfCold risk trait freezes the player it hits (its passive's
        // target buff): the Frozen buff halves the move speed and blocks nothing (he still moves, the attack key still
        // attacks); its next hit that hurts (the player is invulnerable for a second after a hit) stacks the freeze (next
        // level, timer restarted); with the monster gone, it thaws 2 s after the last hit and the speed comes back.
        [Fact]
        public void FreezeFromAHitStacksOnTheNextHitAndThawsWhenItExpires()
        {
            AddStageRiskTrait(RiskTraitNames.EchoOfCold);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, -1f);
            List<int> added = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_ADDED);
            List<int> removed = Listen<int>(GlobalEventType.PLAYER_CHARACTER_BUFF_REMOVED);
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_DAMAGED);
            BuffSystem buffs = Player.buffSystem;
            // Kill's move speed before the freeze is 7, and the level-1 freeze halves it to 3.5.
            Assert.Equal(7f, Player.physicsController.MoveSpeed);

            MonsterAttack(monster);

            // One RedHairRat hit takes 5: 100 -> 95, and 90 after the second hit.
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            Assert.Equal(1, buffs.FindEntity(BuffNames.Frozen).Level);
            Assert.Contains(BuffNames.Frozen.Enum32ToInt(), added);
            Assert.Equal(3.5f, Player.physicsController.MoveSpeed);
            Assert.False(Player.IsBlockedState(BuffState.Move));
            // Listening starts only now, so the single attack counted is the one pressed while
            // frozen.
            List<int> attacks = Listen<int>(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_START);
            PlayerAttack();
            Assert.Single(attacks);

            // The entity is held so the second hit is shown to level up this same buff rather than
            // put on a new one.
            BuffEntity frozen = buffs.FindEntity(BuffNames.Frozen);
            // Up to 300 frames for the second hit that hurts. Hits inside the second of
            // invulnerability send no damage event.
            StepWhile(300, () => hits.Count < 2);
            // The monster dies right after the second hit, so no later hit restarts the freeze
            // timer.
            monster.MyVital.Suicide(Player);
            Assert.Equal(90, Player.MyVital.CurrentHealth);
            Assert.Same(frozen, buffs.FindEntity(BuffNames.Frozen));
            Assert.Equal(2, frozen.Level);

            // 2 s after the second hit (3 s after the first) it thaws.
            Step(100);
            Assert.True(buffs.ContainsKey(BuffNames.Frozen));
            // 130 frames after the last hit is past its 2 s (120 frames at 60 a second); 100
            // frames was not.
            Step(30);
            Assert.False(buffs.ContainsKey(BuffNames.Frozen));
            Assert.Contains(BuffNames.Frozen.Enum32ToInt(), removed);
            Assert.Equal(7f, Player.physicsController.MoveSpeed);
            // Once thawed, nothing blocks the attack either.
            Assert.False(Player.IsBlockedState(BuffState.NormalAttack));
        }

        // A burn (repetitive) hits its owner with its hitmark (10, a burn) when it is put on and every
        // second of its 3 s, then it is gone; the damage floats in the burn's colour.
        [Fact]
        public void BurnHitsItsOwnerEverySecondUntilItsDurationEnds()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            // 100 health, so the 10-a-hit burn reads 90, 80, 70, 60 and never kills.
            monster.MyVital.health.SetMaxAndCurrentValue(100);
            List<(SID, int)> removed = new List<(SID, int)>();
            // The monster's removal event carries two arguments, its SID and the buff, so the
            // callback takes both.
            GlobalCallback<SID, int> onRemoved = (sid, buff) => removed.Add((sid, buff));
            GlobalEvent<SID, int>.Register(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, onRemoved);

            monster.buffSystem.Insert(BuffNames.IgnitionBurn);
            List<int> health = new List<int>();
            for (int second = 0; second < 4; second++)
            {
                // Two frames let this second's hit land before the read. With the 58 after it,
                // each turn is 60 frames, one second: the put-on hit, then three ticks.
                Step(2);
                health.Add(monster.MyVital.CurrentHealth);
                Step(58);
            }
            // Undone before the asserts, so a failing assert can't leave this callback registered.
            GlobalEvent<SID, int>.Unregister(GlobalEventType.MONSTER_CHARACTER_BUFF_REMOVED, onRemoved);

            Assert.Equal(new[] { 90, 80, 70, 60 }, health);
            // Four seconds in, the 3 s burn is gone and its removal was sent once.
            Assert.False(monster.buffSystem.ContainsKey(BuffNames.IgnitionBurn));
            Assert.Equal((monster.SID, BuffNames.IgnitionBurn.Enum32ToInt()), Assert.Single(removed));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ObmeRix.UI.XFloatyText>(), text => text.Type == FloatyTextTypes.IgnitionDamage);
        }

        // A monster's EliteAttackSpeed has an aura (radius 2): other monsters inside it get EliteMoveSpeed while
        // they stay there, not its owner, not one farther away; the aura goes with the buff.
        [Fact]
        public void BuffAuraGivesItsBuffToMonstersInsideIt()
        {
            // The elite is at 3, near is at 4.5 (1.5 away, inside radius 2), and far is at 8 (5
            // away).
            MonsterCharacter elite = SpawnMonster(CharacterNames.RedHairRat, 3f);
            MonsterCharacter near = SpawnMonster(CharacterNames.RedHairRat, 4.5f);
            MonsterCharacter far = SpawnMonster(CharacterNames.RedHairRat, 8f);
            float speed = near.physicsController.MoveSpeed;

            elite.buffSystem.Insert(BuffNames.EliteAttackSpeed);
            // Two frames let the aura apply or drop its buff.
            Step(2);
            Assert.True(near.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            // EliteMoveSpeed adds 4 * 0.2 = 0.8 to the speed, compared to 3 decimals.
            Assert.Equal(speed + 4f * 0.2f, near.physicsController.MoveSpeed, 3);
            Assert.False(elite.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            Assert.False(far.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));

            // Near moves to 7.5, 4.5 from the elite and out of the aura.
            near.position += new Vector3(3f, 0f, 0f);
            Step(2);
            Assert.False(near.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            Assert.Equal(speed, near.physicsController.MoveSpeed, 3);

            near.position -= new Vector3(3f, 0f, 0f);
            Step(2);
            Assert.True(near.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
            // Removing the owner's buff takes the aura, and so its buff, with it.
            elite.buffSystem.Remove(BuffNames.EliteAttackSpeed);
            Step(2);
            Assert.False(near.buffSystem.ContainsKey(BuffNames.EliteMoveSpeed));
        }
    }
}
