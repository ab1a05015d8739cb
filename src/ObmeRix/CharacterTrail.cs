/*
 * Wraps one named SpriteTrailBehaviour child, points it at the sprite it should copy, and switches
 * its object on and off. OnStart deactivates it, so the trail stays off until Activate is called.
 */
using SpriteTrail;
using UnityEngine;

namespace ObmeRix
{
	public class CharacterTrail : XBehaviour
	{
		public CharacterTrailNames TrailName;

		public SpriteTrail.SpriteTrailBehaviour Trail;

		public override void AutoGetComponents()
		{
			Trail = GetComponentInChildren<SpriteTrail.SpriteTrailBehaviour>();

			if (Trail != null)
			{
				var renderer = this.FindFirstParentCompnent<SpriteRenderer>();
				if (renderer != null)
				{
					Trail.m_SpriteToDuplicate = renderer;
				}
			}
		}

		public override void AutoNaming()
		{
			if (Trail != null)
			{
				Trail.gameObject.name = $"Trail Renderer ({TrailName})";
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			if (Trail == null)
			{
				Trail = GetComponentInChildren<SpriteTrail.SpriteTrailBehaviour>();
			}
			if (Trail != null)
			{
				// Unlike AutoGetComponents, this assigns even when no SpriteRenderer is found, so
				// the trail's source can end up null.
				Trail.m_SpriteToDuplicate = this.FindFirstParentCompnent<SpriteRenderer>();
			}
		}

		protected override void OnStart()
		{
			base.OnStart();
			Deactivate();
		}

		public void Activate()
		{
			if (Trail != null)
			{
				Trail.gameObject.SetActive(true);
			}
		}

		public void Deactivate()
		{
			if (Trail != null)
			{
				Trail.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// CharacterTrailController calls this to replace the source found here with its own
		/// Renderer.
		/// </summary>
		public void SetRenderer(SpriteRenderer renderer)
		{
			if (Trail != null)
			{
				Trail.m_SpriteToDuplicate = renderer;
			}
		}
	}
}
