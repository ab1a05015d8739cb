/*
 * Loads talk lines for the current NPC, tutorial, completion flag, affinity and stage, and opens
 * them in a single talk box that it owns. Callers set those values with the Set methods and then
 * call Setup, which returns false when no lines match. They then call Open, which reuses the
 * existing box or instantiates one from Prefab. Instance is set on init, and the talk box uses it
 * to clear Talkbox when it despawns.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UITalkBoxManager : XBehaviour
    {
        public static UITalkBoxManager Instance;
        public UITalkBox Prefab;
        public UITalkBox Talkbox;

        private NpcNames _npcName;
        private TutorialNames _tutorialName;
        private int _affinity;
        private bool _isComplete;
        private TalkStringData[] _talkStringDatas;

        protected override void OnInit()
        {
            base.OnInit();
            Instance = this;
        }

        #region Setup

        public void SetNPC(NpcNames npcName)
        {
            _npcName = npcName;
        }

        public void SetTutorial(TutorialNames tutorialName)
        {
            _tutorialName = tutorialName;
        }

        public void SetCompleted(bool isComplete)
        {
            _isComplete = isComplete;
        }

        public void SetAffinity(int affinity)
        {
            _affinity = affinity;
        }

        public bool Setup()
        {
            // The stage is read from the game data at the time of this call, not from a setter.
            _talkStringDatas = JsonDataManager.FindTalkStringDataClone(_npcName, GameApp.data.stage.CurrentStageName, _tutorialName, _isComplete, _affinity);

            if (_talkStringDatas == null || _talkStringDatas.Length == 0)
                return false;

            return true;
        }

        #endregion Setup

        #region Manage

        private void Create()
        {
            // A box is built only when none exists. UITalkBox.Despawn clears Talkbox, so a closed
            // box is replaced on the next open.
            if (this.Prefab != null && this.Talkbox == null)
            {
                this.Talkbox = ResourcesManager.Instantiate<UITalkBox>(this.Prefab.gameObject, transform, true);
                this.Talkbox.rectTransform.anchoredPosition = Vector2.zero;
                this.Talkbox.rectTransform.localScale = Vector3.one;
            }
        }

        #endregion Manage

        #region Open

        public void Open(UnityAction onOpenedEvent, UnityAction onClosedEvent)
        {
            Create();

            // Setup clears earlier callbacks before the new ones are registered.
            Talkbox.Setup(this._talkStringDatas);
            Talkbox.RegisterOpenedCallback(onOpenedEvent);
            Talkbox.RegisterClosedCallback(onClosedEvent);
            Talkbox.Open();
        }

        public void Open(UnityAction onClosedEvent)
        {
            Create();

            // This overload registers no opened callback, so only the close is reported.
            Talkbox.Setup(this._talkStringDatas);
            Talkbox.RegisterClosedCallback(onClosedEvent);
            Talkbox.Open();
        }

        #endregion Open
    }
}
