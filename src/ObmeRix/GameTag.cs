/*
 * Lets GameTags enum values stand in for Unity tag strings by using each member's name as the tag.
 * In the CompareTag overloads, GameTags.None matches everything, so a None filter lets any object
 * pass.
 */
using UnityEngine;

namespace ObmeRix
{
    public static class GameTag
    {
        /// <summary>
        /// Uses the member name as the tag string, so every GameTags name must also be defined in
        /// the project's tag list.
        /// </summary>
        public static void SetTag(this GameObject self, GameTags tag)
        {
            self.tag = tag.ToString();
        }

        public static bool CompareTag(this GameObject self, GameTags tag)
        {
            // None acts as a wildcard and returns true without touching the object's tag.
            if (tag == GameTags.None)
            {
                return true;
            }

            return self.CompareTag(tag.ToString());
        }

        public static bool CompareTag(this Transform self, GameTags tag)
        {
            if (tag == GameTags.None)
            {
                return true;
            }

            return self.CompareTag(tag.ToString());
        }

        public static bool CompareTag(this Collider2D self, GameTags tag)
        {
            if (tag == GameTags.None)
            {
                return true;
            }

            return self.CompareTag(tag.ToString());
        }

        public static bool CompareTag(this Collision2D self, GameTags tag)
        {
            if (tag == GameTags.None)
            {
                return true;
            }

            // Checks the tag on the collider that the Collision2D reports, not on the receiving
            // object.
            return self.collider.CompareTag(tag.ToString());
        }
    }
}
