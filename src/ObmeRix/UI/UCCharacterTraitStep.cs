/*
 * Fills one row of trait cards with the names of the current character's traits that match this
 * row's TraitType and Step, assigned in data order, then sets up every card. The type card sets
 * TraitType before calling Setup.
 */
namespace ObmeRix.UI
{
    using Data;

    public class UCCharacterTraitStep : XBehaviour
    {
        public CharacterTraitTypes TraitType;
        public int Step;
        public UCCharacterTraitCard[] Cards;

        private int CurrentCharacterTID => GameApp.data.character.CurrentCharacterTID;

        public override void AutoGetComponents()
        {
            Cards = GetComponentsInChildren<UCCharacterTraitCard>();
            if (Cards != null)
            {
                for (int i = 0; i < Cards.Length; i++)
                {
                    // Columns are numbered from 1 in child order.
                    Cards[i].Column = i + 1;
                }
            }
        }

        public override void AutoSetting() => Setup();

        public void Setup()
        {
            CharacterTraitData[] datas = JsonDataManager.GetCharacterTraitDatasClone(CurrentCharacterTID);

            {
                int candidateIndex = 0;
                for (int dataIndex = 0; dataIndex < datas.Length; dataIndex++)
                {
                    CharacterTraitData data = datas[dataIndex];
                    if (data.Type != TraitType || data.Step != Step)
                    {
                        continue;
                    }
                    if (Cards.Length <= candidateIndex)
                    {
                        // Matching data beyond the number of cards is skipped.
                        continue;
                    }
                    Cards[candidateIndex++].TraitName = data.Name;
                }
            }
            {
                // Every card is set up, including cards that got no name this time; those keep
                // their previous TraitName.
                for (int i = 0; i < Cards.Length; i++)
                {
                    Cards[i].SetUp();
                }
            }
        }
    }
}
