/*
 * Scene-wide registry of vitals, with lookups by collider, layer mask and area, plus bulk actions
 * on monster vitals. Vitals are added and removed explicitly, and duplicates and nulls are
 * refused. Destroyed entries stay in the list until Refresh purges them, so each loop skips nulls.
 * The collider and world lookups skip dead vitals, while the area queries do not.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class VitalManager : XBehaviour
    {
        /// <summary>
        /// Assigned in OnInit, so it is null before any manager initializes and then points to the
        /// last one initialized.
        /// </summary>
        public static VitalManager Instance;

        public List<Vital> m_vitals = new List<Vital>();

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        #region Add / Remove

        /// <summary>
        /// A vital already listed is not added again; null is logged as an error and ignored.
        /// </summary>
        public void Add(Vital vital)
        {
            if (vital != null)
            {
                if (m_vitals.Contains(vital) == false)
                {
                    m_vitals.Add(vital);
                }
            }
            else
            {
                Log.Error("VitalManager:Add() vital is null.");
            }
        }

        /// <summary>
        /// Removing an unlisted vital does nothing; null is logged as an error.
        /// </summary>
        public void Remove(Vital vital)
        {
            if (vital != null)
            {
                if (m_vitals.Contains(vital) == true)
                {
                    m_vitals.Remove(vital);
                }
            }
            else
            {
                Log.Error("VitalManager:Remove() vital is null.");
            }
        }

        public void Clear()
        {
            m_vitals.Clear();
        }

        #endregion // Add / Remove

        /// <summary>
        /// 주어진 콜라이더와 일치하는 바이탈 반환
        /// </summary>
        public Vital Find(Collider2D collider)
        {
            // Returns the first vital in list order whose CompareCollider matches and that has not
            // died; a matching dead vital is passed over and the search continues.
            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (m_vitals[i].CompareCollider(collider))
                    {
                        if (m_vitals[i].CheckDied() == false)
                        {
                            return m_vitals[i];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 주어진 콜라이더이고, 레이어마스크에 있는 바이탈을 찾습니다.
        /// </summary>
        public Vital Find(Collider2D collider, LayerMask layerMask)
        {
            // Like the collider-only lookup, but the vital's GameObject layer must also fall
            // within layerMask.
            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (m_vitals[i].CheckDied())
                    {
                        continue;
                    }

                    if (m_vitals[i].CompareCollider(collider))
                    {
                        if (GameLayer.Mask.IsInMask(m_vitals[i].gameObject.layer, layerMask))
                        {
                            return m_vitals[i];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 각 바이탈의 위치가 area 범위에 존재하고, 레이어마스크에 있을 경우, 리스트 배열로 변환하여 반환
        /// </summary>
        public Vital[] FindInArea(Vector3 position, Vector2 boxSize, LayerMask layerMask)
        {
            // Collects every vital on a masked layer whose CheckColliderInArea accepts the box.
            // Dead vitals are not filtered out, and the result may be an empty array.
            var list = new List<Vital>();

            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (GameLayer.Mask.IsInMask(m_vitals[i].gameObject.layer, layerMask))
                    {
                        if (m_vitals[i].CheckColliderInArea(position, boxSize))
                        {
                            list.Add(m_vitals[i]);
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 원형 범위에 있고, 주어진 레이어마스크에 해당하는 모든 바이탈을 찾아 리스트에 추가 후, 리스트                                   반환
        /// </summary>
        public Vital[] FindInArea(Vector3 position, float radius, LayerMask layerMask)
        {
            // Circle variant of the area query, with the same layer filter and the same lack of a
            // death check.
            var list = new List<Vital>();

            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (GameLayer.Mask.IsInMask(m_vitals[i].gameObject.layer, layerMask))
                    {
                        if (m_vitals[i].CheckColliderInArea(position, radius))
                        {
                            list.Add(m_vitals[i]);
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// 주어진 레이어마스크에 해당하는 첫번째 바이탈을 찾아서 반환
        /// </summary>
        public Vital FindInWorld(LayerMask layerMask)
        {
            // Returns the first living vital on a masked layer in list order, which follows
            // registration and not distance.
            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (m_vitals[i].CheckDied())
                    {
                        continue;
                    }

                    if (GameLayer.Mask.IsInMask(m_vitals[i].gameObject.layer, layerMask))
                    {
                        return m_vitals[i];
                    }
                }
            }

            return null;
        }

        #region Manager

        /// <summary>
        /// Unity's == treats destroyed components as null, so this also purges destroyed vitals.
        /// RemoveAt shifts the next element into slot i and the loop then moves past it, so
        /// adjacent nulls can survive one pass. The while loop therefore repeats full passes until
        /// one removes nothing.
        /// </summary>
        public void Refresh()
        {
            bool checkNullVitals = true;

            while (checkNullVitals)
            {
                checkNullVitals = false;

                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        m_vitals.RemoveAt(i);
                        checkNullVitals = true;
                    }
                }
            }
        }

        /// <summary>
        /// Calls Suicide on every vital owned by a Monster or Elite character; vitals without an
        /// owner and those of other character types are left alone.
        /// </summary>
        public void SuicideAllMonster()
        {
            if (m_vitals == null)
            {
                return;
            }

            for (int i = 0; i < m_vitals.Count; i++)
            {
                if (m_vitals[i] == null || m_vitals[i].Owner == null)
                {
                    continue;
                }

                if (m_vitals[i].Owner.Type == CharacterTypes.Monster)
                {
                    m_vitals[i].Suicide();

                    continue;
                }

                if (m_vitals[i].Owner.Type == CharacterTypes.Elite)
                {
                    m_vitals[i].Suicide();

                    continue;
                }
            }
        }

        /// <summary>
        /// Counts vitals flagged elite or monster, each only once: the continue after a match keeps
        /// a vital with both flags from being counted twice.
        /// </summary>
        public int GetMonsterVitalCount()
        {
            int count = 0;

            if (m_vitals != null)
            {
                for (int i = 0; i < m_vitals.Count; i++)
                {
                    if (m_vitals[i] == null)
                    {
                        continue;
                    }

                    if (m_vitals[i].IsEliteVital)
                    {
                        count++;
                        continue;
                    }

                    if (m_vitals[i].IsMonsterVital)
                    {
                        count++;
                        continue;
                    }
                }
            }

            return count;
        }

        #endregion // Manager
    }
}
