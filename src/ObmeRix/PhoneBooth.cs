/*
 * A phone booth whose main operation also spawns a Limousine and locks its second action, while
 * the second action operates a ManholeCover and removes the booth's sensor interactions.
 */
namespace ObmeRix {
    public class PhoneBooth : MapObject {
        public HonkLimousine Limousine;
        public MapObject ManholeCover;
        public override void AutoGetComponents() {
            Limousine = this.FindComponent<HonkLimousine>("Limousine");
            ManholeCover = this.FindComponent<MapObject>("ManholeCover");
        }
        public override void Operate() {
            base.Operate();
            if (SecondOperation != null) {
                SecondOperation.Lock();
            }
            if (Limousine != null) {
                Limousine.Spawn();
            }
        }
        public override void SecondaryOperate() {
            base.SecondaryOperate();
            if (ManholeCover != null) {
                // Operate is called directly, so the cover's TryOperate lock and price checks are
                // skipped.
                ManholeCover.Operate();
            }
            DespawnSensorInteractions();
        }
    }
}
