namespace ObmeRix
{
	/// <summary>
	/// 하수도 맨홀
	/// </summary>
	public class ManholeCover : MapObjectSecondOperation
	{
		protected override void OnStart()
		{
			base.OnStart();

			// 소피아의 호감도가 0보다 높으면
			if (GameApp.data.affinity.FindAffinity(NpcNames.Sophia) > 0)
			{
				Unlock();
			}
			else
			{
				Lock();
			}
		}
	}
}
