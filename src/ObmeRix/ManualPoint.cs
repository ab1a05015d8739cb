/*
 * Holds at most one tutorial manual for its command, spawned at this transform; Spawn does nothing
 * while one exists, and Despawn clears the reference.
 */
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
	public class ManualPoint : XBehaviour
	{
		public CommandNames CommandName;

		private UITutorialManual m_tutorialManual;

		public void Spawn()
		{
			if (m_tutorialManual == null)
			{
				m_tutorialManual = ResourcesManager.SpawnTutorialManual(CommandName, transform);
			}
		}

		public void Despawn()
		{
			if (m_tutorialManual != null)
			{
				m_tutorialManual.Despawn();
				m_tutorialManual = null;
			}
		}
	}
}
