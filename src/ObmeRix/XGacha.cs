using UnityEngine;


namespace ObmeRix
{
    //
    // 지정된 확률로 활성화될 하나의 항목을 선택하는 도우미 클래스입니다.
    //
    [System.Serializable]
    public class XGacha
    {
        public float[] Probabilities;               // 무작위 선택 확률
        /// <summary>
        /// A working copy of Probabilities. Locked entries hold 0 here while Probabilities keeps
        /// the original weights.
        /// </summary>
        public float[] Candidates;                  // 후보들

        /// <summary>
        /// 최대 확률
        /// </summary>
        [SerializeField]
        protected float m_maxProbability;

        [SerializeField]
        protected int m_pickedIndex;

        /// <summary>
        /// 상태를 초기화한다.
        /// Pick() 메서드를 호출하기 전에 호출합니다.
        /// </summary>
        public void Refresh()
        {
            if (Probabilities == null)
            {
                return;
            }

            // A fresh array means locking never changes Probabilities. This also undoes every
            // earlier LockAt.
            Candidates = new float[Probabilities.Length];

            for (int i = 0; i < Candidates.Length; ++i)
            {
                Candidates[i] = Probabilities[i];
            }

            RefreshMaxProbability();
        }

        private void RefreshMaxProbability()
        {
            m_maxProbability = 0.0f;
            for (int i = 0; i < Candidates.Length; ++i)
            {
                m_maxProbability += Candidates[i];               // 최대 확률 업데이트                
            }
        }

        public bool CheckLockAll()
        {
            // True once every candidate is locked, meaning the total weight is 0.
            return Mathf.Approximately(m_maxProbability, 0.0f);
        }

        public void LockAt(int index)
        {
            if (index < Candidates.Length)
            {
                Candidates[index] = 0.0f;
                RefreshMaxProbability();
            }
        }

        public void UnlockAt(int index)
        {
            if (index < Candidates.Length)
            {
                // Restores the original weight from Probabilities.
                Candidates[index] = Probabilities[index];
                RefreshMaxProbability();
            }
        }

        /// <summary>
        /// 무작위 선택을 위한 초기 상태를 간편하게 설정할 수 있습니다.
        /// </summary>
        /// <param name="probabilities"> 무작위 선택에 사용되는 확률</param>
        public void Set(float[] probabilities)
        {
            if (probabilities != null)
            {
                Probabilities = probabilities;
                // Candidates briefly shares the caller's array, but Refresh replaces it with a
                // copy right away.
                Candidates = probabilities;
            }
            Refresh();
        }

        /// <summary>
        /// 사용된 확률을 기반으로 무작위 선택을 수행하고 선택된 항목의 인덱스를 반환합니다.
        /// </summary>        
        public int Pick()                      // 무작위 선택 수행
        {
            // When everything is locked, Pick restores all candidates rather than failing.
            if (Mathf.Approximately(m_maxProbability, 0.0f))
            {
                Refresh();
            }

            // For example, Candidates [1, 3] give a total of 4. A value of 0.5 picks index 0 and a
            // value of 2 picks index 1.
            float value = RandomEx.Range(0f, m_maxProbability);   // 0~ 최대확률의 난수를 선택

            float tempProbability = 0.0f;                   // 임시 확률
            for (int i = 0; i < Candidates.Length; ++i)
            {
                tempProbability += Candidates[i];               // 확률 업데이트

                if (value <= tempProbability)
                {
                    m_pickedIndex = i;
                    return m_pickedIndex;
                }
            }

            // Reached when there are no candidates.
            return -1;
        }

        public XGacha Clone()
        {
            // Probabilities is shared with the clone, while Candidates is copied, so locking on
            // one does not affect the other.
            var result = new XGacha()
            {
                Probabilities = Probabilities,
                Candidates = Candidates == null ? null : (float[])Candidates.Clone(),
                m_maxProbability = m_maxProbability,
                m_pickedIndex = m_pickedIndex
            };
            return result;
        }
    }
}
