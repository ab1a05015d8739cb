/*
 * Keeps this object active only while the current character matches characterName, checked once at
 * start.
 */
using UnityEngine;

namespace ObmeRix
{
    public class CharacterAppearanceConditions : XBehaviour
    {
        public CharacterNames characterName;
        protected override void OnStart()
        {
            base.OnStart();
            SetActive(characterName == GameApp.data.character.CurrentCharacterName);
        }
    }
}
