/*
 * Each table lives in a static field that stays null until its private property is first read.
 * That getter calls Load, which reads Resources/Data/<name>.json, runs ParseData on every row and
 * indexes it in a Table. Public lookups turn an enum name into its int key, go through Find, and
 * return either a Clone of the cached row or a new empty object, so callers never hold the cached
 * instances. List methods walk Rows in file order and clone each match, and TID overloads convert
 * back to the enum and reuse the name-based lookup.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ObmeRix.Data
{
    /// <summary>
    /// 게임 데이터 테이블 (Resources/Data/*.json)을 읽고 복제본을 돌려주는 관리자.
    /// 테이블은 처음 찾을 때 한 번 읽습니다. 찾는 값이 없으면 오류를 출력하고 빈 데이터를 돌려줍니다.
    /// </summary>
    public static class JsonDataManager
    {
        /// <summary>
        /// Combined with the table name this gives a Resources path, for example "Buff" becomes
        /// Data/Buff, with no file extension, as Resources.Load expects.
        /// </summary>
        private const string kTablePathFormat = "Data/{0}";
        /// <summary>
        /// A lookup whose enum prints as this text returns null without logging, so asking for the
        /// None entry is not treated as an error.
        /// </summary>
        private const string kNoneName = "None";

        /// <summary>
        /// Each field is null until its table is first read. After that it holds that table for the
        /// rest of the run, even if loading failed and the table is empty.
        /// </summary>
        private static Table<int, BuffData> _buffs;
        private static Table<int, CharacterData> _characters;
        private static Table<int, CharacterTraitData> _characterTraits;
        private static Table<int, ColorData> _colors;
        private static Table<int, CoreData> _cores;
        private static Table<int, DroneData> _drones;
        private static Table<int, DropObjectData> _dropObjects;
        private static Table<int, ForceVelocityData> _forceVelocities;
        private static Table<int, GachaData> _gachas;
        private static Table<int, GameConstantData> _gameConstants;
        private static Table<int, GearData> _gears;
        private static Table<int, PassiveData> _passives;
        private static Table<int, ProjectileData> _projectiles;
        private static Table<int, RiskLevelData> _riskLevels;
        private static Table<int, RiskTraitData> _riskTraits;
        private static Table<int, StackData> _stacks;
        private static Table<int, StatData> _stats;
        private static Table<string, StringData> _strings;
        private static Table<int, TalkStringData> _talkStrings;
        private static Table<int, TutorialData> _tutorials;
        private static Table<int, WeaponData> _weapons;
        private static Table<int, WeaponEnhanceData> _weaponEnhances;
        private static Table<int, WeaponPassiveData> _weaponPassives;

        #region 테이블

        /// <summary>
        /// 키로 찾는 데이터 행 목록 (테이블 순서 유지)
        /// </summary>
        private class Table<TKey, T> where T : class, IData<TKey>
        {
            /// <summary>
            /// Used only in log messages, so each error names the table it came from.
            /// </summary>
            public readonly string Name;
            /// <summary>
            /// Rows and the dictionary always hold the same rows, because Add writes both or
            /// neither. Rows keeps file order for list queries, and the dictionary serves keyed
            /// lookups.
            /// </summary>
            public readonly List<T> Rows = new List<T>();
            private readonly Dictionary<TKey, T> dictionary = new Dictionary<TKey, T>();

            public Table(string name)
            {
                Name = name;
            }

            public void Add(T row)
            {
                // The first row with a key wins. A later row with the same key is logged and
                // dropped, so it appears in neither Rows nor the dictionary.
                TKey key = row.GetKey();
                if (key == null || dictionary.ContainsKey(key))
                {
                    Log.Error("데이터 테이블에 같은 키의 데이터가 있습니다. {0}, {1}", Name, key);
                    return;
                }
                dictionary.Add(key, row);
                Rows.Add(row);
            }

            public T Find(TKey key)
            {
                T row;
                // A null key can only occur in the string-keyed String table. It returns null here
                // instead of reaching TryGetValue, which would throw on it.
                if (key != null && dictionary.TryGetValue(key, out row))
                {
                    return row;
                }
                return null;
            }
        }

        /// <summary>
        /// The ref parameter lets one generic method fill whichever static field the calling
        /// property passes in.
        /// </summary>
        private static Table<TKey, T> Load<TKey, T>(ref Table<TKey, T> table, string tableName) where T : class, IData<TKey>
        {
            if (table != null)
            {
                return table;
            }

            // The new table is written through ref before the file is read. The static field is
            // therefore set on the first call even when the file is missing or malformed, and
            // those errors are logged only once.
            table = new Table<TKey, T>(tableName);

            // Resources.Load returns null when no asset exists at the path, which leaves the empty
            // table cached.
            TextAsset textAsset = Resources.Load<TextAsset>(string.Format(kTablePathFormat, tableName));
            if (textAsset == null)
            {
                Log.Error("데이터 테이블을 불러오지 못했습니다. {0}", tableName);
                return table;
            }

            List<T> rows;
            try
            {
                // Only JsonException is caught; the text must be a JSON array whose objects map
                // onto T.
                rows = JsonConvert.DeserializeObject<List<T>>(textAsset.text);
            }
            catch (JsonException e)
            {
                Log.Error("데이터 테이블을 읽지 못했습니다. {0}, {1}", tableName, e.Message);
                return table;
            }

            // Deserializing the text null yields a null list, which is skipped and leaves an empty
            // table.
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    // For the row classes here, ParseData sets the TID that GetKey returns.
                    // Without it every row would share the default key, and all but the first
                    // would be dropped as duplicates.
                    rows[i].ParseData();
                    table.Add(rows[i]);
                }
            }

            return table;
        }

        /// <summary>
        /// 데이터를 찾습니다. 없다면 오류를 출력합니다. (이름이 None 인 데이터는 찾지 않습니다.)
        /// </summary>
        private static T Find<T>(Table<int, T> table, int tid, string name) where T : class, IData<int>
        {
            // Comparing the printed name instead of the key skips None for every enum, whatever
            // its number. For example, FindBuffDataClone(BuffNames.None) gets null here and
            // returns a new, empty BuffData with no error.
            if (name == kNoneName)
            {
                return null;
            }

            T row = table.Find(tid);
            if (row == null)
            {
                // Logs but still returns null; every public caller turns that null into an empty
                // object or a zero.
                Log.Error("데이터를 찾을 수 없습니다. {0}: {1}", table.Name, name);
            }
            return row;
        }

        #endregion 테이블

        #region 버프

        private static Table<int, BuffData> Buffs
        {
            // Reading this property is what triggers the one-time load of the Buff table, and
            // every table property below follows the same pattern.
            get { return Load(ref _buffs, "Buff"); }
        }

        public static BuffData FindBuffDataClone(int buffTID)
        {
            // The int overload converts the TID back to the enum and uses the name-based lookup,
            // so None detection and logging behave the same for both.
            return FindBuffDataClone(buffTID.IntToEnum32<BuffNames>());
        }

        public static BuffData FindBuffDataClone(BuffNames buffName)
        {
            BuffData data = Find(Buffs, buffName.Enum32ToInt(), buffName.ToString());
            // A missing or None buff yields a fresh BuffData whose TID is 0, which its IsVaild
            // reports as not loaded.
            return (data != null) ? data.Clone() : new BuffData();
        }

        #endregion 버프

        #region 캐릭터

        private static Table<int, CharacterData> Characters
        {
            get { return Load(ref _characters, "Character"); }
        }

        public static CharacterData FindCharacterDataClone(int characterTID)
        {
            return FindCharacterDataClone(characterTID.IntToEnum32<CharacterNames>());
        }

        public static CharacterData FindCharacterDataClone(CharacterNames characterName)
        {
            // A character missing from the table produces a new CharacterData whose arrays are the
            // one-element defaults, not null.
            CharacterData data = Find(Characters, characterName.Enum32ToInt(), characterName.ToString());
            return (data != null) ? data.Clone() : new CharacterData();
        }

        #endregion 캐릭터

        #region 캐릭터 특성

        private static Table<int, CharacterTraitData> CharacterTraits
        {
            get { return Load(ref _characterTraits, "CharacterTrait"); }
        }

        public static CharacterTraitData FindTraitDataClone(int traitTID)
        {
            // The name differs from the enum overload's, but this does the same lookup after
            // converting the TID to TraitNames.
            return FindCharacterTraitDataClone(traitTID.IntToEnum32<TraitNames>());
        }

        public static CharacterTraitData FindCharacterTraitDataClone(TraitNames traitName)
        {
            CharacterTraitData data = Find(CharacterTraits, traitName.Enum32ToInt(), traitName.ToString());
            return (data != null) ? data.Clone() : new CharacterTraitData();
        }

        /// <summary>
        /// 캐릭터의 모든 특성 데이터 (그 캐릭터의 특성과 모든 캐릭터가 함께 쓰는 특성(Character None))
        /// </summary>
        public static CharacterTraitData[] GetCharacterTraitDatasClone(int characterTID)
        {
            CharacterNames characterName = characterTID.IntToEnum32<CharacterNames>();
            List<CharacterTraitData> result = new List<CharacterTraitData>();
            List<CharacterTraitData> rows = CharacterTraits.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                // A trait row matches when it belongs to this character or has Character None. For
                // character A, rows in the order A, None, B return the A row and the None row.
                if (rows[i].Character == characterName || rows[i].Character == CharacterNames.None)
                {
                    result.Add(rows[i].Clone());
                }
            }
            // A character with no traits of its own gets only the shared ones, or an empty array,
            // with nothing logged.
            return result.ToArray();
        }

        public static CharacterTraitData[] GetAllCharacterTraitDatasClone()
        {
            List<CharacterTraitData> rows = CharacterTraits.Rows;
            // Each GetAll method sizes the array from Rows and clones every row, so the result has
            // one entry per loaded row in table order, and a failed load gives an empty array.
            CharacterTraitData[] result = new CharacterTraitData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                result[i] = rows[i].Clone();
            }
            return result;
        }

        #endregion 캐릭터 특성

        #region 색상

        private static Table<int, ColorData> Colors
        {
            get { return Load(ref _colors, "Color"); }
        }

        public static ColorData FindColorDataClone(ColorNames colorName)
        {
            ColorData data = Find(Colors, colorName.Enum32ToInt(), colorName.ToString());
            return (data != null) ? data.Clone() : new ColorData();
        }

        #endregion 색상

        #region 코어

        private static Table<int, CoreData> Cores
        {
            get { return Load(ref _cores, "Core"); }
        }

        public static bool ContainsKeyCoreData(int coreTID)
        {
            // Checks the table directly instead of going through Find. A missing core returns
            // false without logging, and a row named None still counts if present.
            return Cores.Find(coreTID) != null;
        }

        public static CoreData FindCoreDataClone(int coreTID)
        {
            return FindCoreDataClone(coreTID.IntToEnum32<CoreNames>());
        }

        public static CoreData FindCoreDataClone(CoreNames coreName)
        {
            CoreData data = Find(Cores, coreName.Enum32ToInt(), coreName.ToString());
            return (data != null) ? data.Clone() : new CoreData();
        }

        /// <summary>
        /// 코어 종류에 해당하는 모든 코어 데이터
        /// </summary>
        public static CoreData[] FindCoreDataCloneWithType(CoreTypes coreType)
        {
            // The three type filters return clones, names or TIDs of the same matching rows, each
            // in table order; a type with no cores gives an empty array.
            List<CoreData> result = new List<CoreData>();
            List<CoreData> rows = Cores.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Type == coreType)
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        public static CoreNames[] FindCoreNamesWithType(CoreTypes coreType)
        {
            // Names are enum values, so this list needs no cloning.
            List<CoreNames> result = new List<CoreNames>();
            List<CoreData> rows = Cores.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Type == coreType)
                {
                    result.Add(rows[i].Name);
                }
            }
            return result.ToArray();
        }

        public static int[] FindCoreTIDCloneWithType(CoreTypes coreType)
        {
            List<int> result = new List<int>();
            List<CoreData> rows = Cores.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Type == coreType)
                {
                    result.Add(rows[i].TID);
                }
            }
            return result.ToArray();
        }

        #endregion 코어

        #region 위험도

        private static Table<int, RiskLevelData> RiskLevels
        {
            get { return Load(ref _riskLevels, "RiskLevel"); }
        }

        /// <summary>
        /// 위험 단계(0 ~ 최대 단계)의 데이터
        /// </summary>
        public static RiskLevelData FindDangerLevelDataClone(int riskLevel)
        {
            // The level number is passed straight in as the key, with no enum involved. This skips
            // Find<T> and its None check, so every missing level, including 0, is logged here.
            RiskLevelData data = RiskLevels.Find(riskLevel);
            if (data == null)
            {
                Log.Error("데이터를 찾을 수 없습니다. {0}: {1}", RiskLevels.Name, riskLevel);
                return new RiskLevelData();
            }
            return data.Clone();
        }

        private static Table<int, RiskTraitData> RiskTraits
        {
            get { return Load(ref _riskTraits, "RiskTrait"); }
        }

        public static RiskTraitData FindRiskTraitDataClone(int riskTraitTID)
        {
            return FindRiskTraitDataClone(riskTraitTID.IntToEnum32<RiskTraitNames>());
        }

        public static RiskTraitData FindRiskTraitDataClone(RiskTraitNames riskTraitName)
        {
            RiskTraitData data = Find(RiskTraits, riskTraitName.Enum32ToInt(), riskTraitName.ToString());
            return (data != null) ? data.Clone() : new RiskTraitData();
        }

        /// <summary>
        /// 기본으로 적용되는 위험 특성 목록
        /// </summary>
        public static RiskTraitData[] GetDefaultRiskTraitDataClone()
        {
            return GetRiskTraitDataClone(true);
        }

        /// <summary>
        /// 위험 단계가 오를 때 뽑는 위험 특성 목록
        /// </summary>
        public static RiskTraitData[] GetUndefaultRiskTraitDataClone()
        {
            return GetRiskTraitDataClone(false);
        }

        /// <summary>
        /// The default and non-default lists use the same filter with IsDefault set to true or
        /// false. Rows with IsBlock set are left out of both, so together the two lists hold every
        /// unblocked RiskTrait row.
        /// </summary>
        private static RiskTraitData[] GetRiskTraitDataClone(bool isDefault)
        {
            List<RiskTraitData> result = new List<RiskTraitData>();
            List<RiskTraitData> rows = RiskTraits.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].IsDefault == isDefault && !rows[i].IsBlock)
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        #endregion 위험도

        #region 드론

        private static Table<int, DroneData> Drones
        {
            get { return Load(ref _drones, "Drone"); }
        }

        public static DroneData FindDroneDataClone(int droneTID)
        {
            // The name is used only for the None check and the log message; the lookup uses
            // droneTID directly as the key.
            CharacterNames droneName = droneTID.IntToEnum32<CharacterNames>();
            DroneData data = Find(Drones, droneTID, droneName.ToString());
            return (data != null) ? data.Clone() : new DroneData();
        }

        public static DroneData[] GetAllDroneDataClone()
        {
            List<DroneData> rows = Drones.Rows;
            DroneData[] result = new DroneData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                result[i] = rows[i].Clone();
            }
            return result;
        }

        /// <summary>
        /// 드론이 사용하는 모든 무기 데이터
        /// </summary>
        public static WeaponData[] GetAllDroneWeaponDataClone()
        {
            List<WeaponData> result = new List<WeaponData>();
            // Reads the Weapon table, so calling this loads it if no weapon lookup has happened
            // yet; IsDroneWeapon decides which rows are kept.
            List<WeaponData> rows = Weapons.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Name.IsDroneWeapon())
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        #endregion 드론

        #region 드랍 오브젝트

        private static Table<int, DropObjectData> DropObjects
        {
            get { return Load(ref _dropObjects, "DropObject"); }
        }

        public static DropObjectData FindDropObjectDataClone(DropObjectNames dropObjectName)
        {
            DropObjectData data = Find(DropObjects, dropObjectName.Enum32ToInt(), dropObjectName.ToString());
            return (data != null) ? data.Clone() : new DropObjectData();
        }

        #endregion 드랍 오브젝트

        #region 힘 속도 (Force Velocity)

        private static Table<int, ForceVelocityData> ForceVelocities
        {
            get { return Load(ref _forceVelocities, "ForceVelocity"); }
        }

        public static ForceVelocityData FindForceVelocityDataClone(int forceVelocityTID)
        {
            // As with drones, the FVNames value feeds only the None check and the log message; the
            // key is the TID as passed.
            FVNames fvName = forceVelocityTID.IntToEnum32<FVNames>();
            ForceVelocityData data = Find(ForceVelocities, forceVelocityTID, fvName.ToString());
            return (data != null) ? data.Clone() : new ForceVelocityData();
        }

        #endregion 힘 속도 (Force Velocity)

        #region 뽑기

        private static Table<int, GachaData> Gachas
        {
            get { return Load(ref _gachas, "Gacha"); }
        }

        public static GachaData FindGachaDataClone(GachaNames gachaName)
        {
            GachaData data = Find(Gachas, gachaName.Enum32ToInt(), gachaName.ToString());
            return (data != null) ? data.Clone() : new GachaData();
        }

        #endregion 뽑기

        #region 게임 상수

        private static Table<int, GameConstantData> GameConstants
        {
            get { return Load(ref _gameConstants, "GameConstant"); }
        }

        public static float FindGameConstantValue(GameConstantNames constantName)
        {
            GameConstantData data = Find(GameConstants, constantName.Enum32ToInt(), constantName.ToString());
            // A missing or None constant reads as 0, which the caller cannot tell apart from a
            // stored 0.
            return (data != null) ? data.Value : 0f;
        }

        #endregion 게임 상수

        #region 기어

        private static Table<int, GearData> Gears
        {
            get { return Load(ref _gears, "Gear"); }
        }

        public static GearData FindGearDataClone(int gearTID)
        {
            return FindGearDataClone(gearTID.IntToEnum32<GearNames>());
        }

        public static GearData FindGearDataClone(GearNames gearName)
        {
            GearData data = Find(Gears, gearName.Enum32ToInt(), gearName.ToString());
            return (data != null) ? data.Clone() : new GearData();
        }

        public static GearData[] FindGearDataCloneWithGrade(GradeNames gradeName)
        {
            List<GearData> result = new List<GearData>();
            List<GearData> rows = Gears.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                // Exact grade match in table order; a grade with no gears gives an empty array.
                if (rows[i].Grade == gradeName)
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        public static GearData[] GetAllGearDataClone()
        {
            List<GearData> rows = Gears.Rows;
            GearData[] result = new GearData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                result[i] = rows[i].Clone();
            }
            return result;
        }

        public static int[] GetAllGearTIDs()
        {
            List<GearData> rows = Gears.Rows;
            int[] result = new int[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                // TIDs are plain ints read from the rows, so nothing is cloned and the order
                // matches GetAllGearDataClone.
                result[i] = rows[i].TID;
            }
            return result;
        }

        #endregion 기어

        #region 패시브

        private static Table<int, PassiveData> Passives
        {
            get { return Load(ref _passives, "Passive"); }
        }

        public static PassiveData FindPassiveDataClone(int passiveTID)
        {
            return FindPassiveDataClone(passiveTID.IntToEnum32<PassiveNames>());
        }

        public static PassiveData FindPassiveDataClone(PassiveNames passiveName)
        {
            PassiveData data = Find(Passives, passiveName.Enum32ToInt(), passiveName.ToString());
            return (data != null) ? data.Clone() : new PassiveData();
        }

        public static PassiveData[] GetAllPassiveDataClone()
        {
            List<PassiveData> rows = Passives.Rows;
            PassiveData[] result = new PassiveData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                result[i] = rows[i].Clone();
            }
            return result;
        }

        #endregion 패시브

        #region 투사체

        private static Table<int, ProjectileData> Projectiles
        {
            get { return Load(ref _projectiles, "Projectile"); }
        }

        public static ProjectileData FindProjectileDataClone(ProjectileNames projectileName)
        {
            ProjectileData data = Find(Projectiles, projectileName.Enum32ToInt(), projectileName.ToString());
            return (data != null) ? data.Clone() : new ProjectileData();
        }

        #endregion 투사체

        #region 스택

        private static Table<int, StackData> Stacks
        {
            get { return Load(ref _stacks, "Stack"); }
        }

        public static StackData FindStackDataClone(StackNames stackName)
        {
            StackData data = Find(Stacks, stackName.Enum32ToInt(), stackName.ToString());
            return (data != null) ? data.Clone() : new StackData();
        }

        #endregion 스택

        #region 스탯

        private static Table<int, StatData> Stats
        {
            get { return Load(ref _stats, "Stat"); }
        }

        public static StatData FindStatDataClone(StatNames statName)
        {
            StatData data = Find(Stats, statName.Enum32ToInt(), statName.ToString());
            return (data != null) ? data.Clone() : new StatData();
        }

        public static StatData[] GetAllStatDataClone()
        {
            List<StatData> rows = Stats.Rows;
            StatData[] result = new StatData[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                result[i] = rows[i].Clone();
            }
            return result;
        }

        #endregion 스탯

        #region 문자열

        /// <summary>
        /// This is the only table keyed by string, so its lookups call Table.Find directly instead
        /// of the int-keyed Find&lt;T&gt;.
        /// </summary>
        private static Table<string, StringData> Strings
        {
            get { return Load(ref _strings, "String"); }
        }

        public static StringData FindStringDataClone(string key)
        {
            // String keys skip the None check. A missing key, including null, is logged and yields
            // an empty StringData.
            StringData data = Strings.Find(key);
            if (data == null)
            {
                Log.Error("데이터를 찾을 수 없습니다. {0}: {1}", Strings.Name, key);
                return new StringData();
            }
            return data.Clone();
        }

        /// <summary>
        /// 설정된 언어의 문자열. 없다면 빈 문자열.
        /// </summary>
        public static string FindStringClone(string key)
        {
            return FindStringDataClone(key).GetString();
        }

        private static Table<int, TalkStringData> TalkStrings
        {
            get { return Load(ref _talkStrings, "TalkString"); }
        }

        /// <summary>
        /// 조건에 맞는 대화 문자열 목록 (대화 순서). 호감도는 조건에 맞는 가장 높은 호감도의 대화.
        /// </summary>
        public static TalkStringData[] FindTalkStringDataClone(NpcNames npcName, StageNames stageName, TutorialNames tutorialName, bool isComplete, int affinity)
        {
            List<TalkStringData> rows = TalkStrings.Rows;
            // The first pass finds the highest Affinity among rows that pass Check; -1 means no
            // row matched.
            int talkAffinity = -1;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Check(npcName, stageName, tutorialName, isComplete, affinity))
                {
                    // Math.Max keeps the largest value, so row order does not change which
                    // affinity is chosen.
                    talkAffinity = System.Math.Max(talkAffinity, rows[i].Affinity);
                }
            }

            List<TalkStringData> result = new List<TalkStringData>();
            // The second pass keeps only matching rows at that affinity, in table order. If
            // matching rows have affinities 0, 0, 2 and 2, only the two affinity-2 rows are
            // returned; if nothing matches, the result is empty.
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].Affinity == talkAffinity && rows[i].Check(npcName, stageName, tutorialName, isComplete, affinity))
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        #endregion 문자열

        #region 튜토리얼

        private static Table<int, TutorialData> Tutorials
        {
            get { return Load(ref _tutorials, "Tutorial"); }
        }

        public static TutorialData FindTutorialDataClone(int tutorialTID)
        {
            TutorialNames tutorialName = tutorialTID.IntToEnum32<TutorialNames>();
            // The enum name is used only for the None check and the log message; the key is the
            // TID as given.
            TutorialData data = Find(Tutorials, tutorialTID, tutorialName.ToString());
            return (data != null) ? data.Clone() : new TutorialData();
        }

        public static TutorialData[] GetAllTutorialData()
        {
            // Every tutorial query shares GetTutorialData with a different predicate. The
            // prologue, per-character and common sets don't overlap, because IsPrologue takes
            // precedence over PerCharacter, and together they cover every row.
            return GetTutorialData(row => true);
        }

        public static TutorialData[] GetPrologueTutorialData()
        {
            return GetTutorialData(row => row.IsPrologue);
        }

        public static TutorialData[] GetPerCharacterTutorialData()
        {
            return GetTutorialData(row => !row.IsPrologue && row.PerCharacter);
        }

        public static TutorialData[] GetCommonTutorialData()
        {
            return GetTutorialData(row => !row.IsPrologue && !row.PerCharacter);
        }

        private static TutorialData[] GetTutorialData(System.Predicate<TutorialData> match)
        {
            List<TutorialData> result = new List<TutorialData>();
            List<TutorialData> rows = Tutorials.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (match(rows[i]))
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        #endregion 튜토리얼

        #region 무기

        private static Table<int, WeaponData> Weapons
        {
            get { return Load(ref _weapons, "Weapon"); }
        }

        public static WeaponData FindWeaponDataClone(int weaponTID)
        {
            return FindWeaponDataClone(weaponTID.IntToEnum32<WeaponNames>());
        }

        public static WeaponData FindWeaponDataClone(WeaponNames weaponName)
        {
            WeaponData data = Find(Weapons, weaponName.Enum32ToInt(), weaponName.ToString());
            return (data != null) ? data.Clone() : new WeaponData();
        }

        /// <summary>
        /// 캐릭터가 사용하는 무기 데이터 (캐릭터 데이터의 무기 순서)
        /// </summary>
        public static WeaponData[] GetCharacterWeaponDatasClone(int characterTID)
        {
            // Each weapon is looked up separately. A name missing from the Weapon table therefore
            // adds an empty WeaponData instead of being dropped.
            CharacterData characterData = FindCharacterDataClone(characterTID);
            List<WeaponData> result = new List<WeaponData>();
            for (int i = 0; i < characterData.Weapons.Length; i++)
            {
                // None slots are skipped, so the result can be shorter than Weapons.
                if (characterData.Weapons[i] != WeaponNames.None)
                {
                    result.Add(FindWeaponDataClone(characterData.Weapons[i]));
                }
            }
            return result.ToArray();
        }

        private static Table<int, WeaponEnhanceData> WeaponEnhances
        {
            get { return Load(ref _weaponEnhances, "WeaponEnhance"); }
        }

        public static WeaponEnhanceData FindWeaponEnhanceDataClone(int enhanceTID)
        {
            return FindWeaponEnhanceDataClone(enhanceTID.IntToEnum32<EnhanceNames>());
        }

        public static WeaponEnhanceData FindWeaponEnhanceDataClone(EnhanceNames enhanceName)
        {
            WeaponEnhanceData data = Find(WeaponEnhances, enhanceName.Enum32ToInt(), enhanceName.ToString());
            return (data != null) ? data.Clone() : new WeaponEnhanceData();
        }

        /// <summary>
        /// 무기의 모든 강화 데이터 (모든 레벨)
        /// </summary>
        public static WeaponEnhanceData[] GetWeaponEnhanceDatasClone(int weaponTID)
        {
            // Converts the TID to WeaponNames and filters on WeaponName without calling Find<T>,
            // so a weapon with no enhance rows returns an empty array without logging.
            return GetWeaponEnhanceDatasClone(weaponTID.IntToEnum32<WeaponNames>());
        }

        public static WeaponEnhanceData[] GetWeaponEnhanceDatasClone(WeaponNames weaponName)
        {
            List<WeaponEnhanceData> result = new List<WeaponEnhanceData>();
            List<WeaponEnhanceData> rows = WeaponEnhances.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].WeaponName == weaponName)
                {
                    result.Add(rows[i].Clone());
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 무기의 모든 강화 TID (모든 레벨)
        /// </summary>
        public static int[] GetWeaponEnhances(WeaponNames weaponName)
        {
            List<int> result = new List<int>();
            List<WeaponEnhanceData> rows = WeaponEnhances.Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                if (rows[i].WeaponName == weaponName)
                {
                    // Uses the same filter as GetWeaponEnhanceDatasClone, so the TIDs come out in
                    // the same order as those rows.
                    result.Add(rows[i].TID);
                }
            }
            return result.ToArray();
        }

        private static Table<int, WeaponPassiveData> WeaponPassives
        {
            get { return Load(ref _weaponPassives, "WeaponPassive"); }
        }

        public static WeaponPassiveData FindWeaponPassiveDataClone(int weaponPassiveTID)
        {
            // Both overloads end in Find<T>, so a missing passive is logged on each call and
            // returns an empty WeaponPassiveData.
            return FindWeaponPassiveDataClone(weaponPassiveTID.IntToEnum32<WeaponPassiveNames>());
        }

        public static WeaponPassiveData FindWeaponPassiveDataClone(WeaponPassiveNames weaponPassiveName)
        {
            WeaponPassiveData data = Find(WeaponPassives, weaponPassiveName.Enum32ToInt(), weaponPassiveName.ToString());
            return (data != null) ? data.Clone() : new WeaponPassiveData();
        }

        #endregion 무기
    }
}
