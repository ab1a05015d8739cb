/*
 * A component that sends one argument-less GlobalEvent, either when the object starts or whenever
 * Send is called, with an optional delay.
 */
namespace ObmeRix
{
    public class GlobalEventSender : XBehaviour
    {
        public GlobalEventType SelectedGlobalEventType;
        public string SelectedGlobalEventString;
        public bool IsSendOnStart;
        public float DelayTime;

        /// <summary>
        /// Copies the chosen enum's name into the string field; NONE leaves the string as it was.
        /// Sending uses only the enum, never the string.
        /// </summary>
        public override void AutoSetting()
        {
            if (SelectedGlobalEventType != GlobalEventType.NONE)
            {
                SelectedGlobalEventString = SelectedGlobalEventType.ToString();
            }
        }

        public override void AutoNaming()
        {

        }

        protected override void OnStart()
        {
            base.OnStart();

            if (IsSendOnStart)
            {
                Send();
            }
        }

        public void Send()
        {
            // A positive delay hands SendGlobalEvent to CoroutineNextTimer instead of sending now;
            // a delay of zero or less sends at once.
            if (DelayTime > 0.0f)
            {
                CoroutineNextTimer(DelayTime, SendGlobalEvent);
                return;
            }

            SendGlobalEvent();
        }

        void SendGlobalEvent()
        {
            // Goes through the non-generic GlobalEvent, so only callbacks registered with no
            // arguments for this type are called.
            GlobalEvent.Send(SelectedGlobalEventType);
        }
    }
}
