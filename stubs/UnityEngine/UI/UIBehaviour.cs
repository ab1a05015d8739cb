// Stands in for Unity UI's base script, UnityEngine.EventSystems.UIBehaviour: a MonoBehaviour whose
// life-cycle methods are protected virtual, so UI widgets can react to them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Unity's UIBehaviour also has IsActive, IsDestroyed and more hooks; this stub has only
        /// these five.
        /// </summary>
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }
}
