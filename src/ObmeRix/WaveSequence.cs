/*
 * Wave-level sequence that invokes its start and end events as soon as it is called and skips any
 * event that is null. It has none of BattleSequence's delays or end steps.
 */
namespace ObmeRix {
    using UnityEngine;

    public class WaveSequence : XBehaviour, ISequence {
        public SequenceEvent OnStartWaveCallback;
        public SequenceEvent OnEndWaveCallback;

        public void CallStartSequenceCallback() {
            if (OnStartWaveCallback != null) {
                OnStartWaveCallback.Invoke();
            }
        }

        public void CallEndSequenceCallback() {
            if (OnEndWaveCallback != null) {
                OnEndWaveCallback.Invoke();
            }
        }
    }
}
