/*
 * Character renderer that moves itself onto the Monster sorting layer on init.
 */
using UnityEngine;

namespace ObmeRix
{
	public class MonsterCharacterRenderer : CharacterRenderer
	{
		protected override void OnInit()
		{
			base.OnInit();
			this.SetGameSortingLayer(GameSortingLayers.Monster);
		}
	}
}
