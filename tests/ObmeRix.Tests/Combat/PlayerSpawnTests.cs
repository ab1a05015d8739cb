using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The player's spawn, resurrection and character change.
    public class PlayerSpawnTests : Combat2bTest
    {
        // The Dead state despawns the player; with a resurrection left the spawner brings it back where it died.
        [Fact]
        public void KilledPlayerWithAResurrectionLeftComesBackWhereItDiedThenTheNextDeathIsFinal()
        {
            // The Resurrection trait gives one resurrection when a game starts.
            BuyAndDecideTrait(TraitNames.Resurrection);
            // The resurrection count must start at 1 here, since it reads 0 once he is back.
            GameApp.data.resurrection.Reset();
            PlayerCharacter player = StartStage();
            System.Func<int> spawned = Count(GlobalEventType.PLAYER_CHARACTER_SPAWNED);
            System.Func<int> despawned = Count(GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(1f, 1f, 0f));
            // Flipped the way ForceSetFlip(false) turns the player, the rat faces left, toward
            // him.
            monster.ForceSetFlip(false);
            Vector3 diedAt = player.position;

            // Three health makes the rat's one hit fatal.
            player.MyVital.health.SetCurrentValue(3);
            MonsterAttack(monster);
            Assert.True(player.IsDied);
            // The Die clip ends in Dead, which despawns him; the spawner brings him back 0.1 s of game time later.
            StepWhile(600, () => spawned() == 0);

            Assert.Equal(0, GameApp.data.resurrection.Current);
            Assert.Equal(1, spawned());
            // Coming back sends no DESPAWNED event; only the final death does.
            Assert.Equal(0, despawned());
            // The same player object is reused, not a new one.
            Assert.Same(player, CharacterManager.playerCharacter);
            Assert.True(player.IsSpawned);
            Assert.False(player.IsDied);
            Assert.Equal(diedAt.x, player.position.x, 2);
            Assert.Equal(player.MyVital.health.Max, player.MyVital.health.Current);

            // The spawn clip's end makes its vital hittable again.
            StepWhile(120, () => player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Spawn));
            // Set to 3 again so the rat's next hit is fatal once the invulnerability is over.
            player.MyVital.health.SetCurrentValue(3);
            // Once his resurrection's invulnerability is over, the monster's next hit kills him.
            StepWhile(600, () => !player.IsDied);
            Assert.True(player.IsDied);
            StepWhile(600, () => despawned() == 0);
            Assert.Equal(1, spawned());
            // No resurrection is left, so he stays gone.
            Assert.Equal(1, despawned());
        }

        // The armory's weapon change: the player is despawned and the <Character>_<Weapon> prefab spawned where it stood,
        // playing Equip; what the old body held (a picked-up passive) is gone, its traits' passives come back.
        [Fact]
        public void WeaponChangeRespawnsThePlayerInPlaceWithItsTraitPassivesOnly()
        {
            BuyAndDecideTrait(TraitNames.Evasion);
            PlayerCharacter player = StartStage();
            // A passive picked up by this body, to show the change does not carry it over.
            player.passiveSystem.Add(PassiveNames.FinancialStrength, 1, 1);
            player.position = new Vector3(2f, 0f, 0f);
            // The position and facing set here are checked on the new body.
            player.ForceSetFlip(false);
            System.Func<int> spawned = Count(GlobalEventType.PLAYER_CHARACTER_SPAWNED);

            Object.FindObjectOfType<PlayerCharacterSpawner>().ChangePlayerCharacterWithWeapon();
            Step(5);

            PlayerCharacter changed = CharacterManager.playerCharacter;
            Assert.Equal(1, spawned());
            Assert.Equal("Kill_Blade(Clone)", changed.name);
            Assert.Equal(2f, changed.position.x, 2);
            Assert.False(changed.FacingRight);
            Assert.True(changed.passiveSystem.ContainsKey(PassiveNames.Evasion));
            Assert.False(changed.passiveSystem.ContainsKey(PassiveNames.FinancialStrength));
            Assert.True(changed.characterAnimator.Animator.GetCurrentAnimatorStateInfo(0).IsName("Equip"));
        }
    }
}
