/*
 * Keeps the last awakened instance in a static field and, when not set in the inspector, finds the
 * fade and letterbox among its children. Code reading Instance before this Awake runs gets null.
 */
using UnityEngine;

namespace ObmeRix.UI
{
    public class UICinematicManager : MonoBehaviour
    {
        public static UICinematicManager Instance;

        public UICinematicFade Fade;
        public UICinematicsLetterBox LetterBox;

        void Awake()
        {
            Instance = this;

            if(Fade == null)
            {
                Fade = GetComponentInChildren<UICinematicFade>();
            }

            if (LetterBox == null)
            {
                LetterBox = GetComponentInChildren<UICinematicsLetterBox>();
            }
        }
    }
}
