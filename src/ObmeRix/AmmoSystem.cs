/*
 * Routes the ammo and ammo-UI operations of one character to its XAmmoEntity children, keyed by
 * attack type. AutoGetComponents fills Owner and the Entities list. Nearly every public method
 * then takes the first entity whose AttackType matches and forwards the call; when none matches it
 * does nothing or returns false. OnDespawn, RefeshFlipAll and ClearUCAmmo act on every entity
 * instead, and the indexed TryUseFireWithAmmo overload chooses among several entities that share
 * one attack type. Lookups scan Entities as it stands, so an empty list makes every call a no-op.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class AmmoSystem : XBehaviour
    {
        /// <summary>
        /// Owning character, found by walking up the parents; OnInit retries the search if it is
        /// still null.
        /// </summary>
        public Character          Owner;
        /// <summary>
        /// List order decides results: Find takes the first match for an attack type, and the
        /// indexed TryUseFireWithAmmo counts matches in this order, which is the order
        /// GetComponentsInChildren returned.
        /// </summary>
        public List<XAmmoEntity> Entities = new List<XAmmoEntity>();

        public override void AutoSetting()
        {
        }

        #region General

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            GetEntities();
        }

        private void GetEntities()
        {
            // Clearing first lets this run again without duplicating entries.
            Entities.Clear();
            // Unity's GetComponentsInChildren also returns a component on this GameObject itself,
            // and this overload skips inactive children, so entities on disabled objects are not
            // registered.
            var entities = GetComponentsInChildren<XAmmoEntity>();
            if (entities != null)
            {
                Entities.AddRange(entities);
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Covers the case where AutoGetComponents did not run or found no owner at that time.
            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        #endregion General

        public void OnDespawn()
        {
            for (int i = 0; i < Entities.Count; i++)
            {
                // Each entity returns its UI ammo first, then any reload in progress is stopped.
                Entities[i].DespawnUCAmmo();
                Entities[i].StopReload();
            }
        }

        // 재장전 시간 삭감 - 특정 공격 타입(1회)에만 적용
        public void SetReloadDurationReduction(CharacterAttackTypes attackType, float reduction)
        {
            // Find returns the first matching entity or null; with no match the reduction is
            // dropped silently.
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SetReloadDurationReduction(reduction);
            }
        }

        // 재장전 시간 고정 삭감
        public void SetReloadDurationFixedReduction(CharacterAttackTypes attackType, float reduction)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SetReloadDurationFixedReduction(reduction);
            }
        }

        // 탄약 초기화
        public void Initialize(CharacterAttackTypes attackType)
        {
            // Every single-entity method here repeats this lookup, so a second entity with the
            // same attack type is reached only through the indexed TryUseFireWithAmmo and the
            // all-entity methods.
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.Initialize();
            }
        }

        // 추가 장탄 설정
        public void SetAddtionalLoadedAmmos(CharacterAttackTypes attackType, int loadedAmmos)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SetAddtionalLoadedAmmos(loadedAmmos);
            }
        }

        public void Reload(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.Reload();
            }
        }

        // 재장전: 한번에 장전
        public void ReloadAtOnce(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.ReloadAtOnce();
            }
        }

        // 재장전: 하나씩 장전
        public void ReloadOneByOne(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.ReloadOneByOne();
                // The UI ammo step follows the ammo step on the same entity.
                entity.ReloadOneByOneUIAmmo();
            }
        }

        public void StopReload(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.StopReload();
            }
        }

        public bool TryUseFireWithAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.TryUseFireWithAmmo();
            }
            return false;
        }

        // 지정한 인덱스의 탄약 개체로 연사 가능 여부를 확인(다발식 무기 대응)
        public bool TryUseFireWithAmmo(CharacterAttackTypes attackType, int order)
        {
            // FindAll builds a new array on each call, and order counts from zero among the
            // matches: with two matching entities, order 1 uses the second and order 2 returns
            // false.
            XAmmoEntity[] entities = FindAll(attackType);
            if (entities.Length > order)
            {
                return entities[order].TryUseFireWithAmmo();
            }
            return false;
        }

        public bool TryReload(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.TryReload();
            }
            return false;
        }

        public bool TryCommandReload(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.TryCommandReload();
            }
            return false;
        }

        public bool CheckReloadOneByOne(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                // Answers from the entity's ReloadType alone, without asking the entity to check
                // anything.
                return entity.ReloadType == ProjectileReloadTypes.ReloadOneByOne;
            }
            return false;
        }

        public bool CheckUseReload(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.CheckUseReload();
            }
            return false;
        }

        public bool CheckReloadOneForEachShot(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.CheckReloadOneForEachShot();
            }
            return false;
        }

        public bool CheckUseReloadAnimation(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                // Returns the entity's UseReloadAnimation setting; the result is also false when
                // no entity matches, so callers cannot tell the two cases apart.
                return entity.UseReloadAnimation;
            }
            return false;
        }

        public bool CheckReloading(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.CheckReloading();
            }
            return false;
        }

        public bool CheckHaveMagazine(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                return entity.CheckHaveMagazine();
            }
            return false;
        }

        public bool TryUseAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                // Returns the entity's answer; when no entity handles the attack type the result
                // is false, the same as a refusal.
                return entity.TryUseAmmo();
            }
            return false;
        }

        public void UseAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                // Unlike TryUseAmmo it returns nothing, so a missing entity cannot be detected
                // here.
                entity.UseAmmo();
            }
        }

        // 이벤트 발생 시, 캐릭터의 방향(뒤집기)에 따라 UI 방향을 갱신
        public void RefeshFlip(CharacterAttackTypes attackType, Vector3 scale)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.RefeshFlip(scale);
            }
        }
        /// <summary>
        /// Applies the scale to every entity, whatever its attack type, unlike RefeshFlip.
        /// </summary>
        public void RefeshFlipAll(Vector3 scale)
        {
            for (int i = 0; i < Entities.Count; i++)
            {
                Entities[i].RefeshFlip(scale);
            }
        }

        // 목표 UI 탄약 풀링 후, 초기화
        public void SpawnUCAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SpawnUCAmmo();
            }
        }

        // UI 탄약 목록을 페이드 아웃하고
        // UI 탄약 모두 풀링
        public void ClearUCAmmo()
        {
            // Runs for every entity, not only for one attack type.
            for (int i = 0; i < Entities.Count; i++)
            {
                Entities[i].DespawnUCAmmo();
            }
        }

        // UI탄약에 갯수 텍스트를 씁니다.
        public void SetCountUCAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SetCountUCAmmo();
            }
        }

        // UI탄약 배열의 지정한 위치의 UI탄약만 리로드
        // 벽에 붙어 점프한 경우 호출
        public void ReloadOnlyOneUIAmmo(CharacterAttackTypes attackType, int index)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.ReloadOnlyOneUIAmmo(index);
            }
        }

        // UI 탄약 보이기
        public void VisibleUCAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.VisibleUCAmmo();
            }
        }

        // UI 탄약 숨기기
        public void InvisibleUCAmmo(CharacterAttackTypes attackType)
        {
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.InvisibleUCAmmo();
            }
        }

        // 탄약 장전량을 갱신합니다.
        public void SetAmmoText(CharacterAttackTypes attackType)
        {
            // Refreshes the ammo text of the first matching entity; for an AmmoEntity, the
            // override uses LoadedAmmos to choose between empty text, infinity or a count.
            XAmmoEntity entity = Find(attackType);
            if (entity != null)
            {
                entity.SetAmmoText();
            }
        }

        public bool ContainsKey(CharacterAttackTypes attackType)
        {
            for (int i = 0; i < Entities.Count; i++)
            {
                // Uses the same match rule as Find, so it is true exactly when Find would return
                // an entity.
                if (Entities[i].AttackType == attackType)
                {
                    return true;
                }
            }

            return false;
        }

        private XAmmoEntity Find(CharacterAttackTypes attackType)
        {
            // Linear scan over Entities; returns null when the list is empty or nothing matches.
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].AttackType == attackType)
                {
                    return Entities[i];
                }
            }
            return null;
        }

        // 지정한 공격타입에 해당하는 모든 탄약 개체를 찾아 배열로 반환(다발식 무기 대응)
        private XAmmoEntity[] FindAll(CharacterAttackTypes attackType)
        {
            // Collects every match in list order; the result is an empty array, never null, when
            // nothing matches.
            List<XAmmoEntity> entities = new List<XAmmoEntity>();
            for (int i = 0; i < Entities.Count; i++)
            {
                if (Entities[i].AttackType == attackType)
                {
                    entities.Add(Entities[i]);
                }
            }
            return entities.ToArray();
        }
    }
}
