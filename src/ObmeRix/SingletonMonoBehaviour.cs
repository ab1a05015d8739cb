/*
 * Exposes the most recently awakened T as a static Instance and clears it on destroy only if it is
 * still that object. Subclasses that override Awake or OnDestroy must call base.
 */
using UnityEngine;

namespace ObmeRix
{
    //
    // 씬에 하나만 있는 매니저의 기본 클래스입니다. Awake에서 Instance를 등록합니다.
    //
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
