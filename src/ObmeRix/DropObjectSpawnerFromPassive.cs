/*
 * Spawns non-currency pickups for a passive, sized by the passive's level. Entity is searched for
 * among the parents whenever it has not been assigned. Setup reads the passive data and caches
 * type, count and value. Spawn uses only that cache, so it drops nothing until Setup has run, and
 * Setup must run again after a level change.
 */
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 패시브가 발동할 때 패시브 데이터(DropObject*)대로 물건을 떨어뜨린다. 패시브 독립체의 자식에 둔다.
    /// </summary>
    public class DropObjectSpawnerFromPassive : XBehaviour
    {
        public PassiveEntity Entity;

        private DropObjectTypes _dropObjectType = DropObjectTypes.None;
        private int _count;
        private int _value;

        public override void AutoGetComponents()
        {
            Entity = this.FindFirstParentCompnent<PassiveEntity>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Entity == null)
            {
                Entity = this.FindFirstParentCompnent<PassiveEntity>();
            }
        }

        /// <summary>
        /// 패시브의 레벨에 맞는 개수와 값을 정한다. (PassiveEx의 설명 값과 같은 식)
        /// </summary>
        public void Setup()
        {
            if (Entity == null)
            {
                Entity = this.FindFirstParentCompnent<PassiveEntity>();
            }

            if (Entity == null)
            {
                Log.Error("패시브 드랍 오브젝트 스포너에 패시브 독립체가 없습니다. {0}", this.GetHierarchyPath());
                return;
            }

            PassiveData passiveData = JsonDataManager.FindPassiveDataClone(Entity.Name);
            int level = Entity.Level;

            _dropObjectType = passiveData.DropObjectType;

            // Count grows linearly with level: the base plus AddCount for each level above 1. For
            // example, base 2, add 0.5 and level 4 give 3.5, which rounds to 4. A base of 0 keeps
            // the count at 0 whatever AddCount is.
            float count = 0.0f;
            if (passiveData.DropObjectCount != 0)
            {
                count = passiveData.DropObjectCount;
                if (level > 1)
                {
                    count += passiveData.DropObjectAddCount * (float)(level - 1);
                }
            }

            // Value follows the same rule: the base plus AddValue for each level above 1, and it
            // stays 0 when the base is 0.
            float value = 0.0f;
            if (passiveData.DropObjectValue != 0)
            {
                value = passiveData.DropObjectValue;
                if (level > 1)
                {
                    value += passiveData.DropObjectAddValue * (float)(level - 1);
                }
            }

            // Both results round to the nearest integer, with exact halves going to the even one.
            _count = Mathf.RoundToInt(count);
            _value = Mathf.RoundToInt(value);
        }

        public void Spawn()
        {
            // The type stays None until Setup succeeds, including when no Entity was found.
            if (_dropObjectType == DropObjectTypes.None)
            {
                return;
            }

            DropObjectEx.SpawnNotCurrency(_count, _value, _dropObjectType, position);
        }
    }
}
