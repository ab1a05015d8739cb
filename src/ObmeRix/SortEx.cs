/*
 * In-place sort extensions for lists of audio data, gear, cores, GameObjects, characters and
 * vitals. Each public method skips null lists and lists too short to need sorting, then passes
 * List.Sort either a comparer object or a private Comparison method. List.Sort is unstable, so
 * items that compare equal may swap places. Every order here is ascending except gear and cores,
 * whose comparers put higher grades first.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;
namespace ObmeRix
{
    public static class SortEx
    {
        public static void SortAudioAssetData(this List<AudioAssetData> list)
        {
            if (null != list && list.Count > 1)
            {
                AudioAssetDataAlphabetComparer audioAssetDataAlphabetComparer =
                    new AudioAssetDataAlphabetComparer();
                list.Sort(audioAssetDataAlphabetComparer);
            }
        }

        /// <summary>
        /// Puts the highest grade first via AudioGearDataGradeComparer.
        /// </summary>
        public static void SortGearData(this List<GearData> list)
        {
            if (null != list && list.Count > 1)
            {
                AudioGearDataGradeComparer audioGearDataGradeComparer = new AudioGearDataGradeComparer();
                list.Sort(audioGearDataGradeComparer);
            }
        }

        /// <summary>
        /// Cores are also ordered by highest grade first.
        /// </summary>
        public static void SortCores(this List<XCore> list)
        {
            if (null != list && list.Count > 1)
            {
                AudioCoreInfoGradeComparer audioCoreInfoGradeComparer = new AudioCoreInfoGradeComparer();
                list.Sort(audioCoreInfoGradeComparer);
            }
        }

        public static void SortGameObject(this List<GameObject> list)
        {
            if (null != list && list.Count > 1)
            {
                GameObjectAlphabetComparer gameObjectAlphabetComparer = new GameObjectAlphabetComparer();
                list.Sort(gameObjectAlphabetComparer);
            }
        }

        /// <summary>
        /// Puts the vital nearest to origin first. The origin is fixed inside the comparer.
        /// </summary>
        public static void SortByDistance(this List<Vital> list, Vector3 origin)
        {
            if (null != list && list.Count > 1)
            {
                VitalDistanceComparer vitalDistanceComparer = new VitalDistanceComparer(origin);
                list.Sort(vitalDistanceComparer);
            }
        }

        public static void SortByDistance(this List<Character> list, Vector3 origin)
        {
            if (null != list && list.Count > 1)
            {
                CharacterDistanceComparer characterDistanceComparer = new CharacterDistanceComparer(origin);
                list.Sort(characterDistanceComparer);
            }
        }

        /// <summary>
        /// Puts the smallest DistanceFromGround first.
        /// </summary>
        public static void SortMonsterByDistanceFromGround(this List<Character> list)
        {
            if (null != list && list.Count > 1)
            {
                list.Sort(ComparisonDistanceFromGround);
            }
        }

        /// <summary>
        /// Reads DistanceFromGround directly, so every entry must be non-null.
        /// </summary>
        private static int ComparisonDistanceFromGround(Character a, Character b)
        {
            return a.DistanceFromGround.CompareTo(b.DistanceFromGround);
        }
        /// <summary>
        /// Orders vitals by the integer value of their owner's character type, lowest first.
        /// </summary>
        public static void SortMonsterByCharacterType(this List<Vital> list)
        {
            if (null != list && list.Count > 1)
            {
                list.Sort(ComparisonCharacterType);
            }
        }

        /// <summary>
        /// This Character overload is chosen by overload resolution and compares each character's
        /// own Type.
        /// </summary>
        public static void SortMonsterByCharacterType(this List<Character> list)
        {
            if (null != list && list.Count > 1)
            {
                list.Sort(ComparisonCharacterType);
            }
        }

        /// <summary>
        /// The pair compares as equal when either vital or its Owner is null.
        /// </summary>
        private static int ComparisonCharacterType(Vital a, Vital b)
        {
            if (null != a && null != a.Owner && null != b && null != b.Owner)
            {
                int aCharacterType = BitConvert.Enum32ToInt(a.Owner.Type);
                int bCharacterType = BitConvert.Enum32ToInt(b.Owner.Type);
                if (aCharacterType > bCharacterType)
                {
                    return 1;
                }

                if (aCharacterType < bCharacterType)
                {
                    return -1;
                }
            }

            return 0;
        }

        private static int ComparisonCharacterType(Character a, Character b)
        {
            if (null != a && null != b)
            {
                int aCharacterType = BitConvert.Enum32ToInt(a.Type);
                int bCharacterType = BitConvert.Enum32ToInt(b.Type);
                if (aCharacterType > bCharacterType)
                {
                    return 1;
                }

                if (aCharacterType < bCharacterType)
                {
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Puts the weakest first: the lowest health plus barrier goes to the front.
        /// </summary>
        public static void SortMonsterByRemainingHealth(this List<Character> list)
        {
            if (null != list && 0 < list.Count)
            {
                list.Sort(ComparisonRemainingHealth);
            }
        }

        /// <summary>
        /// Barrier counts as health here. Example: health 30 with barrier 20 totals 50, which sorts
        /// after health 45 with no barrier.
        /// </summary>
        private static int ComparisonRemainingHealth(Character a, Character b)
        {
            if (null != a && null != b)
            {
                // Reads MyVital without checking it, so each character needs a vital.
                int health_a = a.MyVital.CurrentHealth + a.MyVital.CurrentBarrier;
                int health_b = b.MyVital.CurrentHealth + b.MyVital.CurrentBarrier;
                if (health_a > health_b)
                {
                    return 1;
                }

                if (health_a < health_b)
                {
                    return -1;
                }

                return 0;
            }

            return 0;
        }

        public static void SortMonsterByRemainingHealth(this List<Vital> list)
        {
            if (null != list && 0 < list.Count)
            {
                list.Sort(ComparisonRemainingHealth);
            }
        }

        /// <summary>
        /// Applies the same rule to vitals directly, summing CurrentHealth and CurrentBarrier.
        /// </summary>
        private static int ComparisonRemainingHealth(Vital a, Vital b)
        {
            if (null != a && null != b)
            {
                int health_a = a.CurrentHealth + a.CurrentBarrier;
                int health_b = b.CurrentHealth + b.CurrentBarrier;
                if (health_a > health_b)
                {
                    return 1;
                }

                if (health_a < health_b)
                {
                    return -1;
                }

                return 0;
            }

            return 0;
        }
    }
}
