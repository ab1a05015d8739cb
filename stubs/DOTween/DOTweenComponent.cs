// Stands in for DOTween (Demigiant): DG.Tweening.Core.DOTweenComponent, the hidden object ("[DOTween]") that
// steps every tween from the engine's loop. Made with the first tween, kept across scene loads.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;

        internal static void Create()
        {
            if (instance != null)
            {
                return;
            }
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenComponent>();
        }

        private void Update()
        {
            // Scaled time only; DOTween can also step tweens on unscaled time.
            TweenManager.Update(Time.deltaTime);
        }

        // Without its driver no tween can go on: they all go with it (the engine being torn down).
        private void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                TweenManager.KillAll();
            }
        }
    }
}
