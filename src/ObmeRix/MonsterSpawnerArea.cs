/*
 * Trigger zone that starts its parent MonsterSpawnerGroups when the player character enters it.
 * Entry counts only if the area is not locked, the collider is tagged Character, and the character
 * found for it is a PlayerCharacter. The collider is then disabled, so the spawn fires once. Lock
 * closes the area; the parent calls it when its groups are forced to completion.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class MonsterSpawnerArea : XBehaviour
    {
        public BoxCollider2D BoxCollider2d;
        public MonsterSpawnerGroups SpawnerGroups;
        private bool _isLocked;

        public override void AutoGetComponents()
        {
            BoxCollider2d = GetComponent<BoxCollider2D>();
            SpawnerGroups = this.FindFirstParentCompnent<MonsterSpawnerGroups>();
        }

        public override void AutoSetting()
        {
            if (BoxCollider2d != null)
            {
                // The collider must be a trigger so that OnTriggerEnter2D fires instead of a
                // physical collision.
                BoxCollider2d.isTrigger = true;
            }

            GameLayer.SetLayer(gameObject, 16);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (TrySpawn(collision))
            {
                if (BoxCollider2d != null)
                {
                    // Disabling the collider before spawning stops further enter events from this
                    // area, even though _isLocked stays false.
                    BoxCollider2d.enabled = false;
                }

                StartSpawn();
            }
        }

        private bool TrySpawn(Collider2D collision)
        {
            if (_isLocked)
            {
                return false;
            }

            if (!GameTag.CompareTag(collision, GameTags.Character))
            {
                return false;
            }

            Character character = CharacterManager.Instance.Find(collision);
            if (character == null || !(character is PlayerCharacter))
            {
                return false;
            }

            return true;
        }

        private void StartSpawn()
        {
            if (SpawnerGroups != null)
            {
                SpawnerGroups.StartSpawn();
            }
        }

        public void Lock()
        {
            _isLocked = true;

            if (BoxCollider2d != null)
            {
                BoxCollider2d.enabled = false;
            }
        }
    }
}
