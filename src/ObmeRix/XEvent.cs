using UnityEngine.Events;

namespace ObmeRix
{
    //
    // 인스펙터에서 연결하고 코드에서 AddListener 로 추가하는 인자 없는 이벤트.
    //
    [System.Serializable]
    public class XEvent : UnityEvent
    {
    }
}
