/*
 * Hosts in-game overlay UI. On start it spawns a credits roll when the current stage is listed,
 * and while registered it spawns core transition effects and a gear notice in response to global
 * events. Every spawned object is parented under a group transform found by name and reset to zero
 * position and unit scale. At most one gear notice is tracked: a new request despawns the current
 * one, and the notice clears the field itself when it despawns on its own.
 */
using ObmeRix.Setting;
using UnityEngine;

namespace ObmeRix.UI
{
    public class IngameCanvas : XBehaviour
    {
        #region Variables
        public Transform DetailsGroup;
        public Transform GearNoticeGroup;
        public UIGearNotice GearNoticePrefab;
        public UIGearNotice GearNotice;
        public Transform CoreTransitionGroup;
        public CoreTransition[] CoreTransitionPrefabs;
        public Transform CreditGroup;
        public CreditController CreditPrefab;
        public StageNames[] AppearanceStageNames;
        #endregion

        #region UnityMethods

        public override void AutoGetComponents()
        {
            // Groups are found by child name. A missing group leaves its field null, and the
            // matching create method then spawns nothing.
            DetailsGroup = this.FindComponent<Transform>("#Details");
            GearNoticeGroup = this.FindComponent<Transform>("#Gear Notice");
            CoreTransitionGroup = this.FindComponent<Transform>("#Core Transition");
            CreditGroup = this.FindComponent<Transform>("#Credit");
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (CheckCreateCredit())
            {
                CreateCredit();
            }
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // Unregistration must pass the same handlers as registration, so these pairs have to
            // change together.
            GlobalEvent<CoreTypes>.Register(GlobalEventType.CORE_SHOWCASE_OPERATE, CreateCoreTransition);
            GlobalEvent<GearNames, int>.Register(GlobalEventType.UI_GEAR_NOTICE_OPEN, CreateGearNotice);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<CoreTypes>.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATE, CreateCoreTransition);
            GlobalEvent<GearNames, int>.Unregister(GlobalEventType.UI_GEAR_NOTICE_OPEN, CreateGearNotice);
        }
        #endregion

        #region Method
        private void CreateGearNotice(GearNames gearName, int level)
        {
            if (GearNotice != null)
            {
                // Force-despawning and clearing the field before spawning keeps at most one notice
                // on screen.
                GearNotice.ForceDespawn();
                this.ResetGearNotice();
            }

            if (GearNoticeGroup != null && GearNoticePrefab != null)
            {
                var noticeObject = GearNoticePrefab.gameObject;
                this.GearNotice = ResourcesManager.Instantiate<UIGearNotice>(noticeObject, this.GearNoticeGroup, true);
                if (this.GearNotice != null)
                {
                    this.GearNotice.rectTransform.anchoredPosition = Vector2.zero;
                    this.GearNotice.rectTransform.localScale = Vector3.one;
                    this.GearNotice.Setup(gearName, level);
                    // When the notice despawns by itself, ResetGearNotice clears the field, so the
                    // next request does not try to despawn it again.
                    this.GearNotice.RegisterDespawnEvent(this.ResetGearNotice);
                }
            }
        }

        private void ResetGearNotice()
        {
            this.GearNotice = null;
        }

        private void CreateCoreTransition(CoreTypes coreType)
        {
            if (this.CoreTransitionGroup == null)
            {
                return;
            }

            if (this.CoreTransitionPrefabs == null)
            {
                return;
            }

            // Example: Frozen maps to 2, so the third prefab is used. An unmapped type gives -1,
            // and a prefab array shorter than the index fails the bounds check; both return
            // without spawning.
            int prefabIndex = this.ConvertCoreTransitionPrefabIndex(coreType);
            if (prefabIndex < 0 || this.CoreTransitionPrefabs.Length <= prefabIndex)
            {
                return;
            }

            // Transitions are not tracked; each event spawns a new one and plays it at once.
            var transition = ResourcesManager.Instantiate<CoreTransition>(this.CoreTransitionPrefabs[prefabIndex].gameObject, this.CoreTransitionGroup, false);
            transition.rectTransform.anchoredPosition = Vector2.zero;
            transition.rectTransform.localScale = Vector3.one;
            transition.Play();
        }

        private int ConvertCoreTransitionPrefabIndex(CoreTypes coreType)
        {
            // The order of these cases must match the order of CoreTransitionPrefabs set in the
            // inspector.
            switch (coreType)
            {
                case CoreTypes.Electric: return 0;
                case CoreTypes.Ignition: return 1;
                case CoreTypes.Frozen: return 2;
                case CoreTypes.Toughness: return 3;
                default: return -1;
            }
        }

        /// <summary> Credit 생성 여부 확인 </summary>
        private bool CheckCreateCredit()
        {
            // Returns true as soon as the current stage is found; an empty list means no credits
            // are shown.
            for (int i = 0; i < this.AppearanceStageNames.Length; i++)
            {
                if (this.AppearanceStageNames[i] == GameApp.data.stage.CurrentStageName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary> Credit 생성 </summary>
        private void CreateCredit()
        {
            if (CreditGroup != null && CreditPrefab != null)
            {
                // The credit is not kept in a field, because CreditController drives its own
                // scrolling and stage exit.
                var credit = ResourcesManager.Instantiate<CreditController>(this.CreditPrefab.gameObject, this.CreditGroup, false);
                credit.rectTransform.anchoredPosition = Vector2.zero;
                credit.rectTransform.localScale = Vector3.one;
            }
        }
        #endregion
    }
}
