/*
 * A second operation on a MultishopGearBox that rerolls its candidate gear list a limited number
 * of times. The allowance comes from the player's RefreshGearList stat. The remaining count and
 * the last reroll's gear names are saved in GamePrefs, and are read back when the player character
 * spawns. Each reroll picks one or three names from the owner's gacha kind and broken flag, hands
 * them to the owner, saves them and lowers the saved count.
 */
using UnityEngine;

namespace ObmeRix
{
    public class GearListChanger : MapObjectSecondOperation
    {
        public MultishopGearBox Owner;

        /// <summary>
        /// Filled from the saved result keys by LoadRefreshedGears, which clears it first.
        /// </summary>
        private System.Collections.Generic.List<GearNames> _pickedGearNames = new System.Collections.Generic.List<GearNames>();

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<MultishopGearBox>();
        }

        protected override void OnDisabled()
        {
            base.OnDisabled();

            // 리롤 아이템 습득 초기화는 매우 예외적으로 처리
            // 사운드 인보크가 돌고있기 때문에 오브젝트를 파괴해 오류가 발생할 수 있음
            UnregisterRefreshGearList();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
        }

        protected void OnPlayerCharacterSpawned()
        {
            this.SetWhetherToLockSecondOperation();
            this.LoadRefreshedGears();
        }

        public override bool TrySpawnInteraction()
        {
            // The reroll prompt appears only after the owner has been operated and while rerolls
            // remain.
            if (this.Owner.IsOperated)
            {
                int num = this.LoadRefreshGearListCount();
                if (num > 0 && base.TrySpawnInteraction())
                {
                    this.RefreshSecondInteractionValue();
                    return true;
                }
            }
            return false;
        }

        public override void Lock()
        {
            base.Lock();
            if (this.Owner != null)
            {
                // Locking also removes the owner's second interaction prompt.
                this.Owner.DespawnSecondInteraction();
            }
        }

        public override bool TryOperate(Character character)
        {
            return this.LoadRefreshGearListCount() > 0 && base.TryOperate(character);
        }

        public override void Operate()
        {
            base.Operate();

            GearNames[] candidateGearNames = GearEx.PickGearNames(this.GetCandidatesCount(), Owner.GachaName, Owner.IsBroken);

            Owner.SetCandidates(candidateGearNames);

            this.RegisterRefreshedGearType(candidateGearNames);
            int num = this.LoadRefreshGearListCount();
            // The count is read before this use and stored one lower, so 2 becomes 1. The new
            // value is then sent to the owner's display.
            this.RegisterRefreshGearListCount(num - 1);
            if (num <= 0)
            {
                this.Lock();
            }
            this.RefreshSecondInteractionValue();
        }

        private void SetWhetherToLockSecondOperation()
        {
            // Locks when no rerolls remain or the owner is already operated, and unlocks
            // otherwise.
            if (this.LoadRefreshGearListCount() == 0)
            {
                this.Lock();
                return;
            }
            if (this.Owner.IsOperated)
            {
                this.Lock();
                return;
            }
            this.Unlock();
        }

        private void LoadRefreshedGears()
        {
            this._pickedGearNames.Clear();
            // Keys are read in order and missing ones are skipped, so one saved result gives a
            // one-element list.
            if (GamePrefs.HasKey("RefreshGearListResult1"))
            {
                GearNames item = BitConvert.IntToEnum32<GearNames>(GamePrefs.GetInt("RefreshGearListResult1", 0));
                this._pickedGearNames.Add(item);
            }
            if (GamePrefs.HasKey("RefreshGearListResult2"))
            {
                GearNames item2 = BitConvert.IntToEnum32<GearNames>(GamePrefs.GetInt("RefreshGearListResult2", 0));
                this._pickedGearNames.Add(item2);
            }
            if (GamePrefs.HasKey("RefreshGearListResult3"))
            {
                GearNames item3 = BitConvert.IntToEnum32<GearNames>(GamePrefs.GetInt("RefreshGearListResult3", 0));
                this._pickedGearNames.Add(item3);
            }
        }

        // 기어 리스트 새로고침
        private int LoadRefreshGearListCount()
        {
            int num = StatEx.FindPlayerValueToInt(StatNames.RefreshGearList);
            // A stat of zero or less is returned as is, even when a saved count exists. Otherwise
            // a saved count overrides the stat: for example, a stat of 3 with a saved 1 gives 1.
            if (num > 0 && GamePrefs.HasKey("RefreshGearListCount"))
            {
                num = GamePrefs.GetInt("RefreshGearListCount", 0);
            }
            return num;
        }

        public void RefreshSecondInteractionValue()
        {
            int num = this.LoadRefreshGearListCount();
            this.Owner.SetSecondInteractionValue(num);
        }

        private void RegisterRefreshedGearType(GearNames[] gears)
        {
            for (int i = 0; i < gears.Length; i++)
            {
                // Keys are numbered from 1. A one-name array writes only RefreshGearListResult1
                // and leaves any saved second and third results as they are.
                string text = string.Format("RefreshGearListResult{0}", i + 1);
                GamePrefs.SetInt(text, BitConvert.Enum32ToInt(gears[i]));
                GamePrefs.AddLocalKey(text);
            }
        }

        private void RegisterRefreshGearListCount(int statValue)
        {
            GamePrefs.SetInt("RefreshGearListCount", statValue);
            // UnregisterRefreshGearList deletes only the three result keys, so this count stays
            // saved.
            GamePrefs.AddLocalKey("RefreshGearListCount");
        }

        private void UnregisterRefreshGearList()
        {
            GamePrefs.Delete("RefreshGearListResult1");
            GamePrefs.Delete("RefreshGearListResult2");
            GamePrefs.Delete("RefreshGearListResult3");
        }

        private int GetCandidatesCount()
        {
            if (this.Owner.IsSolo)
            {
                // One candidate for a solo owner, three otherwise.
                return 1;
            }
            return 3;
        }

        private GearNames[] PickBrokenCandidates(int candidateCount)
        {
            GearNames[] result;
            // Picks from a deck limited to Broken-type gears and returns the names through the out
            // parameter.
            new GearDeck
            {
                GearType = GearTypes.Broken
            }.PickCandidateNames(candidateCount, out result);
            return result;
        }

        private GearNames[] PickCandidates(int candidateCount)
        {
            GearNames[] result;
            // Picks Gear-type names limited to the grade of the owner's gacha kind.
            new GearDeck
            {
                GearType = GearTypes.Gear,
                GradeName = Owner.GachaName.GachaGrade()
            }.PickCandidateNames(candidateCount, out result);
            return result;
        }

    }
}
