using UnityEngine;


namespace ObmeRix.UI
{
    /// <summary>
    /// Start and Update are empty, so this card adds nothing beyond XBehaviour.
    /// </summary>
    public class UCDifficultySideEffectCard : XBehaviour
    {
        // Start is called before the first frame update
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {

        }
    }
}
