/*
 * Runs an outdoor NPC that trades one of the player's cores of one type for a new core of another
 * type at the same grade. The two core types are drawn once from three and kept in GamePrefs.
 * LoadCores then collects the player's cores of the input type and a set of output names requested
 * with a count of 3. On sensor enter a random input core and output name are chosen, shown in a
 * panel and remembered, so Exchange trades the pair that was shown. TrySpawn and TryOperate both
 * need non-empty lists, and Operated clears isOperated so trading can repeat.
 */
using Lean.Pool;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    public class LedaOutside : NPC, IPoolable
    {
        private const string kInputCorePrefKey = "Leda_InputCoreType";
        private const string kOutputCorePrefKey = "Leda_OutputCoreType";

        public CoreTypes InputCoreType;
        public CoreTypes OutputCoreType;

        public Transform DetailsPoint;

        /// <summary>
        /// The player's own cores of InputCoreType; when this is empty there is nothing to trade.
        /// </summary>
        private XCore[] _inputMyCores;
        private CoreNames[] _outputCoreNames;

        private UI.UIExchangeCore _details;

        /// <summary>
        /// Set once the panel has shown a pairing; Exchange then uses the remembered pair instead
        /// of rolling a new one.
        /// </summary>
        private bool _hasOffer;
        private XCore _offeredInputCore;
        private CoreNames _offeredOutputName;

        public void OnSpawn()
        {
            LoadCores();
        }

        public void OnDespawn()
        {
        }

        public override bool TryOperate()
        {
            if (TryExchange())
            {
                return base.TryOperate();
            }

            return false;
        }

        public override void Operate()
        {
            base.Operate();
            Exchange();
        }

        public override void Operated()
        {
            base.Operated();
            isOperated = false;
        }

        public override void OnEnterPlayerSensor()
        {
            base.OnEnterPlayerSensor();

            // A pairing is rolled only when no panel exists, so entering again after an exit rolls
            // a new pair.
            if (_details == null)
            {
                if (CheckVaildCores())
                {
                    _details = ResourcesManager.SpawnExchangeCore(DetailsPoint);
                    XCore inputCore = _inputMyCores[RandomEx.Range(0, _inputMyCores.Length)];
                    CoreNames outputCoreName = _outputCoreNames[RandomEx.Range(0, _outputCoreNames.Length)];
                    _details.Setup(inputCore.Name, outputCoreName);
                    _offeredInputCore = inputCore;
                    _offeredOutputName = outputCoreName;
                    _hasOffer = true;
                }
            }
        }

        public override void OnExitPlayerSensor()
        {
            base.OnExitPlayerSensor();

            if (_details != null)
            {
                _details.Despawn();
                _details = null;
            }
        }

        public override bool TrySpawn()
        {
            // The candidates are reloaded first so the check reflects the player's current cores.
            LoadCores();
            return CheckVaildCores() && base.TrySpawn();
        }

        private bool CheckVaildCoreType()
        {
            return InputCoreType != CoreTypes.None && OutputCoreType != CoreTypes.None;
        }

        private bool CheckVaildCores()
        {
            if (_inputMyCores == null || _inputMyCores.Length == 0)
            {
                return false;
            }

            if (_outputCoreNames == null || _outputCoreNames.Length == 0)
            {
                return false;
            }

            return true;
        }

        private void LoadCores()
        {
            LoadCoreType();

            // The types are rolled only when either saved type is None, and both are then saved
            // together.
            if (!CheckVaildCoreType())
            {
                SetCoreType();
                SaveCoreType();
            }

            SetCoreCandidates();
        }

        private void SetCoreCandidates()
        {
            _inputMyCores = GameApp.data.core.FindCoresByType(InputCoreType);
            _outputCoreNames = CoreEx.PickCoreCandidateNames(OutputCoreType, 3);
        }

        private bool TryExchange()
        {
            if (CheckVaildCores() == false)
            {
                return false;
            }

            // Currency is spent only after both candidate lists are confirmed non-empty.
            if (GameApp.data.currency.TryUseWithUI(Currency, Price) == false)
            {
                return false;
            }

            return true;
        }

        private void Exchange()
        {
            XCore inputCore = _hasOffer ? _offeredInputCore : _inputMyCores[RandomEx.Range(0, _inputMyCores.Length)];
            CoreNames addCoreName = _hasOffer ? _offeredOutputName : _outputCoreNames[RandomEx.Range(0, _outputCoreNames.Length)];
            // The new core takes the grade of the paid core, so the trade keeps the grade and
            // changes the type.
            GradeNames grade = inputCore.Grade.IntToEnum32<GradeNames>();

            GameApp.data.core.Add(addCoreName, grade, 1);
            // The paid core loses a level here; it is not removed.
            GameApp.data.core.LevelDown(inputCore.TID);
        }

        private void LoadCoreType()
        {
            if (GamePrefs.HasKey(kInputCorePrefKey))
            {
                int getTypeToInt = GamePrefs.GetInt(kInputCorePrefKey, 0);
                InputCoreType = getTypeToInt.IntToEnum32<CoreTypes>();
            }

            if (GamePrefs.HasKey(kOutputCorePrefKey))
            {
                int getTypeToInt = GamePrefs.GetInt(kOutputCorePrefKey, 0);
                OutputCoreType = getTypeToInt.IntToEnum32<CoreTypes>();
            }
        }

        private void SetCoreType()
        {
            // Eletric Ignition Frozen
            Deck<CoreTypes> deck = new Deck<CoreTypes>();
            deck.Add(CoreTypes.Electric);
            deck.Add(CoreTypes.Ignition);
            deck.Add(CoreTypes.Frozen);
            // Shuffling three distinct types and taking positions 0 and 1 gives different input
            // and output types.
            deck.Shuffle();

            InputCoreType = deck.Get(0);
            OutputCoreType = deck.Get(1);
        }

        private void SaveCoreType()
        {
            int typeToInt = InputCoreType.Enum32ToInt();
            GamePrefs.SetInt(kInputCorePrefKey, typeToInt);
            GamePrefs.AddLocalKey(kInputCorePrefKey);

            typeToInt = OutputCoreType.Enum32ToInt();
            GamePrefs.SetInt(kOutputCorePrefKey, typeToInt);
            GamePrefs.AddLocalKey(kOutputCorePrefKey);
        }
    }
}
