/*
 * Makes each non-null map object in the array operate whenever the entity is activated or applied,
 * then runs the apply hook and plays the attack effect and sound.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 맵 오브젝트를 작동시키는 공격 엔티티
    /// </summary>
    public class AttackOperateEntity : AttackEntity
    {
        public MapObject[] MapObjects;

        public override void Activate()
        {
            base.Activate();

            // Activation applies at once, so objects operate on activate.
            Apply();
        }

        public override bool Apply()
        {
            base.Apply();

            // A null array or null entries are skipped.
            if (MapObjects != null)
            {
                for (int i = 0; i < MapObjects.Length; ++i)
                {
                    if (MapObjects[i] != null)
                    {
                        MapObjects[i].Operate();
                    }
                }
            }

            OnApply();

            SpawnAttackVFX(Vector3.zero);

            PlayAttackSFX();

            return true;
        } 
    }
}
