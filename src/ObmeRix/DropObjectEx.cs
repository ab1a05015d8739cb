/*
 * Maps stages to the treasure-box drop objects placed in them, spawns visual drop objects for
 * currencies and items, and sums the stat bonuses that apply to currency dropped by a character.
 * The stage lookup is a plain switch. Spawning builds a prefab name from an enum name and hands
 * each object, with its value, to ResourcesManager.SpawnDropObject. Gems are grouped so that at
 * most five objects appear, and any remainder is credited straight into GameApp.data.currency. The
 * two bonus helpers read character and player stats through StatEx and only return the sum without
 * applying it.
 */
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 드랍 오브젝트 활용 유틸
    /// </summary>
    public static class DropObjectEx
    {
        /// <summary>
        /// 스테이지에 배치된 드랍 오브젝트들 확인
        /// </summary>
        public static DropObjectNames[] ConvertDropObject(this StageNames stageName)
        {
            // Each stage maps to four treasure boxes, one each for Gem, Coin, Rose and Chip, from
            // the set numbered after its chapter and stage. Lettered variants share their base
            // stage's set, and every call builds a new array.
            switch (stageName)
            {
                case StageNames.Stage_01_01:
                    return new[]
                    {
                        DropObjectNames.TreasureBox101Gem,
                        DropObjectNames.TreasureBox101Coin,
                        DropObjectNames.TreasureBox101Rose,
                        DropObjectNames.TreasureBox101Chip
                    };
                case StageNames.Stage_01_02:
                case StageNames.Stage01_02_A:
                case StageNames.Stage01_02_B:
                case StageNames.Stage01_02_C:
                case StageNames.Stage01_02_D:
                case StageNames.Stage01_02_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox102Gem,
                        DropObjectNames.TreasureBox102Coin,
                        DropObjectNames.TreasureBox102Rose,
                        DropObjectNames.TreasureBox102Chip
                    };
                case StageNames.Stage_01_03:
                case StageNames.Stage01_03_A:
                case StageNames.Stage01_03_B:
                case StageNames.Stage01_03_C:
                case StageNames.Stage01_03_D:
                case StageNames.Stage01_03_E:
                case StageNames.Stage01_03_F:
                    return new[]
                    {
                        DropObjectNames.TreasureBox103Gem,
                        DropObjectNames.TreasureBox103Coin,
                        DropObjectNames.TreasureBox103Rose,
                        DropObjectNames.TreasureBox103Chip
                    };
                // Stage_01_04 and the chapter-one mid-boss stage share the 104 set.
                case StageNames.Stage_01_04:
                case StageNames.Stage_01_MidBoss:
                    return new[]
                    {
                        DropObjectNames.TreasureBox104Gem,
                        DropObjectNames.TreasureBox104Coin,
                        DropObjectNames.TreasureBox104Rose,
                        DropObjectNames.TreasureBox104Chip
                    };
                // Stage_01_05 has no set of its own and uses the 106 set, just as Stage_02_05 uses
                // the 206 set further down.
                case StageNames.Stage_01_05:
                case StageNames.Stage_01_06:
                case StageNames.Stage01_06_A:
                case StageNames.Stage01_06_B:
                case StageNames.Stage01_06_C:
                case StageNames.Stage01_06_D:
                case StageNames.Stage01_06_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox106Gem,
                        DropObjectNames.TreasureBox106Coin,
                        DropObjectNames.TreasureBox106Rose,
                        DropObjectNames.TreasureBox106Chip
                    };
                // Stage_01_07 and Stage_01_08 share the 107 set. Chapter two groups its 07 and 08
                // stages the same way.
                case StageNames.Stage_01_07:
                case StageNames.Stage_01_08:
                case StageNames.Stage01_07_A:
                case StageNames.Stage01_07_B:
                case StageNames.Stage01_07_C:
                case StageNames.Stage01_07_D:
                case StageNames.Stage01_07_E:
                case StageNames.Stage01_07_F:
                    return new[]
                    {
                        DropObjectNames.TreasureBox107Gem,
                        DropObjectNames.TreasureBox107Coin,
                        DropObjectNames.TreasureBox107Rose,
                        DropObjectNames.TreasureBox107Chip
                    };
                // Chapter two follows the same pattern with its own 2xx sets.
                case StageNames.Stage_02_01:
                    return new[]
                    {
                        DropObjectNames.TreasureBox201Gem,
                        DropObjectNames.TreasureBox201Coin,
                        DropObjectNames.TreasureBox201Rose,
                        DropObjectNames.TreasureBox201Chip
                    };
                case StageNames.Stage_02_02:
                case StageNames.Stage02_02_A:
                case StageNames.Stage02_02_B:
                case StageNames.Stage02_02_C:
                case StageNames.Stage02_02_D:
                case StageNames.Stage02_02_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox202Gem,
                        DropObjectNames.TreasureBox202Coin,
                        DropObjectNames.TreasureBox202Rose,
                        DropObjectNames.TreasureBox202Chip
                    };
                case StageNames.Stage_02_03:
                case StageNames.Stage02_03_A:
                case StageNames.Stage02_03_B:
                case StageNames.Stage02_03_C:
                case StageNames.Stage02_03_D:
                case StageNames.Stage02_03_E:
                case StageNames.Stage02_03_F:
                    return new[]
                    {
                        DropObjectNames.TreasureBox203Gem,
                        DropObjectNames.TreasureBox203Coin,
                        DropObjectNames.TreasureBox203Rose,
                        DropObjectNames.TreasureBox203Chip
                    };
                // Stage_02_04 maps only itself, unlike the chapter-one fourth stage, which also
                // covers the mid-boss stage.
                case StageNames.Stage_02_04:
                    return new[]
                    {
                        DropObjectNames.TreasureBox204Gem,
                        DropObjectNames.TreasureBox204Coin,
                        DropObjectNames.TreasureBox204Rose,
                        DropObjectNames.TreasureBox204Chip
                    };
                case StageNames.Stage_02_05:
                case StageNames.Stage_02_06:
                case StageNames.Stage02_06_A:
                case StageNames.Stage02_06_B:
                case StageNames.Stage02_06_C:
                case StageNames.Stage02_06_D:
                case StageNames.Stage02_06_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox206Gem,
                        DropObjectNames.TreasureBox206Coin,
                        DropObjectNames.TreasureBox206Rose,
                        DropObjectNames.TreasureBox206Chip
                    };
                case StageNames.Stage_02_07:
                case StageNames.Stage_02_08:
                case StageNames.Stage02_07_A:
                case StageNames.Stage02_07_B:
                case StageNames.Stage02_07_C:
                case StageNames.Stage02_07_D:
                case StageNames.Stage02_07_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox207Gem,
                        DropObjectNames.TreasureBox207Coin,
                        DropObjectNames.TreasureBox207Rose,
                        DropObjectNames.TreasureBox207Chip
                    };
                // Chapter three has sets for its first four stages only, and each listed variant
                // uses its base stage's set.
                case StageNames.Stage_03_01:
                    return new[]
                    {
                        DropObjectNames.TreasureBox301Gem,
                        DropObjectNames.TreasureBox301Coin,
                        DropObjectNames.TreasureBox301Rose,
                        DropObjectNames.TreasureBox301Chip
                    };
                case StageNames.Stage_03_02:
                case StageNames.Stage03_02_A:
                case StageNames.Stage03_02_B:
                case StageNames.Stage03_02_C:
                case StageNames.Stage03_02_D:
                case StageNames.Stage03_02_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox302Gem,
                        DropObjectNames.TreasureBox302Coin,
                        DropObjectNames.TreasureBox302Rose,
                        DropObjectNames.TreasureBox302Chip
                    };
                case StageNames.Stage_03_03:
                case StageNames.Stage03_03_A:
                case StageNames.Stage03_03_B:
                case StageNames.Stage03_03_C:
                case StageNames.Stage03_03_D:
                case StageNames.Stage03_03_E:
                    return new[]
                    {
                        DropObjectNames.TreasureBox303Gem,
                        DropObjectNames.TreasureBox303Coin,
                        DropObjectNames.TreasureBox303Rose,
                        DropObjectNames.TreasureBox303Chip
                    };
                case StageNames.Stage_03_04:
                    return new[]
                    {
                        DropObjectNames.TreasureBox304Gem,
                        DropObjectNames.TreasureBox304Coin,
                        DropObjectNames.TreasureBox304Rose,
                        DropObjectNames.TreasureBox304Chip
                    };
            }
            // Any stage not listed gets null, so callers must handle a stage that has no set.
            return null;
        }

        /// <summary>
        /// 획득한 재화를 전투화면에 비주얼로 표출한다.
        /// </summary>
        public static void SpawnCurrency(int spawnCount, int value, CurrencyNames currencyName, Vector3 spawnPosition)
        {
            // None spawns nothing and credits nothing.
            if (currencyName == CurrencyNames.None)
            {
                return;
            }

            // Gems are spawned by total amount. spawnCount times value is passed as one count, so
            // 3 drops worth 4 each become a total of 12, which is then split across at most five
            // objects.
            if (currencyName == CurrencyNames.Gem)
            {
                SpawnCurrencyGem(spawnCount * value, spawnPosition);
                return;
            }

            // Every other currency spawns spawnCount separate objects, each carrying value.
            SpawnCurrencyNotGem(spawnCount, value, currencyName, spawnPosition);
        }

        /// <summary>
        /// Shows at most five gem objects for any total. Up to a total of 5, each object is worth
        /// 1. Above 5, each of the five objects is worth floor(total × 0.2) and the leftover is
        /// credited directly. For example, a total of 13 gives five objects of 2 (10) and adds 3 to
        /// the balance, while a total of 6 gives five objects of 1 and adds 1.
        /// </summary>
        private static void SpawnCurrencyGem(int spawnCount, Vector3 spawnPosition)
        {
            string prefabName = string.Format("dropobject_gem");
            int valueForOne = 1;
            int bonusGem = 0;
            if (spawnCount > 5)
            {
                valueForOne = Mathf.FloorToInt(spawnCount * 0.2f);
                bonusGem = spawnCount - (valueForOne * 5);
            }

            int cntDrop = 0;
            for (int i = 0; i < spawnCount; i++)
            {
                if (cntDrop < 5)
                {
                    // Each call spawns one object at the same spawnPosition carrying valueForOne.
                    ResourcesManager.SpawnDropObject(prefabName, spawnPosition, valueForOne);
                    cntDrop++;
                }
                else
                {
                    // Reached only on the sixth pass, when the total exceeds 5. The leftover skips
                    // the visual and goes straight to the gem balance, and the method returns at
                    // once so the leftover is credited only once.
                    if (bonusGem > 0)
                    {
                        GameApp.data.currency.Add(CurrencyNames.Gem, bonusGem);
                    }

                    return;
                }
            }
        }

        private static void SpawnCurrencyNotGem(int spawnCount, int value, CurrencyNames currencyName, Vector3 spawnPosition)
        {
            // The prefab name is the lowercased enum name, so Coin gives "dropobject_coin", and
            // each currency needs a prefab with that name.
            string prefabName = string.Format("dropobject_{0}", currencyName.ToString().ToLower());
            for (int i = 0; i < spawnCount; i++)
            {
                ResourcesManager.SpawnDropObject(prefabName, spawnPosition, value);
            }
        }

        // 일반 아이템 스폰(무게를 가지고 날아간다.)
        public static void SpawnNotCurrency(int spawnCount, int value, DropObjectTypes dropObjectType, Vector3 spawnPosition)
        {
            // Uses the same naming scheme, built from the DropObjectTypes name, and None spawns
            // nothing. Each of the spawnCount objects carries the full value.
            if (dropObjectType == DropObjectTypes.None)
            {
                return;
            }

            string prefabName = string.Format("dropobject_{0}", dropObjectType.ToString().ToLower());
            for (int i = 0; i < spawnCount; i++)
            {
                ResourcesManager.SpawnDropObject(prefabName, spawnPosition, value);
            }
        }

        /// <summary>
        /// 최종 재화 획득량 증가율 합
        /// </summary>
        public static float GetAdditionalValueRate(CurrencyNames currencyName, Character owner)
        {
            // Sums the positive stat bonuses for gem or rose drops from owner. Zero or negative
            // stats add nothing, and other currencies or a null owner give 0. For example, a gem
            // acquisition stat of 0.1, an owner gem drop stat of 0.05 and a boss bonus of 0.2 on a
            // Boss owner add up to 0.35.
            float valueRate = 0f;

            if (owner != null)
            {
                // 보석 획득량만큼 최종 보석 획득량을 높인다.
                if (currencyName == CurrencyNames.Gem)
                {
                    // [퍼스널 스탯] 보석 획득량
                    var playerAmount = StatEx.FindPlayerValue(StatNames.GemAcquisition);
                    if (playerAmount > 0)
                    {
                        valueRate += playerAmount;
                    }

                    // [퍼스널 스탯] 몬스터로부터 추가로 획득하는 보석%
                    var ownerDropAmount = StatEx.FindValue(StatNames.AmountOfGemDropped, owner);
                    if (ownerDropAmount > 0)
                    {
                        valueRate += ownerDropAmount;
                    }

                    // 보스일 경우, 보스에게서 추가로 획득한 보석%
                    if (owner.Type == CharacterTypes.MidBoss || owner.Type == CharacterTypes.Boss)
                    {
                        // The boss bonus needs both a MidBoss or Boss owner and an existing player
                        // character.
                        if (CharacterManager.playerCharacter != null)
                        {
                            // [퍼스널 스탯] 보스에게서 획득하는 보석%
                            var getBossAmount = StatEx.FindPlayerValue(StatNames.AmountOfGemDroppedFromBoss);
                            if (getBossAmount > 0)
                            {
                                valueRate += getBossAmount;
                            }
                        }
                    }
                }
                else if (currencyName == CurrencyNames.Rose)
                {
                    // 몬스터로부터 추가로 획득하는 장미%
                    var ownerDropAmount = StatEx.FindValue(StatNames.AmountOfRoseDropped, owner);
                    // Rose has no player-wide acquisition stat here, only the owner's drop stat
                    // and the boss bonus.
                    if (ownerDropAmount > 0)
                    {
                        valueRate += ownerDropAmount;
                    }

                    if (owner.Type == CharacterTypes.MidBoss || owner.Type == CharacterTypes.Boss)
                    {
                        if (CharacterManager.playerCharacter != null)
                        {
                            // [퍼스널 스탯] 보스에게서 획득하는 장미%
                            var getBossAmount = StatEx.FindPlayerValue(StatNames.AmountOfRoseDroppedFromBoss);
                            if (getBossAmount > 0)
                            {
                                valueRate += getBossAmount;
                            }
                        }
                    }
                }
            }

            return valueRate;
        }

        /// <summary>
        /// 최종 재화 획득 가중치 합
        /// </summary>
        public static int GetAdditionalFixedValue(CurrencyNames currencyName, Character owner)
        {
            // Returns a fixed extra amount for Coin, Cube or Chip, each read as an int from one
            // owner stat. Non-positive stats and every other currency, Gem and Rose included, give
            // 0. Unlike GetAdditionalValueRate, no player stat is read.
            int fixedValue = 0;

            if (owner != null)
            {
                // 코인
                if (currencyName == CurrencyNames.Coin)
                {
                    var fixedCoin = StatEx.FindValueToInt(StatNames.FixedAmountOfCoinDropped, owner);
                    if (fixedCoin > 0) fixedValue += fixedCoin;
                }
                // 큐브
                else if (currencyName == CurrencyNames.Cube)
                {
                    var fixedCube = StatEx.FindValueToInt(StatNames.FixedAmountOfCubeDropped, owner);
                    if (fixedCube > 0) fixedValue += fixedCube;
                }
                // 칩
                else if (currencyName == CurrencyNames.Chip)
                {
                    var fixedChip = StatEx.FindValueToInt(StatNames.FixedAmountOfChipDropped, owner);
                    if (fixedChip > 0) fixedValue += fixedChip;
                }
            }

            return fixedValue;
        }
    }
}
