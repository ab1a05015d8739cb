using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class HelperTests : CombatTest
    {
        // A monster's blink as its behaviour tree orders it: the blink command, then the Blink clip (the state its
        // trigger leads to), whose event blinks.
        private static void Blink(MonsterCharacter monster)
        {
            monster.commandSystem.CurrentCommand.blink = true;
            monster.commandSystem.ExecuteCommand();
            monster.commandSystem.CurrentCommand.blink = false;
            PlayClip(monster.characterAnimator, "Blink", ("CallBlinkAnimationEvent", null));
        }

        // G2: without the Blink stat a monster does not blink; with it and a grounded target it appears next to
        // the target, and its 5 s cooldown refuses the next blink until it is over.
        [Fact]
        public void MonsterBlinksToItsTargetThenCoolsDown()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 6f);
            monster.SetTargetVital(Player.MyVital);
            Blink(monster);
            Assert.Equal(Player.position.x + 6f, monster.position.x, 1);

            monster.statSystem.Add(StatNames.Blink, new StatModifier(1f, StatModType.Add));
            Blink(monster);
            Assert.InRange(monster.position.x - Player.position.x, -1f, 1f);

            monster.position = Player.position + new Vector3(6f, 0f, 0f);
            Step(30);
            Blink(monster);
            Assert.Equal(Player.position.x + 6f, monster.position.x, 1);
            Step(300);
            Blink(monster);
            Assert.InRange(monster.position.x - Player.position.x, -1f, 1f);
        }
    

        // G5: when its spawn clip ends, a monster with a countdown (AcidTank, 3) shows it over itself and counts it
        // down a second at a time; when the monster dies, the countdown goes.
        [Fact]
        public void CountdownStartsAfterTheSpawnClipAndStopsWhenTheMonsterDies()
        {
            MonsterCharacter tank = SpawnMonster(CharacterNames.AcidTank);
            UICountdown countdown = Object.FindObjectOfType<UICountdown>();
            Assert.Equal("3", countdown.Text.GetContent());
            Step(65);
            Assert.Equal("2", countdown.Text.GetContent());

            Player.statSystem.Add(StatNames.CriticalTotalChance, new StatModifier(0f, StatModType.Mult));
            PlayerAttack();
            PlayerAttack();
            PlayerAttack();
            Assert.True(tank.IsDied);
            Assert.False(countdown.gameObject.activeSelf);
        }
    }
}
