using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class HelperTests : CombatTest
    {
        // The monster's next blink, as its pattern orders it (a Blink step before it chases): put dx from the player when
        // its Blink clip starts, where it stands (from the player) when the clip ends.
        private static float Blink(MonsterCharacter monster, float dx)
        {
            // The wait is bounded: a monster that never blinks still ends up dx from the player,
            // so the result is dx.
            StepWhile(300, () => !IsPlaying(monster, "Blink"));
            // It is placed only once its Blink clip has started, so the result shows where the
            // blink put it and not where it walked.
            monster.position = Player.position + new Vector3(dx, 0f, 0f);
            StepWhile(60, () => IsPlaying(monster, "Blink"));
            return monster.position.x - Player.position.x;
        }

        // Without the Blink stat a monster (an elite: its pattern blinks before it chases) does not blink; with it
        // and a grounded target it appears next to the target, and its 5 s cooldown refuses the next blinks until it is over.
        [Fact]
        public void MonsterBlinksToItsTargetThenCoolsDown()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRatElite, 6f);
            monster.SetTargetVital(Player.MyVital);
            Assert.Equal(6f, Blink(monster, 6f), 1);

            monster.statSystem.Add(StatNames.Blink, new StatModifier(1f, StatModType.Add));
            Assert.InRange(Blink(monster, 6f), -1f, 1f);
            float blinked = Time.time;

            Assert.Equal(6f, Blink(monster, 6f), 1);
            // Each call waits for its next blink; the loop stops at the first one that lands
            // beside the player, trying at most 10.
            for (int i = 0; i < 10 && Blink(monster, 6f) > 1f; i++)
            {
            }
            // The lower bound is the 5 s cooldown; the upper bound allows for the waits between
            // the pattern's Blink steps.
            Assert.InRange(Time.time - blinked, 5f, 8f);
        }

        // When its spawn clip ends, a monster with a countdown (AcidTank, 3) shows it over itself and counts it
        // down a second at a time; when the monster dies, the countdown goes.
        [Fact]
        public void CountdownStartsAfterTheSpawnClipAndStopsWhenTheMonsterDies()
        {
            MonsterCharacter tank = SpawnMonster(CharacterNames.AcidTank);
            UICountdown countdown = Object.FindObjectOfType<UICountdown>();
            Assert.Equal("3", countdown.Text.GetContent());
            Step(65);
            Assert.Equal("2", countdown.Text.GetContent());

            // Multiplying the critical chance by 0 rules out critical hits, so the damage per hit
            // is fixed and three hits kill.
            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            PlayerAttack();
            PlayerAttack();
            PlayerAttack();
            Assert.True(tank.IsDied);
            Assert.False(countdown.gameObject.activeSelf);
        }
    }
}
