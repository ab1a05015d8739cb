/*
 * Pooled icon that shows a sprite looked up by buff name; Set keeps the old sprite when the image
 * or lookup is null, and Despawn returns it at once.
 */
namespace ObmeRix.UI
{
	public class UIEliteAbility : XBehaviour, Lean.Pool.IPoolable
	{
		public UCBaseImage Image;

		public override void AutoGetComponents()
		{
			Image = GetComponentInChildren<UCBaseImage>();
		}

		public void OnSpawn()
		{
		}

		public void OnDespawn()
		{
		}

		public void Despawn()
		{
			ResourcesManager.Despawn(gameObject, 0.0f);
		}

		public void Set(string buffName)
		{
			if (Image != null)
			{
				var sprite = SpriteEx.GetRiskTraitAbilitySprite(buffName);
				if (sprite != null)
				{
					Image.SetSprite(sprite);
				}
			}
		}
	}
}
