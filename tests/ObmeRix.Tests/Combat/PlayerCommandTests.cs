using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ObmeRix.UI;
using Object = UnityEngine.Object;

namespace ObmeRix.Tests
{
    /// <summary>
    /// The player's key commands on a started stage: arrows move and turn, Z jumps, X attacks and
    /// charges, S casts the skill, A fires the sub-weapon and C dashes. Step counts frames, and the
    /// tests' second counts assume 60 of them a second.
    /// </summary>
    public class PlayerCommandTests : Combat2Test
    {
        [Fact]
        public void ArrowsMoveAndFlipZJumpsOnceMoreInTheAir()
        {
            StartStage();
            Vector3 start = Player.position;

            Hold(KeyCode.RightArrow, 30);
            // Thirty frames of holding must carry him more than 2 units.
            Assert.True(Player.position.x > start.x + 2f);
            Assert.True(Player.FacingRight);

            // Five frames of the opposite arrow are enough to turn him.
            Hold(KeyCode.LeftArrow, 5);
            Assert.False(Player.FacingRight);

            // Jump: the first press leaves the ground, the second is the one air jump, the third does nothing.
            Player.attackSystem.WeaponAttackOrder.Set(2);
            // The order was set to 2 just above so the check below can show that leaving the
            // ground puts the combo back to its min.
            Input.SetKey(KeyCode.Z, true);
            Step(10);
            Assert.False(Player.collisionController.IsGrounded);
            Assert.Equal(Player.attackSystem.WeaponAttackOrder.min, Player.attackSystem.WeaponAttackOrder.current);
            Input.SetKey(KeyCode.Z, false);
            // Twenty frames with Z released put him on the way down, so the next press is judged
            // against a falling speed.
            Step(20);
            float fallingVelocity = Player.physicsController.Velocity.y;
            Press(KeyCode.Z);
            Assert.True(Player.physicsController.Velocity.y > 0f && fallingVelocity < Player.physicsController.Velocity.y);
            // The air jump is spent, so no second one is granted.
            Assert.False(Player.abilitySystem.TryAirJump());
            Step(30);
            float velocity = Player.physicsController.Velocity.y;
            Press(KeyCode.Z);
            // The third press adds no lift, so he only keeps falling.
            Assert.True(Player.physicsController.Velocity.y < velocity);

            Step(120);
            Assert.True(Player.collisionController.IsGrounded);
            // Landing gives the air jump back.
            Assert.True(Player.abilitySystem.TryAirJump());
        }
    
        [Fact]
        public void AttackKeyRunsTheComboReservesAPressDuringAnAttackAndTheOrderResetsAfterACooldown()
        {
            StartStage();
            Order order = Player.attackSystem.WeaponAttackOrder;
            // Listen with a list collects each event's int argument, here the combo order, so both
            // lists read 0, 1, 2 over a full combo.
            List<int> starts = new List<int>(), hits = new List<int>();
            Listen(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_START, starts);
            Listen(GlobalEventType.PLAYER_CHARACTER_ATTACK_ANIMATION_EVENT, hits);

            Press(KeyCode.X);
            StepWhile(30, () => hits.Count == 0);
            // The order moves on at the clip's hit, not at the press.
            Assert.Equal(1, order.current);
            // A press during the attack is kept and played as soon as the attack ends.
            Press(KeyCode.X);
            // The second press is only queued while the first attack plays, so no second start
            // yet.
            Assert.Single(starts);
            StepWhile(30, () => starts.Count == 1);
            Assert.Equal(new[] { 0, 1 }, starts);

            StepWhile(30, () => hits.Count == 1);
            Press(KeyCode.X);
            StepWhile(30, () => hits.Count == 2);
            Assert.Equal(new[] { 0, 1, 2 }, starts);
            Assert.Equal(new[] { 0, 1, 2 }, hits);
            Assert.Equal(2, order.max);
            // The last attack's hit brings the combo back to its first order.
            Assert.Equal(0, order.current);
            StepWhile(30, () => IsPlaying(Player, "Attack"));

            // Half a second after an attack the combo starts over.
            Press(KeyCode.X);
            StepWhile(30, () => IsPlaying(Player, "Attack"));
            // A single attack leaves the order at 1 until the reset.
            Assert.Equal(1, order.current);
            Step(40);
            Assert.Equal(0, order.current);

            // In the air: one air attack until the player lands.
            Listen(GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START);
            Press(KeyCode.Z);
            // Ten frames after Z he is in the air, where X plays the air attack instead.
            Step(10);
            Press(KeyCode.X);
            StepWhile(30, () => IsPlaying(Player, "AirAttack"));
            Press(KeyCode.X);
            // The second X in the air starts no second air attack.
            Assert.Single(Events.FindAll(e => e == GlobalEventType.PLAYER_CHARACTER_AIR_ATTACK_ANIMATION_START));
        }
    
