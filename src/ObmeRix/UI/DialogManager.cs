/*
 * Keeps one lazily created instance per dialog name. Get returns the cached dialog, or
 * instantiates the first candidate prefab whose DialogName matches as a child of this object,
 * centres it and caches it. Awake publishes the component as the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using ObmeRix;

namespace ObmeRix.UI
{
    public class DialogManager : MonoBehaviour
    {
        public static DialogManager Instance;

        public Dictionary<DialogNames, XDialog> Dialogs = new Dictionary<DialogNames, XDialog>();
        public XDialog[] DialogCandidates;

        [HideInInspector]
        public XDialog OpenedDialog = null;

        void Awake()
        {
            Instance = this;
        }

        public XDialog Get(DialogNames dialogName)
        {
            if (Dialogs.ContainsKey(dialogName))
            {
                return Dialogs[dialogName];
            }

            // Only the first matching candidate is used. When nothing matches, null is returned
            // and nothing is cached, so later calls search again.
            for (int i = 0; i < DialogCandidates.Length; ++i)
            {
                if (DialogCandidates[i].DialogName == dialogName)
                {
                    XDialog dialog = ResourcesManager.Instantiate(DialogCandidates[i].gameObject, this.transform, false).GetComponent<XDialog>();
                    dialog.rectTransform.anchoredPosition = Vector2.zero;
                    Dialogs.Add(dialogName, dialog);
                    return dialog;
                }
            }

            return null;
        }

    }
}
