/*
 * Ordinary battle room that starts its first wave as soon as the battle starts.
 */
namespace ObmeRix {
    using UnityEngine;

    public class BattleRoom : XRoom {

        public override void StartBattle() {
            base.StartBattle();

            StartWave();
        }
    }
}
