/*
 * One tracked renderer color for CharacterRenderer: the color name, its data clone looked up at
 * construction, the running coroutine handle, and the callback run when the coroutine ends.
 */
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
	public class XCharacterColor
	{
		public ColorNames Name;
		public ColorData Data;

		public Coroutine ColorCoroutine;
		public UnityAction<XCharacterColor> CallbackDespawn;

		public XCharacterColor()
		{
			Name = ColorNames.None;
			Data = null;
		}

		public XCharacterColor(ColorNames colorName)
		{
			Name = colorName;
			Data = JsonDataManager.FindColorDataClone(colorName);
		}
	}
}
