/*
 * Base effect component; EffectType is the key controllers use to index subclasses.
 */
namespace ObmeRix
{
    public class CharacterFX : XBehaviour
    {
        public CharacterFXTypes EffectType;
        public string TypeString;
    }
}
