using System.Collections.Generic;
using System.Linq;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // A room's battle as the player lives it.
    public class FightTests : Combat2bTest
    {
        // Stage_01_01: the player walks to the port and operates it; the room's waves spawn their monsters, which find
        // him, come to him and hit him by their patterns; his sword kills them one by one (the Die clip ends in Dead,
        // which despawns them) and the battle ends.
        [Fact]
        public void RoomMonstersHurtThePlayerTillHisAttacksKillThemAndTheBattleEnds()
        {
            // The room has to be set before GameMain loads, or the default stage loads.
            GameApp.data.stage.MoveCustomStage((int)StageNames.Stage_01_01);
            PlayerCharacter player = StartStage();
            System.Func<int> started = Count(GlobalEventType.BATTLE_STARTED);
            System.Func<int> ended = Count(GlobalEventType.BATTLE_ENDED);
            List<MonsterCharacter> died = Listen<MonsterCharacter>(GlobalEventType.MONSTER_CHARACTER_DIED);
            // Up to 600 frames for the stage's input lock to end.
            StepWhile(600, () => GameOption.IsLockCharacterInput);
            Input.SetKey(KeyCode.RightArrow, true);
            // Walks until the player is at or past the port's x.
            StepWhile(300, () => player.position.x < GameApp.port.position.x);
            Input.SetKey(KeyCode.RightArrow, false);

            // E operates the port, which starts the battle.
            Press(KeyCode.E);
            // Up to 300 frames until two monsters are out.
            StepWhile(300, () => Monsters().Length < 2);
            Assert.Equal(1, started());
            // Waits until a monster's pattern has hit the player at least once.
            StepWhile(300, () => player.MyVital.CurrentHealth == player.MyVital.MaxHealth);
            Assert.True(player.MyVital.CurrentHealth < player.MyVital.MaxHealth);
            Assert.All(Monsters(), monster => Assert.Same(player.MyVital, monster.TargetVital));

            // The sword at the nearest monster, turning to it when it is behind.
            for (int i = 0; i < 600 && ended() == 0; i++)
            {
                MonsterCharacter nearest = Monsters().OrderBy(m => Mathf.Abs(m.position.x - player.position.x)).FirstOrDefault();
                // When the nearest monster is on the side he isn't facing, he turns first, so the
                // swing can reach it.
                if (nearest != null && (nearest.position.x > player.position.x) != player.FacingRight)
                {
                    Press(player.FacingRight ? KeyCode.LeftArrow : KeyCode.RightArrow);
                }
                Press(KeyCode.X);
                Step(4);
            }

            Assert.Equal(1, ended());
            // The room's waves hold 3 monsters in all, each counted once.
            Assert.Equal(3, died.Count);
            Assert.False(player.IsDied);
            // The Dead state despawns the monsters, which deactivates their objects.
            StepWhile(300, () => died.Any(monster => monster.gameObject.activeSelf));
            Assert.All(died, monster => Assert.False(monster.gameObject.activeSelf));
        }

        // A room of Stage_01_02 whose first wave is a shooter (room A an acid tank, room B a templar): the port
        // starts the battle, the shooter comes out and its projectile hurts the player standing at the port.
        [Theory]
        [InlineData(StageNames.Stage01_02_A, CharacterNames.AcidTank, HitmarkNames.AcidTankFireProjectile)]
        [InlineData(StageNames.Stage01_02_B, CharacterNames.BlackTempler, HitmarkNames.BlackTemplerFireProjectile)]
        public void RoomShooterShotHurtsThePlayer(StageNames room, CharacterNames shooter, HitmarkNames shot)
        {
            PlayerCharacter player = StartRoomBattle(room);
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_DAMAGED);
            StepWhile(300, () => !Monsters().Any(m => m.Name == shooter));
            Assert.Contains(Monsters(), m => m.Name == shooter);

            // Up to 900 frames for a hit from that projectile's hitmark.
            StepWhile(900, () => !hits.Any(hit => hit.HitmarkName == shot));
            Assert.Contains(hits, hit => hit.HitmarkName == shot);
            Assert.True(player.MyVital.CurrentHealth < player.MyVital.MaxHealth);
        }

        // Room C's wave holds a Whiplanter beside the elite: once the player's sword has hurt the elite, the
        // Whiplanter's shrine heals it back while the Whiplanter lives.
        [Fact]
        public void RoomWhiplanterShrineHealsTheHurtElite()
        {
            StartRoomBattle(StageNames.Stage01_02_C);
            StepWhile(300, () => Monsters().Length < 2);
            MonsterCharacter elite = Monsters().Single(m => m.Name == CharacterNames.RedHairRatElite);
            Assert.Contains(Monsters(), m => m.Name == CharacterNames.Whiplanter);

            // Up to 60 attacks until one has hurt the elite.
            for (int i = 0; i < 60 && elite.MyVital.CurrentHealth == elite.MyVital.MaxHealth; i++)
            {
                PlayerAttack();
            }
            int hurt = elite.MyVital.CurrentHealth;
            Assert.True(hurt < elite.MyVital.MaxHealth);
            // Up to 120 frames for the shrine to heal above the hurt value.
            StepWhile(120, () => elite.MyVital.CurrentHealth <= hurt);
            Assert.True(elite.MyVital.CurrentHealth > hurt);
        }

        // A room entered as the route enters it; the player walks to its port and operates it (the battle starts).
        private PlayerCharacter StartRoomBattle(StageNames room)
        {
            GameApp.data.stage.MoveCustomStage((int)room);
            PlayerCharacter player = StartStage();
            StepWhile(600, () => GameOption.IsLockCharacterInput);
            Input.SetKey(KeyCode.RightArrow, true);
            StepWhile(300, () => player.position.x < GameApp.port.position.x);
            Input.SetKey(KeyCode.RightArrow, false);
            Press(KeyCode.E);
            return player;
        }

        // The live monsters of the stage.
        private static MonsterCharacter[] Monsters()
        {
            // Spawned and not dead: monsters still spawning or already dead don't count.
            return Object.FindObjectsOfType<MonsterCharacter>().Where(m => m.IsSpawned && !m.IsDied).ToArray();
        }
    }
}
