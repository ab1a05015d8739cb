/*
 * Listens for broadcast mission success and failure events and invokes its configured callback
 * only when the event names this receiver's MissionName; MissionSender sends these events.
 */
namespace ObmeRix
{
    public class MissionReceiver : XBehaviour
    {
        public BattleMissions MissionName;

        public XEvent OnSuccessCallback;
        public XEvent OnFailureCallback;

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            // Only the plain success event is handled; the with-arguments variant that
            // MissionSender can send is not registered here.
            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_SUCCESS, OnMissionSuccess);
            GlobalEvent<BattleMissions>.Register(GlobalEventType.UI_MISSION_FAILURE, OnMissionFailure);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_SUCCESS, OnMissionSuccess);
            GlobalEvent<BattleMissions>.Unregister(GlobalEventType.UI_MISSION_FAILURE, OnMissionFailure);
        }

        private void OnMissionSuccess(BattleMissions mission)
        {
            // Every receiver gets every broadcast, so this check keeps other missions' results
            // from triggering these callbacks; an unset callback is skipped.
            if (MissionName == mission)
            {
                if (OnSuccessCallback != null)
                {
                    OnSuccessCallback.Invoke();
                }
            }
        }

        private void OnMissionFailure(BattleMissions mission)
        {
            if (MissionName == mission)
            {
                if (OnFailureCallback != null)
                {
                    OnFailureCallback.Invoke();
                }
            }
        }
    }
}
