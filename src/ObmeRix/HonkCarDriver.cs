/*
 * Operating sends the move-to-next-stage command, but only while isOperated is still false.
 */
namespace ObmeRix
{
    public class HonkCarDriver : NPC
    {
        public override void Operate()
        {
            if (isOperated == false)
            {
                base.Operate();

                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            }
        }
    }
}
