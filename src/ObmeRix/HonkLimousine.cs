/*
 * Unlocks after its spawn animation and, on its first operation, sends a command to move to the
 * HonkCar custom stage.
 */
namespace ObmeRix
{
	public class HonkLimousine : MapObject
	{
		public override void OnAnimatorSpawnStateExit()
		{
			base.OnAnimatorSpawnStateExit();
			Unlock();
		}

		public override void Operate()
		{
			if (IsOperated == false)
			{
				base.Operate();
				int stageTID = BitConvert.Enum32ToInt<StageNames>(StageNames.HonkCar);
				GlobalEvent<int>.Send(GlobalEventType.COMMAND_MOVE_CUSTOM_STAGE, stageTID);
			}
		}

		public override void Lock()
		{
			// The early return skips the base and sensor calls when already locked, and Unlock
			// mirrors this.
			if (_isLocked)
			{
				return;
			}

			base.Lock();

			if (_sensor != null)
			{
				_sensor.Lock();
			}
		}

		public override void Unlock()
		{
			if (_isLocked == false)
			{
				return;
			}

			base.Unlock();
			if (_sensor != null)
			{
				_sensor.Unlock();
			}
		}
    }
}
