using UnityEngine.Events;

namespace ObmeRix.UI {
    /// <summary>
    /// UIToggleGroup 의 항목이 결정될 때 호출되는 이벤트 (인스펙터에서 연결)
    /// </summary>
    [System.Serializable]
    public class UIToggleGroupDicideCallback : UnityEvent {
    }
}
