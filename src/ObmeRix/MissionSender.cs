/*
 * Broadcasts success or failure for the configured mission as global events, for any
 * MissionReceiver with the same mission name to pick up.
 */
namespace ObmeRix
{
    public class MissionSender : XBehaviour
    {
        public BattleMissions MissionName;
        public int[] Arguments;

        public void SendMissionSuccess()
        {
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, MissionName);
        }

        public void SendMissionSuccessWithArguments()
        {
            // Without Arguments it falls back to the plain success event, so receivers that listen
            // only for that event still hear it.
            if (Arguments != null)
            {
                GlobalEvent<BattleMissions, int[]>.Send(GlobalEventType.UI_MISSION_SUCCESS_WITH_ARGUMENTS, MissionName, Arguments);
            }
            else
            {
                GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_SUCCESS, MissionName);
            }
        }

        public void SendMissionFailure()
        {
            GlobalEvent<BattleMissions>.Send(GlobalEventType.UI_MISSION_FAILURE, MissionName);
        }
    }
}
