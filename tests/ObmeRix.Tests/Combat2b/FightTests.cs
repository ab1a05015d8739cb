using System.Collections.Generic;
using System.Linq;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // A room's battle as the player lives it (issue 15).
    public class FightTests : Combat2bTest
    {
        // Stage_01_01: the player walks to the port and operates it; the room's waves spawn their monsters, which find
        // him, come to him and hit him by their patterns; his sword kills them one by one (the Die clip ends in Dead,
        // which despawns them) and the battle ends.
        [Fact]
        public void RoomMonstersHurtThePlayerTillHisAttacksKillThemAndTheBattleEnds()
        {
            GameApp.data.stage.MoveCustomStage((int)StageNames.Stage_01_01);
            PlayerCharacter player = StartStage();
            System.Func<int> started = Count(GlobalEventType.BATTLE_STARTED);
            System.Func<int> ended = Count(GlobalEventType.BATTLE_ENDED);
            List<MonsterCharacter> died = Listen<MonsterCharacter>(GlobalEventType.MONSTER_CHARACTER_DIED);
            StepWhile(600, () => GameOption.IsLockCharacterInput);
            Input.SetKey(KeyCode.RightArrow, true);
            StepWhile(300, () => player.position.x < GameApp.port.position.x);
            Input.SetKey(KeyCode.RightArrow, false);

            Press(KeyCode.E);
            StepWhile(300, () => Monsters().Length < 2);
            Assert.Equal(1, started());
            StepWhile(300, () => player.MyVital.CurrentHealth == player.MyVital.MaxHealth);
            Assert.True(player.MyVital.CurrentHealth < player.MyVital.MaxHealth);
            Assert.All(Monsters(), monster => Assert.Same(player.MyVital, monster.TargetVital));

            // The sword at the nearest monster, turning to it when it is behind.
            for (int i = 0; i < 600 && ended() == 0; i++)
            {
                MonsterCharacter nearest = Monsters().OrderBy(m => Mathf.Abs(m.position.x - player.position.x)).FirstOrDefault();
                if (nearest != null && (nearest.position.x > player.position.x) != player.FacingRight)
                {
                    Press(player.FacingRight ? KeyCode.LeftArrow : KeyCode.RightArrow);
                }
                Press(KeyCode.X);
                Step(4);
            }

            Assert.Equal(1, ended());
            Assert.Equal(3, died.Count);
            Assert.False(player.IsDied);
            StepWhile(300, () => died.Any(monster => monster.gameObject.activeSelf));
            Assert.All(died, monster => Assert.False(monster.gameObject.activeSelf));
        }

        // The live monsters of the stage.
        private static MonsterCharacter[] Monsters()
        {
            return Object.FindObjectsOfType<MonsterCharacter>().Where(m => m.IsSpawned && !m.IsDied).ToArray();
        }
    }
}
