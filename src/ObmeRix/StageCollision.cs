/*
 * Editor-time setup for level collision pieces. Based on Type, AutoSetting makes the rigidbody
 * static and simulated, makes the collider solid, styles a child helper sprite, puts the object on
 * a fixed layer and tags it by type. The helper sprite is named Temp Renderer, is created when
 * missing and is found again by that name. It is hidden at start unless InDevelopScene is set.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class StageCollision : XBehaviour
    {
        /// <summary>
        /// Each member's int value also indexes the palette colour for the helper sprite, so a new
        /// member needs a matching palette entry.
        /// </summary>
        public enum Types
        {
            Boundary = 0,
            Ground,
            Ceiling,
            Wall,
            Platform,
        }

        public Types Type;
        public Rigidbody2D Rigidbody2D;
        public Collider2D Collision;
        public SpriteRenderer Renderer;

        public bool InDevelopScene = false;

        public override void AutoGetComponents()
        {
            Rigidbody2D = GetComponent<Rigidbody2D>();
            Collision = GetComponent<Collider2D>();
            // Found by child name, which must match the name used in AutoAddComponents.
            Renderer = this.FindComponent<SpriteRenderer>("Temp Renderer");
        }

        public override void AutoAddComponents()
        {
            if (Renderer == null)
            {
                var go = GameObjectEx.CreateGameObject("Temp Renderer", transform);
                Renderer = go.AddComponent<SpriteRenderer>();
            }
        }

        public override void AutoSetting()
        {
            SetStageCollisionRigidbody();
            SetTriggerCollision();
            RefreshRenderer();
            SetGameObjectLayer();
            RefreshGameObjectTag();
        }

        public override void AutoNaming()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (!InDevelopScene && Renderer != null)
            {
                // Only the helper sprite is hidden; the collider stays active in every scene.
                Renderer.enabled = false;
            }
        }

        private void SetStageCollisionRigidbody()
        {
            if (Rigidbody2D != null)
            {
                // A static, simulated body takes part in collisions without being moved by
                // physics.
                Rigidbody2D.bodyType = RigidbodyType2D.Static;
                Rigidbody2D.simulated = true;
            }
        }

        private void SetTriggerCollision()
        {
            if (Collision != null)
            {
                // Forced solid, so characters collide with it instead of getting trigger events.
                Collision.isTrigger = false;
            }
        }

        private void NormalizeCollisionSize()
        {
            if (Collision != null)
            {
                if (!Collision.offset.IsZero())
                {
                    position = position + (Vector3)Collision.offset;
                    Collision.offset = Vector2.zero;
                }

                if (!Collision.bounds.size.IsOne())
                {
                    if (Collision is BoxCollider2D boxCollider2D)
                    {
                        localScale = Collision.bounds.size;
                        boxCollider2D.size = Vector2.one;
                    }
                }
            }
        }

        private void RefreshRenderer()
        {
            if (Renderer != null)
            {
                Renderer.transform.localScale = Vector3.one;
                Renderer.drawMode = SpriteDrawMode.Sliced;
                Renderer.size = Vector2.one;
                Renderer.sortingLayerName = "Effect";

                int typeInt = BitConvert.Enum32ToInt(Type);
                // Example: Ceiling converts to 2 and picks the third palette entry, drawn at half
                // alpha.
                var color = ColorEx.HexToColor(LogStringEx.kPaletteColor[typeInt], 0.5f);
                Renderer.color = color;
            }
        }

        private void SetGameObjectLayer()
        {
            GameLayer.SetLayer(gameObject, 8);
        }

        private void RefreshGameObjectTag()
        {
            // Boundary and Ceiling share the Slippery tag. Wall and any unlisted value fall back
            // to Untagged.
            if (Type == Types.Boundary)
            {
                GameTag.SetTag(gameObject, GameTags.Slippery);
            }
            else if (Type == Types.Ceiling)
            {
                GameTag.SetTag(gameObject, GameTags.Slippery);
            }
            else if (Type == Types.Platform)
            {
                GameTag.SetTag(gameObject, GameTags.Through);
            }
            else if (Type == Types.Wall)
            {
                GameTag.SetTag(gameObject, GameTags.Untagged);
            }
            else if (Type == Types.Ground)
            {
                GameTag.SetTag(gameObject, GameTags.Ground);
            }
            else
            {
                GameTag.SetTag(gameObject, GameTags.Untagged);
            }
        }
    }
} // ObmeRix
