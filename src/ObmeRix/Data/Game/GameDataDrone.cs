/*
 * Stores owned drones by TID, each with a level, and which one is equipped in CurrentDrone, where
 * 0 means none. The first drone added is equipped automatically. Removing a drone, including by
 * downgrading it below level 1, clears the selection if it was equipped. Select and Deselect act
 * only on owned drones and send events. The reset and default methods leave only the Bit drone,
 * equipped.
 */
namespace ObmeRix.Data.Game
{
    using System.Collections.Generic;

    [System.Serializable]
    public class XDrone
    {
        public int TID;
        public int Level;

        /// <summary>
        /// Level is stored as given; Add always creates drones at level 1.
        /// </summary>
        public XDrone(int tid, int level)
        {
            TID = tid;
            Level = level;
        }
    }

    /// <summary>
    /// 드론 재화
    /// </summary>
    [System.Serializable]
    public class GameDataDrone
    {
        // 보유하고 있는 드론 목록
        public Dictionary<int, XDrone> MyDrones = new Dictionary<int, XDrone>();

        // 장착하고 있는 드론, TID
        public int CurrentDrone;


        public void Add(CharacterNames droneName)
        {
            Add(BitConvert.Enum32ToInt(droneName));
        }

        /// <summary>
        /// An already owned TID is left unchanged. No event is raised, even when this drone becomes
        /// the equipped one.
        /// </summary>
        public void Add(int droneTID)
        {
            // 이전에 획득하지 못한 경우에만
            if (ContainsKey(droneTID) == false)
            {
                // 보유하고있는 첫번째 드론인 경우
                if (MyDrones.Count == 0)
                {
                    // 장착 드론 설정
                    CurrentDrone = droneTID;
                }
                MyDrones.Add(droneTID, new XDrone(droneTID, 1));
            }
        }

        public void Remove(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                MyDrones.Remove(droneTID);
            }

            // 지워진 드론이 쓰고있는 드론이라면
            if (CurrentDrone == droneTID)
            {
                CurrentDrone = 0;
            }
        }

        public void Remove(CharacterNames droneName)
        {
            Remove(BitConvert.Enum32ToInt(droneName));
        }

        public void Clear()
        {
            MyDrones.Clear();
            CurrentDrone = 0;
        }

        // 특정 드론의 보유 여부를 판단합니다.
        public bool ContainsKey(int droneTID)
        {
            if (this.MyDrones == null || this.MyDrones.Count == 0)
            {
                return false;
            }
            return this.MyDrones.ContainsKey(droneTID);
        }

        public bool ContainsKey(CharacterNames droneName)
        {
            return ContainsKey(BitConvert.Enum32ToInt(droneName));
        }

        // TID로 드론을 찾습니다.
        public XDrone Find(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                return MyDrones[droneTID];
            }
            return null;
        }

        public XDrone Find(CharacterNames droneName)
        {
            return Find(BitConvert.Enum32ToInt(droneName));
        }

        public void Upgrade(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                // No upper limit is checked here.
                MyDrones[droneTID].Level += 1;
            }
        }

        public void Upgrade(CharacterNames droneName)
        {
            Upgrade(BitConvert.Enum32ToInt(droneName));
        }

        public void Downgrade(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                // Going from level 1 to 0 removes the drone, which also unequips it if selected.
                MyDrones[droneTID].Level -= 1;

                // 드론 레벨이 작아지면 제거해주기
                if (MyDrones[droneTID].Level < 1)
                {
                    Remove(droneTID);
                }
            }
        }

        public void Downgrade(CharacterNames droneName)
        {
            Downgrade(BitConvert.Enum32ToInt(droneName));
        }

        // 드론을 장착합니다.
        public void Select(CharacterNames droneName)
        {
            Select(BitConvert.Enum32ToInt(droneName));
        }

        public void Select(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                CurrentDrone = droneTID;
                GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_DRONE_SELECTED, droneTID);
            }
        }

        // 장착한 드론을 장착해제합니다.
        public void Deselect(int droneTID)
        {
            if (ContainsKey(droneTID))
            {
                // 장착한 드론인 경우
                if (CurrentDrone == droneTID)
                {
                    CurrentDrone = 0;
                    GlobalEvent<int>.Send(GlobalEventType.PLAYER_CHARACTER_DRONE_DESELECTED, droneTID);
                }
            }
        }

        #region 인게임 데이터

        public void RemoveIngameData()
        {
            // Clear empties the dictionary first, so the Add below cannot hit a duplicate key; the
            // result is Bit owned at level 1 and equipped.
            Clear();
            CurrentDrone = BitConvert.Enum32ToInt(CharacterNames.Bit);

            // 기본 드론
            var droneTID = BitConvert.Enum32ToInt(CharacterNames.Bit);
            XDrone drone = new XDrone(droneTID, 1);
            MyDrones.Add(droneTID, drone);
        }

        #endregion !인게임 데이터

        /// <summary>
        /// Starts with the Bit drone owned at level 1 and equipped.
        /// </summary>
        public static GameDataDrone CreateDefault()
        {
            GameDataDrone drone = new GameDataDrone();
            drone.MyDrones = new Dictionary<int, XDrone>();

            // 기본 드론
            var droneTID = BitConvert.Enum32ToInt(CharacterNames.Bit);
            XDrone my = new XDrone(droneTID, 1);
            drone.MyDrones.Add(droneTID, my);
            drone.CurrentDrone = droneTID;

            return drone;
        }
    }
}
