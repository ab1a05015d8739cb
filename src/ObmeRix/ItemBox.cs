namespace ObmeRix
{
	/// <summary>
	/// 아이템 박스
	/// </summary>
	public class ItemBox : MapObject
	{
		public DropObjectSpawner RewardSpawner;

		// [ 오토 함수 ] ---------------------------------------------------------------------------
		public override void AutoSetting()
		{
			RewardSpawner = GetComponentInChildren<DropObjectSpawner>();
		}

		// [ Object 조작 ] -----------------------------------------------------------------------
		public override void Operate()
		{
			// 이미 조작 했음?
			if (IsOperated)
			{
				return;
			}

			// 가격이 없는 경우
			if (Currency == CurrencyNames.None)
			{
				// A box with no currency skips the price check and opens for free.
				base.Operate();
				return;
			}

			// 가격이 충분한지 확인
			bool check = GameApp.data.currency.TryUseWithUI(Currency, Price);

			//가격이 층분한 경우
			if (check == true)
			{
				GameApp.data.currency.Use(Currency, Price);
				base.Operate();
			}

			// 가격이 충분하지 않은 경우
			else
			{
				// 상호작용 지시기에게 거부되었음을 알림
				if (_sensor != null)
				{
					_sensor.PressPriceInteraction();
				}
			}
		}

		// 애니메이션 조작 이벤트(e_operate)
		public override void OnAnimationOperateEvent()
		{
			// Rewards come from the animation event, not from Operate, so they appear in time with
			// the opening.
			if (RewardSpawner != null)
			{
				RewardSpawner.Spawn();
			}
		}
	}
}
