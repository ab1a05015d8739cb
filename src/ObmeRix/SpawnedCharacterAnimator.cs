/*
 * Forwards animation names to the character currently reported by the ICharacterSpawner on the
 * same object, doing nothing until both exist.
 */
using UnityEngine;

namespace ObmeRix
{
	public class SpawnedCharacterAnimator : XBehaviour
	{
		private ICharacterSpawner spawner;

		protected override void OnInit()
		{
			base.OnInit();

			spawner = GetComponent<ICharacterSpawner>();
		}

		public void PlayAnimation(string animationName)
		{
			if (spawner == null)
			{
				return;
			}

			if (spawner.SpawnedCharacter == null)
			{
				return;
			}

			spawner.SpawnedCharacter.characterAnimator.PlayAnimation(animationName);
		}
	}
}
