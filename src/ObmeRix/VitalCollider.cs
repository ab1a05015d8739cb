/*
 * Trigger box attached to a character's vital. It answers circle and box hit tests with its own
 * math on the box's offset and size. It can copy the owner's collider with padding, and it can
 * switch between fixed standing and sitting shapes when UseSit is on.
 */
using UnityEngine;

namespace ObmeRix
{
    public class VitalCollider : XBehaviour
    {
        public Character owner;

        public BoxCollider2D boxCollider2D;

        public bool UseSit;
        /// <summary>
        /// The standing and sitting presets share a width of 0.67; sitting halves the height from
        /// 1.24 to 0.62 and moves the offset down from -0.11 to -0.395.
        /// </summary>
        private Vector2 normalColliderOffset = new Vector2(0f, -0.11f);
        private Vector2 normalColliderSize = new Vector2(0.67f, 1.24f);

        private Vector2 sitColliderOffset = new Vector2(0f, -0.395f);
        private Vector2 sitColliderSize = new Vector2(0.67f, 0.62f);

        public bool UseOwnerColliderRefrence;

        public bool BlockeGetComponents;

        /// <summary>
        /// Editor-time warning when no box collider is assigned and none sits on this GameObject.
        /// </summary>
        private void OnValidate()
        {
            if (boxCollider2D == null)
            {
                if (GetComponent<BoxCollider2D>() == null)
                {
                    Debug.LogWarningFormat("vital collider `s box collider is null. {0}", this.GetHierarchyPath());
                }
            }
        }

        /// <summary>
        /// The owner is always looked up among the parents; BlockeGetComponents stops only the
        /// collider lookup, which keeps a collider assigned by hand.
        /// </summary>
        public override void AutoGetComponents()
        {
            owner = this.FindFirstParentCompnent<Character>();

            if (BlockeGetComponents == false)
            {
                boxCollider2D = GetComponent<BoxCollider2D>();
            }
        }

        /// <summary>
        /// Forces the box into a trigger. With UseOwnerColliderRefrence, it copies the owner's box
        /// grown by 0.1 on each axis, e.g. an owner size of (0.67, 1.24) becomes (0.77, 1.34).
        /// </summary>
        public void Initialize()
        {
            if (boxCollider2D != null)
            {
                boxCollider2D.isTrigger = true;

                if (UseOwnerColliderRefrence)
                {
                    if (owner != null)
                    {
                        if (owner.boxCollider2D != null)
                        {
                            boxCollider2D.offset = owner.boxCollider2D.offset;
                            boxCollider2D.size = owner.boxCollider2D.size + Vector2.one * 0.1f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Circle test: clamps the circle center into the box to find the box's nearest point, then
        /// compares the squared distance with the squared radius. A center at (2, 0) against a box
        /// spanning x 0..1 gives a delta of 1, so radius 1 misses and 1.1 hits. A zero radius
        /// always misses.
        /// </summary>
        public bool CheckColliderInArea(Vector3 areaPosition, float radius)
        {
            if (ValueTypeEx.IsZero(radius))
            {
                return false;
            }

            if (boxCollider2D == null)
            {
                return false;
            }

            Vector3 offset = boxCollider2D.offset;
            Rect boundRect = CreateRect(position + offset, boxCollider2D.size);

            float closestX = Mathf.Clamp(areaPosition.x, boundRect.xMin, boundRect.xMax);
            float closestY = Mathf.Clamp(areaPosition.y, boundRect.yMin, boundRect.yMax);

            float deltaX = areaPosition.x - closestX;
            float deltaY = areaPosition.y - closestY;

            return (deltaX * deltaX + deltaY * deltaY) < (radius * radius);
        }

        public bool CompareCollider(Collider2D collider2D)
        {
            if (boxCollider2D != null)
            {
                return boxCollider2D.Equals(collider2D);
            }
            return false;
        }

        /// <summary>
        /// Box test using Rect.Overlaps, with both boxes centered on their positions; a zero-sized
        /// area never hits.
        /// </summary>
        public bool CheckColliderInArea(Vector3 areaPosition, Vector3 areaSize)
        {
            if (VectorEx.IsZero(areaSize))
            {
                return false;
            }

            if (boxCollider2D != null)
            {
                Vector3 offset = boxCollider2D.offset;
                Rect area = CreateRect(areaPosition, areaSize);
                Rect vitalArea = CreateRect(position + offset, boxCollider2D.size);
                return area.Overlaps(vitalArea);
            }

            return false;
        }

        /// <summary>
        /// Treats position as the center and shifts it by half the size to get the corner that Rect
        /// expects.
        /// </summary>
        private Rect CreateRect(Vector3 position, Vector3 size)
        {
            return new Rect(position - (size * 0.5f), size);
        }

        #region Collider

        /// <summary>
        /// Both preset loaders do nothing unless UseSit is set, so other vitals keep their authored
        /// shape.
        /// </summary>
        public void LoadNormalCollider()
        {
            if (UseSit)
            {
                if (boxCollider2D != null)
                {
                    boxCollider2D.size = normalColliderSize;
                    boxCollider2D.offset = normalColliderOffset;
                }
            }
        }

        public void LoadSitCollider()
        {
            if (UseSit)
            {
                if (boxCollider2D != null)
                {
                    boxCollider2D.size = sitColliderSize;
                    boxCollider2D.offset = sitColliderOffset;
                }
            }
        }

        public void SetColliderSize(Vector2 size)
        {
            if (boxCollider2D != null)
            {
                boxCollider2D.size = size;
            }
        }

        public void AddColliderSize(Vector2 size)
        {
            if (boxCollider2D != null)
            {
                boxCollider2D.size += size;
            }
        }

        public void SetColliderEnabled(bool value)
        {
            if (boxCollider2D != null)
            {
                boxCollider2D.enabled = value;
            }
        }

        #endregion // Collider
    }
}