        [Fact]
        public void HoldingTheAttackKeyChargesAndReleasingItPlaysTheChargeAttack()
        {
            StartStage();
            CharacterAnimator animator = Player.characterAnimator;
            AttackEntity chargeAttack = Player.attackSystem.GetAttackEntity(CharacterAttackTypes.ChargeAttack);
            Listen(GlobalEventType.PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_START);

            // Let go before the least charge (0.5 s): no charge attack.
            Hold(KeyCode.X, 15);
            Assert.False(animator.CheckPlayingAnimation(PlayingAnimationStates.Charge));
            Assert.False(animator.CheckPlayingAnimation(PlayingAnimationStates.ChargeAttack));
            Assert.False(Player.buffSystem.ContainsKey(BuffNames.PlayerCharge));

            Step(40);
            Input.SetKey(KeyCode.X, true);
            Step(20);
            // Twenty frames in, the Charge clip and the PlayerCharge buff are already on, before
            // the least charge. Only the release is judged against it.
            Assert.True(animator.CheckPlayingAnimation(PlayingAnimationStates.Charge));
            Assert.True(Player.buffSystem.ContainsKey(BuffNames.PlayerCharge));
            // That makes 100 frames held, about 1.67 s, past the full charge.
            Step(80);
            Input.SetKey(KeyCode.X, false);
            Step(1);
            // One frame after release, the charge state and its buff are gone.
            Assert.False(animator.CheckPlayingAnimation(PlayingAnimationStates.Charge));
            Assert.False(Player.buffSystem.ContainsKey(BuffNames.PlayerCharge));

            // Held past the full charge (1.5 s): the clip's hit is a full-rate charge attack.
            StepWhile(5, () => !IsPlaying(Player, "ChargeAttack"));
            StepWhile(60, () => IsPlaying(Player, "ChargeAttack"));
            // The short hold earlier sent no charge attack start, so this is the only event.
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_START }, Events);
            Assert.Equal(1f, chargeAttack.ChargeRate);
        }
    
        // The Blade's charge attack clip fires the charge-max attack (its projectile) only from a full charge; the
        // projectile flies on to a monster out of the blade's reach (and out of its sight) and hurts it.
        [Fact]
        public void AFullChargeFiresTheBladesProjectileAndAShortOneDoesNot()
        {
            MonsterCharacter monster = StartStageWithAFarMonster();
            int health = monster.MyVital.CurrentHealth;

            // Let go past the least charge (0.5 s) and before the full one (1.5 s): the charge attack alone.
            Hold(KeyCode.X, 40);
            StepWhile(60, () => !IsPlaying(Player, "Idle"));
            // Only the charge attack start listened to in StartStageWithAFarMonster is recorded.
            Assert.Single(Events);
            Assert.Empty(Object.FindObjectsOfType<Projectile>());
            Assert.Equal(health, monster.MyVital.CurrentHealth);

            // A hundred frames is about 1.67 s, past the full 1.5 s.
            Hold(KeyCode.X, 100);
            StepWhile(10, () => Object.FindObjectsOfType<Projectile>().Length == 0);
            Assert.Equal("Proj_BladeChargeMaxFire", Object.FindObjectsOfType<Projectile>()[0].Name.ToString());
            StepWhile(60, () => monster.MyVital.CurrentHealth == health);
            // The full-charge projectile takes 20 off the rat.
            Assert.Equal(health - 20, monster.MyVital.CurrentHealth);
        }

        // The Gun shares the charge attack clip: a charge fires Proj_GunChargeFire, a full one Proj_GunChargeMaxFire
        // as well, and they hurt the far monster.
        [Fact]
        public void TheGunsChargeAndFullChargeFireTheirProjectiles()
        {
            // The gun is owned and equipped before StartStage, so the stage spawns the gun's
            // prefab, as the name check shows.
            GameApp.data.weapon.AddWeapon(WeaponNames.Gun);
            GameApp.data.weapon.SetWeaponExceptChangeScene(WeaponNames.Gun);
            MonsterCharacter monster = StartStageWithAFarMonster();
            Assert.Equal("Kill_Gun(Clone)", Player.name);
            // Giving the rat 100 health lets it survive both shots and leaves the partial damage
            // readable.
            monster.MyVital.health.SetMaxAndCurrentValue(100);

            Hold(KeyCode.X, 40);
            StepWhile(10, () => Object.FindObjectsOfType<Projectile>().Length == 0);
            Assert.Equal(new[] { "Proj_GunChargeFire" }, Object.FindObjectsOfType<Projectile>().Select(p => p.Name.ToString()));
            StepWhile(60, () => monster.MyVital.CurrentHealth == 100);
            // A part of its 10 by the charge's rate.
            int health = monster.MyVital.CurrentHealth;
            // The 40-frame charge is past the least and short of the full, so 1 to 9 of the 10
            // lands.
            Assert.InRange(health, 91, 99);
            StepWhile(60, () => !IsPlaying(Player, "Idle"));

            Hold(KeyCode.X, 100);
            StepWhile(10, () => Object.FindObjectsOfType<Projectile>().Length == 0);
            // The search returns projectiles in no fixed order, so the names are sorted before
            // comparing.
            Assert.Equal(new[] { "Proj_GunChargeFire", "Proj_GunChargeMaxFire" }, Object.FindObjectsOfType<Projectile>().Select(p => p.Name.ToString()).OrderBy(n => n));
            StepWhile(60, () => monster.MyVital.CurrentHealth > health - 10 - 20);
            // A full charge lands the charge shot's whole 10 plus the max shot's 20.
            Assert.Equal(health - 10 - 20, monster.MyVital.CurrentHealth);
        }

        // The stage started with the weapon held, a rat 7 m ahead (out of the melee's reach), charge attacks listened to.
        MonsterCharacter StartStageWithAFarMonster()
        {
            StartStage();
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, 7f);
            Listen(GlobalEventType.PLAYER_CHARACTER_CHARGE_ATTACK_ANIMATION_START);
            return monster;
        }

        [Fact]
        public void SkillKeyCastsTheSkillForItsManaThenItCoolsDown()
        {
            StartStage();
            CharacterAnimator animator = Player.characterAnimator;
            AttackEntity skill = Player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill);
            Listen(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_START, GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_EVENT, GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_END);

            // No mana at the start of a run: the skill (30 mana) is refused with a warning.
            Press(KeyCode.S);
            Step(2);
            Assert.False(animator.CheckPlayingAnimation(PlayingAnimationStates.Skill));
            Assert.Contains(Object.FindObjectsOfType<XFloatyText>(), text => text.ContentText.GetContent() == StringGetter.GetWarningText(WarningTypes.ManaCost));

            // Eighty mana pays for two 30-mana casts: 80, then 50, then 20.
            Player.MyVital.RecoveryMana(80);
            Press(KeyCode.S);
            StepWhile(60, () => IsPlaying(Player, "Skill"));
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_START, GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_EVENT, GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_END }, Events);
            Assert.Equal(50, Player.MyVital.CurrentMana);

            // Its 5 s cooldown runs from the clip's hit.
            Step(240);
            Press(KeyCode.S);
            // After 240 frames (4 s) the skill is still cooling down, so no new events.
            Assert.Equal(3, Events.Count);
            Step(60);
            Press(KeyCode.S);
            // Sixty more frames make 5 s, and the cast goes through.
            Assert.Equal(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_START, Events[3]);
            // The mana is spent when the clip's hit comes.
            Assert.Equal(50, Player.MyVital.CurrentMana);
            StepWhile(60, () => IsPlaying(Player, "Skill"));
            Assert.Equal(20, Player.MyVital.CurrentMana);
        }
    
        [Fact]
        public void SubWeaponKeyFiresForItsManaUntilItsCooldown()
        {
            StartStage();
            AttackEntity subWeapon = Player.attackSystem.GetAttackEntity(CharacterAttackTypes.SubWeapon);
            Listen(GlobalEventType.PLAYER_CHARACTER_SUBWEAPON_ANIMATION_START);
            Player.MyVital.RecoveryMana(50);

            Press(KeyCode.A);
            // The sub-weapon's 20 mana is taken on the press itself, with no frame stepped, unlike
            // the skill's.
            Assert.Equal(30, Player.MyVital.CurrentMana);
            Assert.Single(Events);
            StepWhile(60, () => IsPlaying(Player, "SubWeapon"));
            Assert.True(subWeapon.IsCooldown);

            Press(KeyCode.A);
            // A press during the cooldown is refused and spends nothing.
            Assert.Equal(30, Player.MyVital.CurrentMana);
            Assert.Single(Events);
            // 180 frames outlast the sub-weapon's cooldown.
            Step(180);
            Press(KeyCode.A);
            Assert.Equal(10, Player.MyVital.CurrentMana);
            Assert.Equal(2, Events.Count);
        }

        [Fact]
        public void DashKeyThrustsThePlayerForwardWithItsTrailAndResetsTheCombo()
        {
            StartStage();
            Listen(GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_START, GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END);
            // The order is set to 1 so the dash can be seen putting it back to 0.
            Player.attackSystem.WeaponAttackOrder.Set(1);
            float x = Player.position.x;

            // The dash FV's trail shows while it lasts.
            GameObject trail = Player.trailController.Trails[0].Trail.gameObject;
            Assert.False(trail.activeSelf);
            Press(KeyCode.C);
            Assert.Equal(0, Player.attackSystem.WeaponAttackOrder.current);
            // The dash's force velocity is applied on the press's own frame.
            Assert.True(Player.CheckAppliedAnyForceVelocity());
            Assert.True(trail.activeSelf);
            // Twenty frames outlast the FV's 0.2 s, so the trail and the force are both off
            // afterwards.
            Step(20);
            Assert.False(trail.activeSelf);
            // FV_KillDash: 20 units a second for 0.2 s, facing right.
            Assert.InRange(Player.position.x - x, 3.5f, 4.5f);
            Assert.False(Player.CheckAppliedAnyForceVelocity());
            StepWhile(30, () => IsPlaying(Player, "Dash"));
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_START, GlobalEventType.PLAYER_CHARACTER_DASH_ANIMATION_END }, Events);
        }
    
        // The sub-weapon's 20 mana under the mana stats: its own consumption rate, then the fixed extra, then the
        // overall rate; the infinite-mana option lets it fire on empty, and a certain free-use chance spends nothing.
        [Fact]
        public void ManaStatsChangeWhatTheSubWeaponCosts()
        {
            StartStage();
            Listen(GlobalEventType.PLAYER_CHARACTER_SUBWEAPON_ANIMATION_START);
            Player.MyVital.RecoveryMana(100);
            // Stats are added and never removed, so each Fire stacks on the ones before. The costs
            // run 20 × 0.5 = 10, then 10 + 10 = 20, then 20 × 0.5 = 10.
            void Fire(StatNames stat, float value, int manaLeft)
            {
                Player.statSystem.Add(stat, new StatModifier(value, StatModType.Add));
                Press(KeyCode.A);
                StepWhile(60, () => IsPlaying(Player, "SubWeapon"));
                Assert.Equal(manaLeft, Player.MyVital.CurrentMana);
                // 190 frames let the cooldown run out before the next Fire.
                Step(190);
            }
            Fire(StatNames.SubWeaponManaConsumption, 0.5f, 90);
            Fire(StatNames.ManaFixedConsumption, 10f, 70);
            Fire(StatNames.ManaConsumption, 0.5f, 60);
            Assert.Equal(3, Events.Count);

            // Using more than is held leaves the mana at 0.
            Player.MyVital.UseMana(200);
            Assert.Equal(0, Player.MyVital.CurrentMana);
            Press(KeyCode.A);
            Assert.Equal(3, Events.Count);
            // The option is static, so it is turned off in finally to keep a failing assert from
            // leaving it on for later tests.
            try
            {
                GameOption.UseManaInfinity = true;
                Press(KeyCode.A);
                Assert.Equal(4, Events.Count);
            }
            finally
            {
                GameOption.UseManaInfinity = false;
            }

            Step(190);
            Player.MyVital.RecoveryMana(50);
            // A free-use rate of 1 always spends nothing, so the mana stays at 50.
            Fire(StatNames.ManaFreeRate, 1f, 50);
        }
    
        // The skill's 5 s cooldown less half by the rate stat and 1 s by the fixed stat: 1.5 s.
        [Fact]
        public void CooldownStatsShortenTheSkillCooldown()
        {
            StartStage();
            Listen(GlobalEventType.PLAYER_CHARACTER_SKILL_ANIMATION_START);
            Player.statSystem.Add(StatNames.SkillCooldownReduction, new StatModifier(0.5f, StatModType.Add));
            Player.statSystem.Add(StatNames.FixedSkillCooldownReduction, new StatModifier(1f, StatModType.Add));
            Player.MyVital.RecoveryMana(100);

            Press(KeyCode.S);
            StepWhile(60, () => IsPlaying(Player, "Skill"));
            // 5 s × (1 − 0.5) − 1 s = 1.5 s.
            Assert.Equal(1.5f, Player.attackSystem.GetAttackEntity(CharacterAttackTypes.Skill).CooldownTime, 3);
            // It runs from the clip's hit (0.2 s in).
            Step(55);
            // This press comes just before the cooldown ends and is refused. The one twelve frames
            // later goes through.
            Press(KeyCode.S);
            Assert.Single(Events);
            Step(12);
            Press(KeyCode.S);
            Assert.Equal(2, Events.Count);
        }
    }
}
