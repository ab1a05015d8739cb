/*
 * Manages every CharacterTrail under this object. On init, if a Renderer is set, it collects the
 * trails and points each one at that Renderer; it then activates, deactivates or blinks them by
 * name. Without a Renderer, Trails stays as assigned and may be null.
 */
using System.Collections;
using UnityEngine;

namespace ObmeRix
{
	public class CharacterTrailController : XBehaviour
	{
		public SpriteRenderer Renderer;

		public CharacterTrail[] Trails;

		protected override void OnInit()
		{
			base.OnInit();

			if (Renderer != null)
			{
				Trails = GetComponentsInChildren<CharacterTrail>();
				if (Trails != null)
				{
					for (int i = 0; i < Trails.Length; i++)
					{
						Trails[i].SetRenderer(Renderer);
					}
				}
			}
		}

		public void DeactivateTrailAll()
		{
			if (Trails != null)
			{
				for (int i = 0; i < Trails.Length; i++)
				{
					Trails[i].Deactivate();
				}
			}
		}

		public void ActivateTrail(CharacterTrailNames trailName)
		{
			if (trailName == CharacterTrailNames.None)
			{
				return;
			}

			if (Trails == null)
			{
				return;
			}

			for (int i = 0; i < Trails.Length; i++)
			{
				// Several trails may share a name, and all matches are switched.
				if (Trails[i].TrailName == trailName)
				{
					Trails[i].Activate();
				}
			}
		}

		public void DeactivateTrail(CharacterTrailNames trailName)
		{
			if (trailName == CharacterTrailNames.None)
			{
				return;
			}

			if (Trails == null)
			{
				return;
			}

			for (int i = 0; i < Trails.Length; i++)
			{
				if (Trails[i].TrailName == trailName)
				{
					Trails[i].Deactivate();
				}
			}
		}

		// 잔상 깜빡임
		public void BlinkEnabledTrailAll(float duration)
		{
			if (Trails != null)
			{
				for (int i = 0; i < Trails.Length; i++)
				{
					// Only trails that are currently showing blink. Each gets its own untracked
					// coroutine that hides it for duration seconds and then shows it again, even
					// if it was deactivated in the meantime.
					if (Trails[i].enabled && Trails[i].Trail != null && Trails[i].Trail.gameObject.activeSelf)
					{
						StartXCoroutine(ProcessBlink(Trails[i], duration));
					}
				}
			}
		}

		private IEnumerator ProcessBlink(CharacterTrail trail, float duration)
		{
			trail.Deactivate();
			yield return new WaitForSeconds(duration);

			trail.Activate();
		}
	}
}
