namespace ObmeRix
{
	/// <summary>
	/// 드론 및 표시물을 관리하는 스크립트입니다.
	/// </summary>
	public class DroneRenderer : CharacterRenderer
	{
		protected override void OnInit()
		{
			base.OnInit();

			// Drones start behind the player; only the barrier animator state brings them to the
			// front.
			SetGameSortingLayer(GameSortingLayers.PlayerBehind);
		}
	}
}
