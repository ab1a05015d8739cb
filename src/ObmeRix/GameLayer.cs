/*
 * Maps Unity layer indices to named constants and builds the matching bitmasks. Layer values are
 * indices from 0 to 31, and Mask values are the single bit for each index, so the two must not be
 * mixed up. The helpers convert GameMasks values to bitmasks, combine masks, test membership, and
 * set a GameObject's layer alone or across its whole child hierarchy.
 */
using UnityEngine;

namespace ObmeRix
{
    public static class GameLayer
    {
        public const int Default = 0;
        public const int Collision = 8;
        public const int NPC = 10;
        public const int Player = 11;
        public const int Monster = 12;
        public const int Projectile = 13;
        public const int MapObject = 14;
        public const int DropObject = 15;
        public const int Detectable = 16;
        public const int Attackable = 17;
        public const int Breakable = 18;

        public const int Background4 = 20;
        public const int Background3 = 21;
        public const int Background2 = 22;
        public const int Background1 = 23;

        public const int Foreground2 = 24;
        public const int Foreground1 = 25;
        public const int Summon = 26;

        /// <summary>
        /// Treats the GameMasks integer value as a layer index and returns its single bit. For
        /// example, a value of 12 gives 1 &lt;&lt; 12 = 4096. None is handled first and yields an
        /// empty mask rather than being shifted.
        /// </summary>
        public static LayerMask ConvertMask(GameMasks mask)
        {
            if (mask == GameMasks.None)
            {
                return 0;
            }

            return (1 << mask.ToInt());
        }

        public static void SetLayer(this GameObject obj, int newLayer)
        {
            if (null != obj)
            {
                obj.layer = newLayer;
            }
        }

        /// <summary>
        /// Depth-first walk: each child sets itself and then its own children. A null object stops
        /// the walk at that point.
        /// </summary>
        public static void SetLayerRecursively(this GameObject obj, int newLayer)
        {
            if (null != obj)
            {
                obj.layer = newLayer;

                foreach (Transform child in obj.transform)
                {
                    child.gameObject.SetLayerRecursively(newLayer);
                }
            }
        }

        /// <summary>
        /// Each constant is the bit for its layer index. For example, Player is 1 &lt;&lt; 11 =
        /// 2048, and Monster is 4096.
        /// </summary>
        public static class Mask
        {
            public const int Default = (1 << GameLayer.Default);
            public const int Collision = (1 << GameLayer.Collision);
            public const int NPC = (1 << GameLayer.NPC);
            public const int Player = (1 << GameLayer.Player);
            public const int Monster = (1 << GameLayer.Monster);
            public const int Projectile = (1 << GameLayer.Projectile);
            public const int MapObject = (1 << GameLayer.MapObject);
            public const int DropObject = (1 << GameLayer.DropObject);
            public const int Detectable = (1 << GameLayer.Detectable);
            public const int Attackable = (1 << GameLayer.Attackable);
            public const int Breakable = (1 << GameLayer.Breakable);

            public const int Background4 = (1 << GameLayer.Background4);
            public const int Background3 = (1 << GameLayer.Background3);
            public const int Background2 = (1 << GameLayer.Background2);
            public const int Background1 = (1 << GameLayer.Background1);

            public const int Foreground2 = (1 << GameLayer.Foreground2);
            public const int Foreground1 = (1 << GameLayer.Foreground1);
            public const int Summon = (1 << GameLayer.Summon);

            /// <summary>
            /// Combined masks. CollisionMonster is 256 | 4096 = 4352, so one raycast or overlap
            /// query can hit either layer.
            /// </summary>
            public const int CollisionMonster = Collision | Monster;
            public const int ProjectileMonster = Projectile | Monster;

            public static int ConcatMask(int layer1, int layer2)
            {
                return (layer1 | layer2);
            }

            /// <summary>
            /// An empty array gives 0. Each entry goes through ConvertMask, so None entries add
            /// nothing.
            /// </summary>
            public static int ConcatMask(GameMasks[] masks)
            {
                int layer = 0;
                int totalLayer = 0;

                for (int i = 0; i < masks.Length; ++i)
                {
                    layer = GameLayer.ConvertMask(masks[i]);
                    totalLayer |= layer;
                }

                return totalLayer;
            }

            /// <summary>
            /// Takes a layer index, not a mask, as its first argument. For example, IsInMask(12,
            /// CollisionMonster) is true because bit 12 is set in 4352.
            /// </summary>
            public static bool IsInMask(int layer, int layerMask)
            {
                return ((layerMask & (1 << layer)) != 0);
            }
        }
    }
}
