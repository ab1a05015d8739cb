/*
 * Keeps the player's dice rewards as a stack-like list. AddBuff pairs a buff with a debuff into
 * one XDice and appends it, and Remove drops only the most recent one. Each change is broadcast
 * through GlobalEvent.
 */
namespace ObmeRix.Data.Game
{
    using System.Collections.Generic;

    /// <summary>
    /// 주사위 보상 데이터
    /// </summary>
    [System.Serializable]
    public class GameDataDice
    {
        // 획득한 주사위 목록
        public List<XDice> Dices = new List<XDice>();


        // 보유하고있는 주사위 수
        public int Count {
            get {
                return Dices.Count;
            }
        }


        // 장착하고 있는 주사위를 추가합니다.
        public void AddBuff(int buffTID, int buffLv, int debuffTID, int debuffLv)
        {
            // 버프가 없는 경우 무시
            if (buffTID == 0)
            {
                // A zero buff TID adds no dice at all, but a zero debuff TID is still stored.
                return;
            }

            XDice dice = new XDice();
            dice.Buff = new XDiceBuff();
            dice.Buff.TID = buffTID;
            dice.Buff.Level = buffLv;

            dice.Debuff = new XDiceBuff();
            dice.Debuff.TID = debuffTID;
            dice.Debuff.Level = debuffLv;

            Dices.Add(dice);

            // The event fires after the append, so listeners already see the new dice in Dices and
            // in Count.
            GlobalEvent<XDice>.Send(GlobalEventType.PLAYER_DICE_ADDED, dice);
        }

        // 장착하고 있는 주사위를 제거합니다.
        public void Remove()
        {
            if (Dices.Count > 0)
            {
                XDice lastDice = Dices[Dices.Count - 1];
                // The removed event fires before RemoveAt, so listeners can still find the dice in
                // the list. On an empty list nothing is sent.
                GlobalEvent<XDice>.Send(GlobalEventType.PLAYER_DICE_REMOVED, lastDice);

                Dices.RemoveAt(Dices.Count - 1);
            }
        }


        public static GameDataDice CreateDefault()
        {
            GameDataDice data = new GameDataDice();
            data.Dices = new List<XDice>{};
            return data;
        }
    }
}
