using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class DeathTests : CombatTest
    {
        // A6: the player's third hit kills the monster: kill credit and died events, the kill counter,
        // the monster's exp, and its gems, which fly to the player and are gained.
        [Fact]
        public void MonsterKilledByThePlayerCountsGivesExpAndDropsGems()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            List<XDamage> kills = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_KILL_MONSTER);
            List<MonsterCharacter> died = Listen<MonsterCharacter>(GlobalEventType.MONSTER_CHARACTER_DIED);
            int exp = GameApp.data.character.ExperiencePoint;
            int gems = GameApp.data.currency.Get(CurrencyNames.Gem);

            PlayerAttack();
            PlayerAttack();
            Assert.Empty(died);
            PlayerAttack();

            Assert.True(monster.IsDied);
            Assert.Same(Player, Assert.Single(kills).Attacker);
            Assert.Same(monster, Assert.Single(died));
            Assert.Equal(1, GameApp.data.result.NumberOfMonsterKilled);
            Assert.Equal(exp + 3, GameApp.data.character.ExperiencePoint);

            // RedHairRat drops 3 gems of 1.
            Step(120);
            Assert.Equal(gems + 3, GameApp.data.currency.Get(CurrencyNames.Gem));
        }
    

        // A5: a player killed by a hit with the Resurrection trait's one resurrection left is spawned again where
        // he died; killed again he has none: the run's gems are lost, the first-death tutorial is marked and the
        // player is despawned for good.
        [Fact]
        public void PlayerKilledWithAResurrectionLeftIsRespawnedAndWithoutItLosesTheRun()
        {
            int resurrection = TraitNames.Resurrection.Enum32ToInt();
            GameApp.data.trait.Add(CharacterNames.Kill.Enum32ToInt(), resurrection);
            GameApp.data.trait.Upgrade(resurrection);
            GameApp.data.trait.SetTraitInPreset((int)CharacterTraitTypes.Defense, 3, resurrection);
            GameApp.data.resurrection.Reset();
            GameApp.data.currency.Add(CurrencyNames.Gem, 50);
            Func<int> died = Count(GlobalEventType.PLAYER_CHARACTER_DIED);
            Func<int> resurrected = Count(GlobalEventType.PLAYER_CHARACTER_RESURRECTION);
            Func<int> despawned = Count(GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            // Away from the stage's spawn point (-4, 0).
            Player.position = new Vector3(-1f, 0f, 0f);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);

            PlayerCharacter first = Player;
            first.MyVital.health.SetCurrentValue(5);
            MonsterAttack(monster);
            Assert.True(first.IsDied);
            Assert.Equal(1, died());
            Assert.Equal(50, GameApp.data.currency.Get(CurrencyNames.Gem));

            // The die clip ends in the Dead state, which despawns the player.
            PlayClip(first.characterAnimator, "Dead");
            // Respawned 0.1 s later, in the slow motion of the death.
            Step(40);
            Assert.Equal(1, resurrected());
            PlayerCharacter second = Player;
            Assert.NotNull(second);
            Assert.False(second.IsDied);
            Assert.Equal(-1f, second.position.x, 1);
            Assert.Equal(0, GameApp.data.resurrection.Current);

            // Its spawn clip ends: it can be hit again.
            PlayClip(second.characterAnimator, "Spawn");
            second.MyVital.health.SetCurrentValue(5);
            MonsterAttack(monster);
            PlayClip(second.characterAnimator, "Dead");
            Step(10);

            Assert.Equal(2, died());
            Assert.Equal(1, despawned());
            Assert.Null(CharacterManager.playerCharacter);
            Assert.Equal(0, GameApp.data.currency.Get(CurrencyNames.Gem));
            Assert.True(GameApp.data.tutorial.CheckCompleted(TutorialNames.FirstDeath));
        }
    }
}
