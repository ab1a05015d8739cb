/*
 * Lists the player's cores as pooled UCCoreItem rows under Grid, with one shared description
 * panel. Rows are built in sorted order on start and on enable, and all of them are despawned on
 * disable. OnMove selects the row at _selectedIndex and moves the panel to that row's DescPoint.
 * Blocking input deselects every row and despawns the panel; unblocking spawns it again.
 */
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
	public class UCCoreItemScrollView : UCBaseScrollView
	{
		public List<UCCoreItem> MyCoreItems = new List<UCCoreItem>();
		public Transform DescriptionPoint;
		public UCCoreItemDesc Decription;

		protected override void OnStart()
		{
			base.OnStart();

			// Runs on both start and enable. ContainsItemKey skips rows that already exist, so the
			// two calls never add a core twice.
			Initialize();
		}

		protected override void OnEnabled()
		{
			base.OnEnabled();

			Initialize();
		}

		protected override void OnDisabled()
		{
			base.OnDisabled();

			ClearItems();
		}

		protected void Initialize()
		{
			if (GameApp.data == null) { return; }

			List<XCore> cores = GetSortedCores();

			for (int i = 0; i < cores.Count; i++)
			{
				if (!ContainsItemKey(cores[i].TID))
				{
					AddItem(cores[i].TID);
				}
			}
		}

		private List<XCore> GetSortedCores()
		{
			XCore[] cores = GameApp.data.core.Cores;
			List<XCore> sortedCores = new List<XCore>();
			// Copied into a new list so that sorting leaves the data's own array order untouched.
			sortedCores.AddRange(cores);
			SortEx.SortCores(sortedCores);
			return sortedCores;
		}

		public override void SetInputBlock(bool value)
		{
			base.SetInputBlock(value);

			if (base.InputBlock)
			{
				for (int i = 0; i < MyCoreItems.Count; i++)
				{
					MyCoreItems[i].Deselect();
				}
			}

			// With no rows, the panel is neither spawned nor removed.
			if (MyCoreItems.Count > 0)
			{
				if (value)
				{
					DespawnCoreItemDescription();
				}
				else
				{
					SpawnCoreItemDescription();
				}
			}
		}

		protected override void OnMove()
		{
			for (int i = 0; i < MyCoreItems.Count; i++)
			{
				if (_selectedIndex == i)
				{
					MyCoreItems[i].Select();
					SpawnCoreItemDescription();
					// Spawning does nothing when the panel already exists, so a single panel moves
					// from row to row.
					SetupCoreItemDescription(MyCoreItems[i].CoreName, MyCoreItems[i].DescPoint.position);
				}
				else
				{
					MyCoreItems[i].Deselect();
				}
			}
		}

		public void SelectFirstItem()
		{
			OnMove();
		}

		private void SpawnCoreItemDescription()
		{
			if (Decription == null)
			{
				Decription = ResourcesManager.SpawnCoreDecription(this.DescriptionPoint);
			}
		}

		private void DespawnCoreItemDescription()
		{
			if (Decription != null)
			{
				ResourcesManager.Despawn(Decription.gameObject, 0f);
				// Cleared so that the next spawn creates a new panel instead of reusing the
				// despawned one.
				Decription = null;
			}
		}

		private void SetupCoreItemDescription(CoreNames coreName, Vector3 descPosition)
		{
			if (Decription != null)
			{
				Decription.Setup(coreName);
				Decription.SetIsMine(true);
				Decription.position = descPosition;
			}
		}

		public bool ContainsItemKey(int coreTID)
		{
			if (MyCoreItems == null || MyCoreItems.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < MyCoreItems.Count; i++)
			{
				// Compares by the enum's integer value, which matches the TID passed to AddItem.
				if (MyCoreItems[i].CoreName.Enum32ToInt<CoreNames>() == coreTID)
				{
					return true;
				}
			}
			return false;
		}

		public void AddItem(int coreTID)
		{
			CoreNames coreName = coreTID.IntToEnum32<CoreNames>();

			string resourceName = "UCCoreItem";
			if (!string.IsNullOrEmpty(resourceName))
			{
				UCCoreItem item = ResourcesManager.SpawnPrefab<UCCoreItem>(resourceName, Grid.transform);
				if (item != null)
				{
					item.localScale = Vector3.one;
					// SetAddLevel turns a cap of 0 into 999, so list rows show the plain owned
					// level and never the double-level mark.
					item.SetAddLevel(0, 0);
					item.Setup(coreName);
					item.Deselect();
					MyCoreItems.Add(item);
				}
			}
		}

		public void ClearItems()
		{
			if (MyCoreItems == null || MyCoreItems.Count == 0)
			{
				return;
			}

			for (int i = 0; i < MyCoreItems.Count; i++)
			{
				ResourcesManager.Despawn(MyCoreItems[i].gameObject, 0f);
			}
			// Cleared after despawning so the next Initialize rebuilds every row.
			MyCoreItems.Clear();
		}
	}
}
