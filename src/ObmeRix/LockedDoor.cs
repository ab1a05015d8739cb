/*
 * A door whose lock follows the progress reward flag, checked at stage start and after a core
 * showcase or treasure box is operated. Locking also locks the sensor and removes its
 * interactions, while unlocking reopens the sensor and, unless manual operation is set, operates
 * the door at once.
 */
using UnityEngine;

namespace ObmeRix
{
	public class LockedDoor : MapObject
	{
		public bool UseManualOperation;

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();
			GlobalEvent.Register(GlobalEventType.STAGE_STARTED, OnStageStarted);
			GlobalEvent.Register(GlobalEventType.CORE_SHOWCASE_OPERATED, OnGetReward);
			GlobalEvent.Register(GlobalEventType.TREASUREBOX_OPERATED, OnGetReward);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();
			GlobalEvent.Unregister(GlobalEventType.STAGE_STARTED, OnStageStarted);
			GlobalEvent.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATED, OnGetReward);
			GlobalEvent.Unregister(GlobalEventType.TREASUREBOX_OPERATED, OnGetReward);
		}

		private void OnStageStarted()
		{
			if (GameApp.data.progress.IsGetReward)
			{
				Unlock();
			}
			else
			{
				Lock();
			}
		}

		/// <summary>
		/// This is the same check as OnStageStarted, so either event leaves the door matching the
		/// flag.
		/// </summary>
		private void OnGetReward()
		{
			if (GameApp.data.progress.IsGetReward)
			{
				Unlock();
			}
			else
			{
				Lock();
			}
		}
		public override void Lock()
		{
			base.Lock();

			if (_sensor != null)
			{
				_sensor.Lock();
			}

			DespawnSensorInteractions();
		}

		public override void Unlock()
		{
			base.Unlock();

			if (_sensor != null)
			{
				_sensor.Unlock();
			}

			// 자동으로 조작?
			if (UseManualOperation == false)
			{
				Operate();
			}
		}

		public override void OnAnimatorOperateStateExit()
		{
			// The collider is turned off only after the operate animation ends, and then Operated
			// completes the operation.
			if (_boxCollider2D != null)
			{
				_boxCollider2D.enabled = false;
			}
			Operated();
		}
	}
}
