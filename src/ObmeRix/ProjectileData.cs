/*
 * Holds one projectile's table row: launch counts and timing, angle and point layout, detection,
 * chaining and collision settings. After a loader fills the public fields, ParseData derives TID
 * from Name and turns the raw DetectCharacter_ string into the DetectCharacter array. GetKey
 * returns that TID, so a key read before ParseData is whatever TID was deserialized.
 * GetPrefabNameWithCoreType picks a core-specific prefab variant only when that asset exists, and
 * Clone returns a copy whose arrays are independent of the source.
 */
using System;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    [Serializable]
    public class ProjectileData : IData<int>
    {
        public int TID;
        public ProjectileNames Name;
        public string PrefabName;

        // 발사
        public ProjectileLaunchTypes LaunchType;
        public ProjectileMotionTypes MotionType;
        public ProjectileMotionTypes MotionType2;
        public ProjectileSpawnOffsets SpawnOffset;
        public int Times;                               // 발사 횟수
        public int CountAtTime;                         // 한 번에 발사하는 개수
        /// <summary>
        /// These start as empty arrays rather than null, so a row that never sets them still has
        /// Length 0.
        /// </summary>
        public int[] AddTimes = new int[0];             // 레벨에 따른 추가 발사 횟수
        public int[] AddCountAtTime = new int[0];       // 레벨에 따른 추가 개수
        public float Interval;
        public bool IsLinkedToOwner;
        public bool ForceReturn;

        // 각도
        public AngleApplications AngleApplication;
        public float Angle;
        public float AngleInterval;
        public float MaxAngle;
        public float SymmetryAngle;

        // 위치
        public ObjectAlignments PointAlignments;
        public float PointsInterval;
        public float BoxWidth;
        public float BoxHeight;

        // 탐지
        public DetectTypes DetectType;
        public DetectAreaTypes DetectAreaType;
        public DetectPriorityTypes DetectPriority;
        public Vector2 DetectAreaOffset;
        public Vector2 DetectBoxSize;
        public float DetectMinDistance;
        public float DetectDistance;
        public float DetectAngle;
        public bool IgnoreDetectSelf;
        /// <summary>
        /// Starts as a one-element array; ParseData replaces it and passes another one-element
        /// array as the fallback argument to ToEnumArray.
        /// </summary>
        public CharacterTypes[] DetectCharacter = new CharacterTypes[1];
        public TargetSelections HomingTarget;

        // 연쇄
        public bool IsFirstChain;
        public bool IsAnotherChain;
        public int ChainCount;
        public RegisterTargetTypes RegisterTargetType;

        // 충돌
        public GameMasks[] CollisionLayer = new GameMasks[1];
        public Directions RaycastDirection = Directions.None;
        public float RaycastDistance;

        // 로더에서 읽고 파싱하는 문자열 (Convert Property)
        public string DetectCharacter_;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            // TID is derived from the Name enum rather than read from the row, so two rows with
            // the same Name share a key.
            TID = Name.Enum32ToInt();
            DetectCharacter = DataConverter.ToEnumArray<CharacterTypes>(DetectCharacter_, new CharacterTypes[1]);
        }

        /// <summary>
        /// 코어 속성에 따른 프리팹 이름 (PrefabName_electric 형식). 해당 속성의 프리팹이 없다면 기본 프리팹 이름.
        /// </summary>
        public string GetPrefabNameWithCoreType(CoreTypes coreType)
        {
            // A None core or an empty PrefabName skips the asset lookup and returns PrefabName
            // unchanged, even when it is null or empty.
            if (coreType == CoreTypes.None || string.IsNullOrEmpty(PrefabName))
            {
                return PrefabName;
            }

            // For example, PrefabName "arrow" with a core type whose ToString is "Ice" gives
            // "arrow_ice"; that name is returned only if AssetManager has the prefab.
            string prefabName = string.Format("{0}_{1}", PrefabName, coreType.ToString().ToLower());
            if (AssetManager.ContainsPrefab(prefabName))
            {
                return prefabName;
            }

            return PrefabName;
        }

        public ProjectileData Clone()
        {
            // MemberwiseClone copies value fields and string references but shares array
            // references, so each array is cloned below; a null array stays null through ?.
            // instead of throwing.
            ProjectileData clone = (ProjectileData)MemberwiseClone();
            clone.AddTimes = (int[])AddTimes?.Clone();
            clone.AddCountAtTime = (int[])AddCountAtTime?.Clone();
            clone.DetectCharacter = (CharacterTypes[])DetectCharacter?.Clone();
            clone.CollisionLayer = (GameMasks[])CollisionLayer?.Clone();
            return clone;
        }
    }
}
