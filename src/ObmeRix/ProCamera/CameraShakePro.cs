/*
 * Plays named ProCamera2DShake presets when camera shake is enabled in the settings, stopping any
 * shake still running before it starts the new one.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace ObmeRix.ProCamera
{
	public class CameraShakePro : XBehaviour
	{
		/// <summary>
		/// Shake passes the member name as a string, so each name must match a shake preset; the
		/// numeric values only group the members.
		/// </summary>
		public enum ShakeNames
		{
			PlayerCharacterDamagedShake = 0,
			PlayerCharacterDiedShake,
			PlayerCharacterSpawnedShake,
			PlayerCharacterParrying,
			PlayerCharacterDiveAttack,
			KillReceiveGauntlet,
			KillOverdriveShake,
			KillWakeUpInHankRoom,

			BossHorizontalAttack = 100,
			BossVerticalAttack,
			BossHorizontalPowerAttack,
			BossVerticalPowerAttack,

			Explosion = 200,
			GetCore = 300,

			Monster = 1000,
			ElectraThunderShake,
			ElectraBigThunderShake,
		}

		protected ProCamera2D m_proCamera2D;
		protected ProCamera2DShake m_proCamera2DShake;

		protected bool isShake = false;

		protected override void OnInit()
		{
			base.OnInit();

			m_proCamera2D = GetComponent<ProCamera2D>();
			m_proCamera2DShake = GetComponent<ProCamera2DShake>();
		}

		public void Shake(ShakeNames shakeName)
		{
			// With the setting off, the call does nothing, and isShake keeps its value.
			if (!GameApp.data.setting.CameraShake)
			{
				return;
			}

			if (isShake)
			{
				m_proCamera2DShake.StopShaking();
				isShake = false;
			}

			// After the block above isShake is false in every case, so this branch always runs.
			if (!isShake)
			{
				isShake = true;

				m_proCamera2DShake.Shake(shakeName.ToString());
				// The completion callback is replaced on every call and clears the flag when the
				// shake ends.
				m_proCamera2DShake.OnShakeCompleted = () =>
				{
					isShake = false;
				};
			}
		}
	}
}
