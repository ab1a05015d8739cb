/*
 * Routes a character's named colors to three channels: blend colors to a CharacterBlendRenderer,
 * emission colors to a CharacterEmissionRenderer, and renderer colors to the base sprite color
 * here. Timed renderer colors live as XCharacterColor entries in _rendererColors while their
 * coroutine runs. Each coroutine checks that list for a higher-priority entry before applying or
 * resetting its own color, and a despawn callback drops the entry when it ends. It also pushes
 * sorting layer and enabled state to child sprites, tracks a weapon index for weapon emission, and
 * turns the sprite black during the black-and-white camera event.
 */
using System.Collections;
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
	public class CharacterRenderer : XSpriteRenderer
	{
		public Character Owner;                             // 소유자

		// Renderer ------------------
		public CharacterBlendRenderer BlendRenderer;        // Blend 값을 조절해 Hit나 Rush 효과를 줄 SpriteRenderer
		public CharacterEmissionRenderer EmissionRenderer;  // 발광 효과를 줄 SpriteRenderer

		public SpriteRenderer[] SpriteRendererChildren;     // 캐릭터의 장비들 Renderer
		public int NoWeaponIndex;                           // 무기가 없는 인덱스. 가장 높은 인덱스의 무기 컬러 적용

		public bool NoCharacterRendererColor;               // 캐릭터 렌더러 컬러 사용 안함

		/// <summary>
		/// Holds the running timed renderer colors. The same name can appear more than once because
		/// every start adds a new entry, and permanent colors are never added.
		/// </summary>
		protected List<XCharacterColor> _rendererColors = new List<XCharacterColor>();

		public SpriteRenderer MainRenderer
		{
			get { return this.spriteRenderer; }
		}

		public override void AutoGetComponents()
		{
			Owner = this.FindFirstParentCompnent<Character>();
			BlendRenderer = GetComponent<CharacterBlendRenderer>();
			EmissionRenderer = GetComponent<CharacterEmissionRenderer>();

			List<SpriteRenderer> rendererList = new List<SpriteRenderer>();
			// GetComponentsInChildren also returns this object's own SpriteRenderer. Disabled ones
			// are filtered out here, while the OnInit fallback keeps them.
			SpriteRendererChildren = GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < SpriteRendererChildren.Length; i++)
			{
				if (SpriteRendererChildren[i].enabled == true)
				{
					rendererList.Add(SpriteRendererChildren[i]);
				}
			}
			SpriteRendererChildren = rendererList.ToArray();
		}

		public override void AutoAddComponents()
		{
			if (BlendRenderer == null)
			{
				BlendRenderer = gameObject.AddComponent<CharacterBlendRenderer>();
			}
		}

		public override void AutoNaming()
		{
			if (Owner != null)
			{
				string.Format("Renderer ({0})", Owner.Name);
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (Owner == null)
			{
				Owner = this.FindFirstParentCompnent<Character>();
			}
			if (BlendRenderer == null)
			{
				BlendRenderer = GetComponent<CharacterBlendRenderer>();
			}
			if (EmissionRenderer == null)
			{
				EmissionRenderer = GetComponent<CharacterEmissionRenderer>();
			}
			if (SpriteRendererChildren == null)
			{
				SpriteRendererChildren = GetComponentsInChildren<SpriteRenderer>();
			}
		}

		protected override void RegisterGlobalEvent()
		{
			base.RegisterGlobalEvent();
			GlobalEvent.Register(GlobalEventType.CAMERA_BLACK_WHITE_ENABLED, OnEnabledBlackWhiteCamera);
			GlobalEvent.Register(GlobalEventType.CAMERA_BLACK_WHITE_DISABLED, OnDisabledBlackWhiteCamera);
		}

		protected override void UnregisterGlobalEvent()
		{
			base.UnregisterGlobalEvent();
			GlobalEvent.Unregister(GlobalEventType.CAMERA_BLACK_WHITE_ENABLED, OnEnabledBlackWhiteCamera);
			GlobalEvent.Unregister(GlobalEventType.CAMERA_BLACK_WHITE_DISABLED, OnDisabledBlackWhiteCamera);
		}

		protected virtual void OnEnabledBlackWhiteCamera()
		{
			// Calls the base color setter directly, so it bypasses the priority checks; a running
			// renderer color coroutine or the disable event will override it.
			SetRendererColor(Color.black);
		}

		protected virtual void OnDisabledBlackWhiteCamera()
		{
			ResetRendererColor();
		}

		public override void SetSortingLayer(string customSortingLayerName)
		{
			base.SetSortingLayer(customSortingLayerName);

			// Children get the same sorting layer name as the main renderer, so equipment stays on
			// the character's layer.
			if (SpriteRendererChildren != null)
			{
				for (int i = 0; i < SpriteRendererChildren.Length; i++)
				{
					SpriteRendererChildren[i].sortingLayerName = customSortingLayerName;
				}
			}
		}

		public virtual void SpawnRenderer()
		{
			ResetBlendColor();
			ResetRendererColor();
		}

		public void DespawnRenderer()
		{
			_rendererColors.Clear();
			ResetBlendColor();
			ResetRendererColor();
		}

		public virtual void DefenceRenderer()
		{ }

		public virtual void AttackReadyRenderer()
		{
			StartBlendAttackReady();
		}

		public virtual void SkillRenderer()
		{ }

		public virtual void SubWeaponRenderer()
		{ }

		public virtual void DashRenderer()
		{ }

		public virtual void DashAttackRenderer()
		{ }

		public override void SetEnabled(bool enabled)
		{
			if (spriteRenderer != null) { spriteRenderer.enabled = enabled; }

			if (SpriteRendererChildren != null)
			{
				for (int i = 0; i < SpriteRendererChildren.Length; i++)
				{
					SpriteRendererChildren[i].enabled = enabled;
				}
			}
		}

		/// <summary>
		/// Entry point for any named color: the data's Type picks the channel. Only the Renderer
		/// channel uses the XCharacterColor built here, with OnStopColorCoroutine as its despawn
		/// callback.
		/// </summary>
		public void StartMaterialColor(ColorNames colorName)
		{
			var colorData = JsonDataManager.FindColorDataClone(colorName);
			if (colorData == null || colorData.Name == ColorNames.None)
			{ return; }

			XCharacterColor colorInfo = new XCharacterColor(colorName);
			colorInfo.CallbackDespawn = OnStopColorCoroutine;

			switch (colorData.Type)
			{
				case ColorTypes.Blend:
					SetBlendColor(colorName);
					break;

				case ColorTypes.Emission:
					SetEmissionColor(colorName);
					break;

				case ColorTypes.Renderer:
					SetRendererColor(colorInfo);
					break;
			}
		}

		/// <summary>
		/// Renderer colors are removed by name, but a blend stop resets whatever blend is active,
		/// not only this one.
		/// </summary>
		public void StopMaterialColor(ColorNames colorName)
		{
			var colorData = JsonDataManager.FindColorDataClone(colorName);
			if (colorData == null || colorData.Name == ColorNames.None)
			{ return; }

			switch (colorData.Type)
			{
				case ColorTypes.Renderer:
					RemoveRendererColor(colorName);
					break;

				case ColorTypes.Blend:
					ResetBlendColor();
					break;
			}
		}

		// Blend
		public void ResetBlendColor()
		{
			// Also stops both blend coroutines, so no timed blend keeps running after the reset.
			if (BlendRenderer != null)
			{
				BlendRenderer.ResetBlendColor();
				BlendRenderer.StopBlendDuration();
				BlendRenderer.StopBlendRepetitive();
			}
		}

		private void SetBlendColor(ColorNames colorName)
		{
			if (BlendRenderer != null)
			{
				BlendRenderer.SetBlendColor(colorName);
			}
		}

		public void StartBlendColor(ColorNames colorName)
		{
			// Logs an error when no BlendRenderer exists, whereas StartMaterialColor's blend path
			// skips it silently.
			var colorData = JsonDataManager.FindColorDataClone(colorName);
			if (colorData != null)
			{
				if (BlendRenderer != null)
				{
					BlendRenderer.SetBlendColor(colorName);
				}
				else
				{
					Log.Error("블랜드 컬러를 적용할 수 없습니다. BlendRenderer가 없습니다. {0}", this.GetHierarchyPath());
				}
			}
		}

		// 발광 효과
		protected void SetEmissionColor(ColorNames colorName)
		{
			if (EmissionRenderer != null)
			{
				EmissionRenderer.SetEmissionColor(colorName);
			}
		}

		// 무기 컬러 설정
		public void ResetNoWeapon(int noWeapon = 1)
		{
			if (EmissionRenderer == null)
			{ return; }

			// Clears the index only when it is at or below the caller's level. For example, with
			// NoWeaponIndex 2, ResetNoWeapon(1) leaves it at 2 and skips the refresh.
			if (NoWeaponIndex <= noWeapon)
			{
				NoWeaponIndex = 0;
				RefreshWeaponEmission();
			}
		}

		public void SetNoWeapon(int noWeapon = 1)
		{
			if (EmissionRenderer == null)
			{ return; }

			// Only raises the index, so SetNoWeapon(1) after SetNoWeapon(2) changes nothing.
			if (NoWeaponIndex < noWeapon)
			{
				NoWeaponIndex = noWeapon;
				RefreshWeaponEmission();
			}
		}

		public bool CheckHigherNoWeapon(int value)
		{
			if (EmissionRenderer == null)
			{ return false; }

			return (NoWeaponIndex > value);
		}

		public void RefreshWeaponEmission()
		{
			if (EmissionRenderer == null)
			{ return; }

			// A weapon-type core takes precedence, and its core type picks the emission color;
			// otherwise the current weapon's name picks it.
			if (GameApp.data.core.Contains(CoreAttackMethods.Weapon))
			{
				var coreData = GameApp.data.core.Find(CoreAttackMethods.Weapon);
				if (coreData != null)
				{
					var core = coreData.GetCoreType();
					SetEmissionColor(core.ToEmissionColorName());
				}
			}
			else
			{
				var weapon = GameApp.data.weapon.CurrentWeaponName;
				SetEmissionColor(weapon.ToEmissionColorName());
			}
		}

		private void SetRendererColor(XCharacterColor colorInfo)
		{
			// This flag lets a character opt out of renderer colors; blend and emission colors are
			// still routed by StartMaterialColor.
			if (NoCharacterRendererColor) 
			{
				return;
			}

			switch (colorInfo.Data.Times)
			{
				case ColorTimes.Repetitive:
					StartRendererColorWithRepetitive(colorInfo);
					break;

				case ColorTimes.Duration:
					StartRendererColorWithDuration(colorInfo);
					break;

				case ColorTimes.Permanental:
					SetRendererColorWithPriority(colorInfo.Name);
					break;
			}
		}

		// 반복
		private void StartRendererColorWithRepetitive(XCharacterColor colorInfo)
		{
			if (colorInfo.ColorCoroutine == null)
			{
				colorInfo.ColorCoroutine = StartXCoroutine(ProcessRendererColorInterval(colorInfo));
				_rendererColors.Add(colorInfo);
			}
			else
			{
				Log.Error("이미 설정된 컬러 코루틴이 있습니다. {0}, {1}", Owner.Name.ToLogString(), colorInfo.Name);
			}
		}

		// 지속
		private void StartRendererColorWithDuration(XCharacterColor colorInfo)
		{
			if (colorInfo.ColorCoroutine == null)
			{
				colorInfo.ColorCoroutine = StartXCoroutine(ProcessRendererColorDuration(colorInfo));
				_rendererColors.Add(colorInfo);
			}
			else
			{
				Log.Error("이미 설정된 컬러 코루틴이 있습니다. {0}, {1}", Owner.Name.ToLogString(), colorInfo.Name);
			}
		}

		/// <summary> 지속형 컬러를 새로 시작하고 우선 순위를 체크한다.(레벨이 높은 컬러 우선 적용) </summary>
		private void SetRendererColorWithPriority(ColorNames newColorName)
		{
			if (newColorName == ColorNames.None)
			{ return; }

			var colorData = JsonDataManager.FindColorDataClone(newColorName);
			if (colorData == null || colorData.Name == ColorNames.None)
			{ return; }

			// The lookup only finds a running timed entry with the same name. Otherwise a fresh
			// entry is made just for the priority test and is not stored, so a permanent color is
			// not remembered for later checks.
			XCharacterColor colorInfo = FindRendererColorInfo(newColorName);
			if (colorInfo == null)
			{
				colorInfo = new XCharacterColor(newColorName);
			}

			if (CheckHigherPriorityRendererColor(colorInfo) == false)
			{
				SetRendererColor(colorData.Color);
			}
		}

		private XCharacterColor FindRendererColorInfo(ColorNames colorName)
		{
			for (int i = 0; i < _rendererColors.Count; ++i)
			{
				if (_rendererColors[i].Name == colorName)
				{
					return _rendererColors[i];
				}
			}
			return null;
		}

		private XCharacterColor[] FindRendererColorInfos(ColorNames colorName)
		{
			List<XCharacterColor> list = new List<XCharacterColor>();
			for (int i = 0; i < _rendererColors.Count; ++i)
			{
				if (_rendererColors[i].Name == colorName)
				{
					list.Add(_rendererColors[i]);
				}
			}
			return list.ToArray();
		}

		// 우선 순위가 높은 색상이 있는지 체크한다.
		private bool CheckHigherPriorityRendererColor(XCharacterColor colorInfo)
		{
			if (_rendererColors.Count > 0)
			{
				for (int i = 0; i < _rendererColors.Count; i++)
				{
					// Returns on the first entry in list order with a different name and a higher
					// priority, applying that entry's color, so it is not necessarily the highest
					// one. Entries with the same name never block each other.
					if (_rendererColors[i].Name != colorInfo.Name &&
						_rendererColors[i].Data.Priority > colorInfo.Data.Priority)
					{
						SetRendererColor(_rendererColors[i].Data.Color);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary> 지속형 렌더러 색상을 변경한다. </summary>
		private IEnumerator ProcessRendererColorDuration(XCharacterColor colorInfo)
		{
			if (CheckHigherPriorityRendererColor(colorInfo) == false)
			{
				SetRendererColor(colorInfo.Data.Color);
			}

			yield return new WaitForSeconds(colorInfo.Data.Duration);

			// On expiry the color is reset only if no higher entry holds the sprite; otherwise
			// that entry's color is applied instead.
			if (CheckHigherPriorityRendererColor(colorInfo) == false)
			{
				ResetRendererColor();
			}

			colorInfo.ColorCoroutine = null;
			// When set, this is OnStopColorCoroutine, which drops this entry from _rendererColors.
			if (colorInfo.CallbackDespawn != null)
			{
				colorInfo.CallbackDespawn(colorInfo);
			}
		}

		/// <summary> 반복형 렌더러 색상을 변경한다. </summary>
		private IEnumerator ProcessRendererColorInterval(XCharacterColor colorInfo)
		{
			float elapsedTime = 0f;
			// finished is true while the loop should keep going.
			bool finished = true;

			while (finished)
			{
				if (CheckHigherPriorityRendererColor(colorInfo) == false)
				{
					SetRendererColor(colorInfo.Data.Color);
				}

				yield return new WaitForSeconds(colorInfo.Data.Interval);
				elapsedTime += colorInfo.Data.Interval;

				if (CheckHigherPriorityRendererColor(colorInfo) == false)
				{
					ResetRendererColor();
				}

				yield return new WaitForSeconds(colorInfo.Data.RestTime);
				elapsedTime += colorInfo.Data.RestTime;

				// Each cycle shows the color for Interval and clears it for RestTime. For example,
				// Interval 0.2, RestTime 0.3 and Duration 1 give elapsed 0.5 then 1.0; 1 > 1.0
				// fails, so two cycles run. A Duration of zero or less repeats until the color is
				// removed.
				if (colorInfo.Data.Duration > 0.0f)
				{
					finished = (colorInfo.Data.Duration > elapsedTime);
				}
				else
				{
					finished = true;
				}
			}

			if (CheckHigherPriorityRendererColor(colorInfo) == false)
			{
				ResetRendererColor();
			}

			colorInfo.ColorCoroutine = null;
			if (colorInfo.CallbackDespawn != null)
			{
				colorInfo.CallbackDespawn(colorInfo);
			}
		}

		/// <summary> Renderer Color를 제거한다. </summary>
		private void RemoveRendererColor(ColorNames newColorName)
		{
			XCharacterColor[] colorInfos = FindRendererColorInfos(newColorName);
			for (int i = 0; i < colorInfos.Length; ++i)
			{
				// Every entry with this name is stopped and dropped, not just the first.
				StopXCoroutine(ref colorInfos[i].ColorCoroutine);
				colorInfos[i].CallbackDespawn = null;
				_rendererColors.Remove(colorInfos[i]);
			}

			// While other timed colors remain, their coroutines keep control of the sprite color,
			// so the base color is reset only when the list is empty.
			if (_rendererColors.Count == 0)
			{
				ResetRendererColor();
			}
		}

		private void OnStopColorCoroutine(XCharacterColor colorInfo)
		{
			// 컬러 정보가 있다면, 리스트에서 제거
			if (_rendererColors.Contains(colorInfo))
			{
				_rendererColors.Remove(colorInfo);
			}
		}
	}
}
