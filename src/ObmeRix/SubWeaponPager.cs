/*
 * Map object that operates on contact and queues the sub-weapon equip tutorial.
 */
namespace ObmeRix
{
    public class SubWeaponPager : MapObject
    {
        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            Operate();
        }

        public override void Operate()
        {
            base.Operate();

            // The tutorial is added only if it has not been completed, so repeat contacts don't
            // add it again.
            if (!GameApp.data.tutorial.CheckCompleted(TutorialNames.EquipEsperanzaSubWeapon))
            {
                GameApp.data.tutorial.Add(TutorialNames.EquipEsperanzaSubWeapon);
            }
        }
    }
}
