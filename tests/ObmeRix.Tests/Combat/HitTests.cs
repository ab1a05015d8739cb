using System.Collections.Generic;
using ObmeRix.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ObmeRix.Tests
{
    public class HitTests : Combat2Test
    {
        // A monster's hit (5) on the player when a stat of the player, or Blind on the monster, is certain: evasion
        // takes it all and tells so, a dodge lets 1 through, the blinded attacker misses.
        [Theory]
        [InlineData(StatNames.Evasion, false, 100, true, null)]
        [InlineData(StatNames.Dodge, false, 99, false, null)]
        [InlineData(StatNames.Blind, true, 100, false, "Miss")]
        public void CertainAvoidanceStatsChangeAMonsterHit(StatNames stat, bool onAttacker, int health, bool evasion, string state)
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            List<XDamage> evasions = new List<XDamage>();
            Listen(GlobalEventType.PLAYER_CHARACTER_EVASION, evasions);
            // The cast gives both branches of the conditional the type Character.
            Character holder = onAttacker ? (Character)monster : Player;
            holder.statSystem.Add(stat, new StatModifier(1f, StatModType.Add));

            MonsterAttack(monster);
            // Two more steps let the evasion event and the floating state text appear before they
            // are checked.
            Step(2);
            Assert.Equal(health, Player.MyVital.CurrentHealth);
            // A count check, not Assert.Single, so the rows without evasion also prove that no
            // evasion event was sent.
            Assert.Equal(evasion, evasions.Count == 1);
            if (state != null)
            {
                Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), text => text.ContentText.GetContent() == StringGetter.GetStateName(state));
            }
        }
    
        // A normal attack that hits: the player regains the hitmark's mana (5 x the ManaRecovery stat, unless the
        // limitation stat holds it back) and the living target gets the hitmark's damage buff from the player.
        [Fact]
        public void NormalHitGivesThePlayerManaAndTheTargetItsDamageBuff()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);

            PlayerAttack();
            // 30 health less the hit's 10 leaves 20; the hitmark gives 5 mana.
            Assert.Equal(20, monster.MyVital.CurrentHealth);
            Assert.Equal(5, Player.MyVital.CurrentMana);
            Assert.Same(Player, monster.buffSystem.FindEntity(BuffNames.MonsterRigidity).Caster);
            // Rigid (its Damage clip), the monster cannot attack.
            Assert.False(monster.characterAnimator.TryAttack());
            // The rigid monster's attack never landed: the player is still at 100.
            Assert.Equal(100, Player.MyVital.CurrentHealth);

            Player.statSystem.Add(StatNames.ManaRecovery, new StatModifier(1f, StatModType.Add));
            PlayerAttack();
            // ManaRecovery raised by 1 doubles the hitmark's mana to 10: 5 + 10 = 15.
            Assert.Equal(15, Player.MyVital.CurrentMana);
            Player.statSystem.Add(StatNames.AttackManaRecoveryLimitation, new StatModifier(1f, StatModType.Add));
            Step(40);
            PlayerAttack();
            // With the limitation stat the hit gives no mana, so it stays at 15.
            Assert.Equal(15, Player.MyVital.CurrentMana);
        }
    
        // The Chainsaw's hits give mana as the Blade's do (5 each): six of them pay for its skill (30), which the S key casts.
        [Fact]
        public void ChainsawHitsGiveManaThatPaysForTheSkill()
        {
            GameApp.data.weapon.AddWeapon(WeaponNames.Chainsaw);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Chainsaw);
            StartStage();
            Assert.Equal("Kill_Chainsaw(Clone)", Player.name);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            // Raised to 100 so the six hits that build the mana cannot kill it first.
            monster.MyVital.health.SetMaxAndCurrentValue(100);

            PlayerAttack();
            Assert.Equal(5, Player.MyVital.CurrentMana);
            for (int i = 0; i < 5; i++)
            {
                PlayerAttack();
            }
            Assert.Equal(30, Player.MyVital.CurrentMana);

            // Press is repeated, at most 30 times, until the Skill clip plays, because a single
            // press may not be taken.
            for (int i = 0; i < 30 && !IsPlaying(Player, "Skill"); i++)
            {
                Press(KeyCode.S);
            }
            Assert.True(IsPlaying(Player, "Skill"));
            StepWhile(60, () => IsPlaying(Player, "Skill"));
            // The cast spent all 30 mana.
            Assert.Equal(0, Player.MyVital.CurrentMana);
        }

        // A hit that hurts the player is announced and makes it invulnerable for a second; the dash clip's immunity events
        // take his vital out of reach (layer 0, collider off) until its release event.
        [Fact]
        public void HurtPlayerIsBrieflyInvulnerableAndTheDashHidesItsVital()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            List<XDamage> damaged = new List<XDamage>();
            Listen(GlobalEventType.PLAYER_CHARACTER_DAMAGED, damaged);

            MonsterAttack(monster);
            Assert.Equal(95, Player.MyVital.CurrentHealth);
            // The single damage event carries the same 5 the health lost.
            Assert.Equal(5, Assert.Single(damaged).ResultDamage);
            Assert.True(Player.buffSystem.ContainsKey(BuffNames.InvulnerabilityOnPlayerDamage));
            MonsterAttack(monster);
            // The second hit lands while the player is invulnerable and takes nothing.
            Assert.Equal(95, Player.MyVital.CurrentHealth);

            // The buff is let run out first, so the hits that follow the dash can hurt again.
            StepWhile(70, () => Player.buffSystem.ContainsKey(BuffNames.InvulnerabilityOnPlayerDamage));
            Press(KeyCode.C);
            // Checked right after the press, while the dash clip holds the immunity.
            Assert.Equal(0, Player.MyVital.gameObject.layer);
            Assert.False(Player.MyVital.vitalCollider.boxCollider2D.enabled);
            StepWhile(30, () => IsPlaying(Player, "Dash"));
            // When the dash ends the vital is back on the player's own layer.
            Assert.Equal(Player.gameObject.layer, Player.MyVital.gameObject.layer);
            Assert.True(Player.MyVital.vitalCollider.boxCollider2D.enabled);

            // The monster comes after him and hits again (an attack may miss him while he is still moving away).
            StepWhile(600, () => damaged.Count < 2);
            // One more hit of 5: 95 - 5 = 90, and exactly one more damage event.
            Assert.Equal(90, Player.MyVital.CurrentHealth);
            Assert.Equal(2, damaged.Count);
        }

        // A support hit: the EnergySteal passive answers a kill with its RecoveryMana hitmark on its owner.
        [Fact]
        public void KillWithEnergyStealGivesManaThroughItsSupportHit()
        {
            StartStage();
            Player.passiveSystem.Add(PassiveNames.EnergySteal, 1, 1);
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Step(70);

            PlayerAttack();
            PlayerAttack();
            Assert.Equal(10, Player.MyVital.CurrentMana);
            PlayerAttack();
            Assert.True(monster.IsDied);
            // The killing hit's 5 plus the RecoveryMana hitmark's 15: 10 + 5 + 10... that is, 10 +
            // 5 = 15 from the hit, and the support hit brings it to 25.
            Assert.Equal(25, Player.MyVital.CurrentMana);
        }
    
        // The player's hits of one hitmark on a vital add up in one damage number while it shows; a critical hit
        // gets its own.
        [Fact]
        public void RepeatedHitsOfAHitmarkAddUpInOneDamageNumber()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            // He evades the monster's hits, which would stop his attacks a moment.
            Player.statSystem.Add(StatNames.Evasion, new StatModifier(1f, StatModType.Add));

            PlayerAttack();
            // Its combo starts over: the same attack again.
            StepWhile(60, () => Player.attackSystem.WeaponAttackOrder.current != 0);
            PlayerAttack();
            // Only a text that follows a point on this monster counts, so numbers shown over the
            // player are left out.
            XFloatyText text = Assert.Single(Object.FindObjectsOfType<XFloatyText>(), t => t.FollowObject.m_followingPoint != null && t.FollowObject.m_followingPoint.GetComponentInParent<MonsterCharacter>() == monster);
            // Two hits of 10 add up to 20, leaving the monster's 30 health at 10.
            Assert.Equal("20", text.NumberText.GetContent());
            Assert.Equal(10, monster.MyVital.CurrentHealth);
        }
    
        // An attack entity keeps the vital it hit as its target until that monster dies; one placed in the stage
        // with an AttackEntityOwnerSetter (here one kept through the scene load) takes the player as its owner when it spawns.
        [Fact]
        public void AttackEntityTargetsTheVitalItHitsUntilItDiesAndAStageEntityIsGivenThePlayer()
        {
            GameObject placed = new GameObject("StageAttack");
            AttackEntity stageAttack = placed.AddComponent<AttackEntity>();
            placed.AddComponent<AttackEntityOwnerSetter>().AttackEntity = stageAttack;
            // Kept through the scene load that StartStage does, so the owner setter runs in the
            // stage.
            Object.DontDestroyOnLoad(placed);
            StartStage();
            Assert.Same(Player, stageAttack.Owner);

            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 1f);
            Step(70);
            // Taken before the attack: the first attack of the combo, index 0.
            AttackEntity attack = Player.attackSystem.GetAttackEntity(CharacterAttackTypes.Attack, 0);
            PlayerAttack();
            Assert.Same(monster.MyVital, attack.GetTargetWithDamageIndex());
            PlayerAttack();
            PlayerAttack();
            Assert.True(monster.IsDied);
            // The dead monster's vital is dropped from the entity's targets.
            Assert.Empty(attack.TargetVitals);
        }
    }
}
