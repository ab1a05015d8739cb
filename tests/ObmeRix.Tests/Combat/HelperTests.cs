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

            monster.position = Player.position + new UnityEngine.Vector3(6f, 0f, 0f);
            Step(30);
            Blink(monster);
            Assert.Equal(Player.position.x + 6f, monster.position.x, 1);
            Step(300);
            Blink(monster);
            Assert.InRange(monster.position.x - Player.position.x, -1f, 1f);
        }
    }
}
