using ObmeRix.UI;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class BarTests : CombatTest
    {
        static UIProgressBar[] MonsterBars()
        {
            return CanvasManager.Get(CanvasOrderNames.IngameVFX).GetComponentsInChildren<UIProgressBar>();
        }

        // A monster's first hit puts its health bar over it (on the IngameVFX canvas, following its HUD point),
        // showing what is left; its death gives the bar back to the pool.
        [Fact]
        public void HitMonsterShowsItsHealthBarUntilItDies()
        {
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat);
            // No bar exists before the first hit.
            Assert.Empty(MonsterBars());

            PlayerAttack();
            Step(2);
            UIProgressBar bar = Assert.Single(MonsterBars());
            float rate = (float)monster.MyVital.CurrentHealth / monster.MyVital.MaxHealth;
            Assert.True(rate < 1f);
            // Compared to 3 decimal places, as the fill is a float ratio of health.
            Assert.Equal(rate, bar.FillAmount, 3);
            UIFollowObject follow = bar.GetComponent<UIFollowObject>();
            Assert.Equal(XMainCameraScreenPoint(monster.HUDPoint.position), follow.transform.position);

            // The death returns the bar to the pool, so none is left under the canvas.
            monster.MyVital.Suicide(Player);
            Step(2);
            Assert.Empty(MonsterBars());
        }

        /// <summary>
        /// z is cleared so the point compares equal to the bar's position, which the test expects
        /// at z 0.
        /// </summary>
        static Vector3 XMainCameraScreenPoint(Vector3 world)
        {
            Vector3 screen = ProCamera.XMainCamera.Instance.MyCamera.WorldToScreenPoint(world);
            screen.z = 0f;
            return screen;
        }
    }
}
