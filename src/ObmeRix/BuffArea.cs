/*
 * Keeps a buff on characters of one type while they are inside a pooled trigger circle. The
 * spawner sets level, data and owner and then calls Initialize. Initialize copies the buff name,
 * target type and radius from _buffData and attaches the area VFX. So _buffData must be set first,
 * and Owner too whenever an AreaVFX is named. Trigger enter and exit then add or remove each
 * target together with its buff. Despawning releases the VFX, and clearing targets strips the buff
 * from tracked targets that still match the type.
 */
using System;
using System.Collections.Generic;
using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class BuffArea : XBehaviour, IPoolable
    {
        public Character Owner;

        public BuffNames AppliedBuff;
        public CharacterTypes CharacterType;

        public CircleCollider2D CircleCollider;

        /// <summary>
        /// Characters currently inside the area, with no duplicates, so each one appears at most
        /// once. Emptied on pool despawn through ClearTargets.
        /// </summary>
        private List<Character> _targetCharacters = new List<Character>();

        private XVisualEffect _visualEffect;

        private BuffData _buffData;
        /// <summary>
        /// Level passed to the buff system on every insert, so SetLevel must run before characters
        /// enter for the level to take effect.
        /// </summary>
        private int _level;

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
            CircleCollider = GetComponent<CircleCollider2D>();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
            ClearTargets();
        }

        public void SetLevel(int level)
        {
            _level = level;
        }

        public void SetData(BuffData buffData)
        {
            _buffData = buffData;
        }

        public void SetOwner(Character owner)
        {
            Owner = owner;
        }

        public void Initialize()
        {
            AppliedBuff = _buffData.AppliedBuffInArea;
            CharacterType = _buffData.TargetCharacterInArea;

            if (CircleCollider != null)
            {
                // The radius is only applied when a CircleCollider2D was found; without one the
                // data's AreaRadius is ignored.
                CircleCollider.radius = _buffData.AreaRadius;
            }

            SpawnVisualEffect();
        }

        public void Despawn()
        {
            // Clearing the handle here lets the next Initialize on this pooled instance spawn a
            // fresh effect.
            DespawnVisualEffect();

            ResourcesManager.Despawn(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (CheckCharacterType(character))
            {
                // AddTarget ignores duplicates, but the buff insert below still runs on every
                // qualifying enter event.
                AddTarget(character);
                AddBuff(character);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Character character = CharacterManager.Instance.Find(collision);
            if (CheckCharacterType(character))
            {
                RemoveTarget(character);
                RemoveBuff(character);
            }
        }

        private bool CheckCharacterType(Character character)
        {
            // Null-safe: collisions that CharacterManager cannot map to a character fail this
            // check and are ignored.
            return character != null && character.Type == CharacterType;
        }

        private void AddTarget(Character character)
        {
            if (!_targetCharacters.Contains(character))
            {
                _targetCharacters.Add(character);
            }
        }

        private void RemoveTarget(Character character)
        {
            if (_targetCharacters.Contains(character))
            {
                _targetCharacters.Remove(character);
            }
        }

        public void ClearTargets()
        {
            // Only targets whose type still equals CharacterType get RemoveBuff; the list is
            // emptied either way.
            for (int i = 0; i < _targetCharacters.Count; i++)
            {
                if (CheckCharacterType(_targetCharacters[i]))
                {
                    RemoveBuff(_targetCharacters[i]);
                }
            }

            _targetCharacters.Clear();
        }

        private void AddBuff(Character character)
        {
            if (character != null && character.buffSystem != null)
            {
                // Inserts AppliedBuff with 1 and the area's level; RemoveBuff later removes it by
                // name alone.
                character.buffSystem.Insert(AppliedBuff, 1, _level);
            }
        }

        private void RemoveBuff(Character character)
        {
            if (character != null && character.buffSystem != null)
            {
                character.buffSystem.Remove(AppliedBuff);
            }
        }

        private void SpawnVisualEffect()
        {
            if (!string.IsNullOrEmpty(_buffData.AreaVFX))
            {
                // Spawns at most once per Initialize cycle because an existing handle is kept.
                // Owner must be set, because its FacingRight orients the effect.
                if (_visualEffect == null)
                {
                    _visualEffect = ResourcesManager.SpawnVFX(_buffData.AreaVFX, this.transform, Owner.FacingRight);
                }
            }
        }

        private void DespawnVisualEffect()
        {
            if (_visualEffect != null)
            {
                _visualEffect.ForceDespawn();
                _visualEffect = null;
            }
        }
    }
}
