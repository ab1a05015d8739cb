/*
 * Character renderer that moves itself onto the PlayerBehind sorting layer on init.
 */
using UnityEngine;

namespace ObmeRix
{
	public class SummonCharacterRenderer : CharacterRenderer
	{
		protected override void OnInit()
		{
			base.OnInit();
			this.SetGameSortingLayer(GameSortingLayers.PlayerBehind);
		}
	}
}
