/*
 * Keeps a serialized list of candidates that is shuffled in place and drawn from the front. By
 * default, Add refuses a value already present, so building or setting the deck from a collection
 * also drops duplicates. Reading out of range or drawing from an empty deck returns default(T)
 * instead of throwing, so that default cannot be told apart from a real card equal to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    //
    // 트럼프 카드 덱처럼 섞고(Shuffle) 위에서부터 뽑는(Pick) 후보 목록입니다.
    // 기본적으로 같은 값은 한 번만 넣습니다. (NotCheckContanisSameValue = true 이면 중복 허용)
    //
    [System.Serializable]
    public class Deck<T>
    {
        /// <summary>
        /// When true, Add skips the duplicate check. The constructor that takes cards always
        /// removes duplicates, because this flag is still false while it runs.
        /// </summary>
        public bool NotCheckContanisSameValue;

        [SerializeField]
        private List<T> m_cards = new List<T>();

        public Deck()
        {
        }

        public Deck(IEnumerable<T> cards)
        {
            AddRange(cards);
        }

        public int Count
        {
            get { return m_cards.Count; }
        }

        /// <summary>
        /// Builds the integers 0 to count-1 in random order, for example 2,0,3,1 for count 4. A
        /// count of zero or less gives an empty deck. It is reached through any Deck&lt;T&gt;,
        /// whatever T is.
        /// </summary>
        public static Deck<int> CreateRandomDeck(int count)
        {
            Deck<int> deck = new Deck<int>();
            for (int i = 0; i < count; i++)
            {
                deck.Add(i);
            }
            deck.Shuffle();
            return deck;
        }

        public void Add(T card)
        {
            // Contains scans the whole list, so each checked Add costs time proportional to the
            // deck size.
            if (!NotCheckContanisSameValue && m_cards.Contains(card))
            {
                return;
            }
            m_cards.Add(card);
        }

        public void AddRange(IEnumerable<T> cards)
        {
            if (cards == null)
            {
                return;
            }

            foreach (T card in cards)
            {
                Add(card);
            }
        }

        /// <summary>
        /// 덱을 cards 로 바꿉니다.
        /// </summary>
        public void Set(IEnumerable<T> cards)
        {
            m_cards.Clear();
            AddRange(cards);
        }

        public bool Remove(T card)
        {
            return m_cards.Remove(card);
        }

        public bool Contains(T card)
        {
            return m_cards.Contains(card);
        }

        public void Clear()
        {
            m_cards.Clear();
        }

        /// <summary>
        /// Fisher-Yates 섞기 (UnityEngine.Random)
        /// </summary>
        public void Shuffle()
        {
            // Walks from the last index down, swapping each slot with a random slot at or below
            // it. The int overload of Random.Range excludes its upper bound, hence i + 1.
            for (int i = m_cards.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T temp = m_cards[i];
                m_cards[i] = m_cards[j];
                m_cards[j] = temp;
            }
        }

        /// <summary>
        /// index 번째 카드. 범위를 벗어나면 기본값(None)을 반환합니다.
        /// </summary>
        public T Get(int index)
        {
            if (index < 0 || index >= m_cards.Count)
            {
                return default(T);
            }
            return m_cards[index];
        }

        /// <summary>
        /// 맨 위 카드를 덱에서 빼서 반환합니다. 덱이 비어 있으면 기본값(None)을 반환합니다.
        /// </summary>
        public T Pick()
        {
            if (m_cards.Count == 0)
            {
                return default(T);
            }

            // Drawing from index 0 shifts every remaining card down by one.
            T card = m_cards[0];
            m_cards.RemoveAt(0);
            return card;
        }

        public T[] ToArray()
        {
            return m_cards.ToArray();
        }
    }
}
