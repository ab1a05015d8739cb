/*
 * Player character renderer: adds an emission renderer if missing, uses the Player sorting layer,
 * and raises the weapon index to at least 1 for skills and sub-weapons.
 */
using UnityEngine;

namespace ObmeRix
{
	public class PlayerCharacterRenderer : CharacterRenderer
	{
		public override void AutoAddComponents()
		{
			if (this.EmissionRenderer == null)
			{
				EmissionRenderer = this.gameObject.AddComponent<CharacterEmissionRenderer>();
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			this.SetGameSortingLayer(GameSortingLayers.Player);
		}

		public override void SkillRenderer()
		{
			base.SkillRenderer();
			SetNoWeapon(1);
		}

		public override void SubWeaponRenderer()
		{
			base.SubWeaponRenderer();
			SetNoWeapon(1);
		}
	}
}
