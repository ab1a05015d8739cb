using System.Collections.Generic;
using System.Linq;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // Plantos's thicket in the boss stage, beside the player.
    public class PlantosThicketTests : WorldTest
    {
        /// <summary>
        /// Moves to the boss stage, waits until the player can play, and then spawns a thicket at
        /// his feet under the StageSystem, so that it is in reach without walking and goes with the
        /// stage.
        /// </summary>
        PlantosThicket EnterBossStageWithThicket()
        {
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            Step(5);
            // The stage change locks the input; the wait is capped at 600 frames.
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++) Step(1);
            GameObject thicket = Object.Instantiate(Resources.Load<GameObject>("Prefabs/MapObjects/PlantosThicket"), Player.position, Quaternion.identity, Object.FindObjectOfType<StageSystem>().transform);
            // Two frames let the new thicket start before it is used.
            Step(2);
            return thicket.GetComponent<PlantosThicket>();
        }

        // The thicket standing in Ratmotan's arena: the player walks to it and operates it (E); its flowers
        // shoot at him, a flower's projectile flies and hurts him.
        [Fact]
        public void ArenaThicketFlowersShootThePlayer()
        {
            // The listener is set before anything moves, so no hit is missed.
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.PLAYER_CHARACTER_DAMAGED);
            GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, (int)StageNames.Stage_01_Boss);
            Step(5);
            for (int i = 0; i < 600 && (Player == null || GameOption.IsLockCharacterInput); i++) Step(1);
            PlantosThicket thicket = Object.FindObjectOfType<PlantosThicket>();
            Input.SetKey(KeyCode.RightArrow, true);
            // Right is held until the player passes the thicket's x, for at most 600 frames.
            for (int i = 0; i < 600 && Player.position.x < thicket.position.x; i++) Step(1);
            Input.SetKey(KeyCode.RightArrow, false);
            Interact();
            // The flowers bloom over several frames, so up to 60 frames are allowed for both.
            for (int i = 0; i < 60 && Flowers().Length < 2; i++) Step(1);
            Assert.Equal(2, Flowers().Length);

            Projectile projectile = null;
            for (int i = 0; i < 300 && projectile == null; i++)
            {
                Step(1);
                projectile = Object.FindObjectOfType<Projectile>();
            }
            Assert.Equal(ProjectileNames.Proj_PlantosThicketFlowerFire, projectile.Name);
            float x = projectile.position.x;
            // Within two frames a flying projectile must have left its x.
            Step(2);
            Assert.NotEqual(x, projectile.position.x);
            for (int i = 0; i < 600 && !hits.Any(hit => hit.HitmarkName == HitmarkNames.PlantosThicketFlowerFireProjectile); i++) Step(1);
            Assert.Contains(hits, hit => hit.HitmarkName == HitmarkNames.PlantosThicketFlowerFireProjectile);
        }

        /// <summary>
        /// Only living flower monsters count; a dead one is left out even while its object remains.
        /// </summary>
        static MonsterCharacter[] Flowers()
        {
            return Object.FindObjectsOfType<MonsterCharacter>().Where(m => m.Name == CharacterNames.PlantosThicketFlower && !m.IsDied).ToArray();
        }

        /// <summary>
        /// True only when both bud animators are in the named state on their base layer.
        /// </summary>
        static bool Buds(PlantosThicket thicket, string state)
        {
            return thicket.FlowerBudAnimator1.GetCurrentAnimatorStateInfo(0).IsName(state) && thicket.FlowerBudAnimator2.GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        // Operating the thicket makes each bud bloom into a flower monster; the buds grow back once every flower is dead.
        [Fact]
        public void ThicketBloomsIntoFlowersAndItsBudsRegrow()
        {
            PlantosThicket thicket = EnterBossStageWithThicket();
            Interact();
            Step(5);
            MonsterCharacter[] flowers = Flowers();
            Assert.Equal(2, flowers.Length);
            Assert.True(Buds(thicket, "Disable"));

            flowers[0].MyVital.Suicide(Player);
            Step(5);
            // With one flower still alive, the buds must stay disabled.
            Assert.True(Buds(thicket, "Disable"));
            flowers[1].MyVital.Suicide(Player);
            Step(5);
            Assert.True(Buds(thicket, "Spawn"));
        }

        // Plantos's death withers the thicket: the flowers die with the battle's end (the stage port's nova) and their
        // buds don't grow back.
        [Fact]
        public void PlantosDeathWithersTheThicket()
        {
            PlantosThicket thicket = EnterBossStageWithThicket();
            Interact();
            Step(5);
            Assert.Equal(2, Flowers().Length);

            // The boss's death alone must kill the flowers and keep the buds from growing back.
            Object.FindObjectOfType<BossCharacter>().MyVital.Suicide(Player);
            Step(2);
            Assert.Empty(Flowers());
            Assert.True(Buds(thicket, "Disable"));
        }
    }
}
