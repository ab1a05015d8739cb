using System;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    [Serializable]
    public class ForceVelocityData : IData<int>
    {
        /// <summary>
        /// TID is not authored. ParseData derives it from Name so that GetKey matches the enum
        /// value.
        /// </summary>
        public int TID;
        public FVNames Name;
        public Vector2 ForceVelocity;                   // 초당 이동 속도 (가로는 FV 방향으로 바뀜)
        public float Duration;                          // 유지 시간
        /// <summary>
        /// Priority decides which FV may replace the current one, and 0 means a jump can cancel it.
        /// </summary>
        public int Priority;                            // 우선순위 (낮은 FV는 높은 FV를 덮지 못함, 0: 점프로 취소 가능)
        public FVSubjects Subject;                      // 자신의 행동(Owner) / 공격을 받아서(Target)
        public bool UseInputDirection;                  // 방향 입력으로 좌우를 바꿀 수 있음
        public bool UseGravity;                         // 세로 속도는 시작할 때만 주고 중력을 받음
        public bool IgnoreCharacterInAir;               // 공중의 캐릭터에는 적용하지 않음
        public bool IsDamage;                           // 피해로 인한 FV
        public bool IsPiercing;                         // 피해 FV 막기 상태를 무시함
        public bool DirectionalFacing;
        public bool ReverseDirectionalFacing;
        public BuffNames Buff;
        public CharacterTrailNames Trail;

        public int GetKey()
        {
            return TID;
        }

        public void ParseData()
        {
            TID = Name.Enum32ToInt();
        }

        /// <summary>
        /// Returns a shallow copy, so each use gets its own instance rather than the shared table
        /// entry.
        /// </summary>
        public ForceVelocityData Clone()
        {
            return (ForceVelocityData)MemberwiseClone();
        }
    }
}
