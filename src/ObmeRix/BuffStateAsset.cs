/*
 * Asset that stores one serialized BuffState and keys it by the integer form of its BuffNames. The
 * State property returns a Clone of the stored state, not the stored instance itself.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "BuffStateAsset", menuName = "ObmeRix/BuffStateAsset", order = 1)]
    public class BuffStateAsset : ScriptableObject
    {
        [SerializeField]
        protected BuffState m_state;

        public int TID
        {
            get
            {
                return Name.Enum32ToInt();
            }
        }

        public BuffNames Name
        {
            get
            {
                return m_state.Name;
            }
        }

        public BuffState State
        {
            get
            {
                return m_state.Clone();
            }
        }

        public void RefreshStateName()
        {
            if (m_state != null)
            {
                // RefreshBuffName runs only when the enum's text already equals BuffNameString; a
                // null state or a mismatch leaves everything as is.
                if (string.Equals(m_state.Name.ToString(), m_state.BuffNameString))
                {
                    m_state.RefreshBuffName();
                }
            }
        }
    }
}
