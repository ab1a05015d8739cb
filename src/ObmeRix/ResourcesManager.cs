/*
 * Loads and spawns game assets through one static class. Prefabs come by name from AssetManager.
 * Sprites come from Resources through a cache keyed by path. Every spawn ends in the Instantiate
 * overloads, which draw from LeanPool unless usePool is false, and Despawn hands objects back to
 * that pool. On top of these sit three kinds of helpers: visual effects gated by a VFXManager
 * limit check, world-following UI widgets placed on canvases fetched from CanvasManager, and
 * gameplay entities. Each helper sets up the spawned component in a fixed order before returning
 * it, and most return null when a name, prefab, canvas or component is missing.
 */
using System.Text;
using System.Collections.Generic;
using ObmeRix.Data;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
	/// <summary>
	/// Holds no instance state. All shared state lives in the two static fields below, which keep
	/// their contents for the life of the program unless ClearCache empties the cache.
	/// </summary>
	public class ResourcesManager
	{
		/// <summary>
		/// Reused buffer for the "texturePath/iconName" cache keys built in LoadSpriteInTexture. It
		/// is cleared before each use so text from an earlier call cannot end up in a new key.
		/// </summary>
		private static StringBuilder stringBuilder = new StringBuilder();
		/// <summary>
		/// Loaded assets keyed by path string. LoadResources and LoadSpriteInTexture fill it, and
		/// only ClearCache empties it. Keys carry no type, so one path maps to exactly one stored
		/// object.
		/// </summary>
		private static Dictionary<string, object> resourcesCache = new Dictionary<string, object>();

		/// <summary>
		/// Resolves the prefab by name first. An empty name or an unknown prefab logs and returns
		/// null before any limit check or spawn. Otherwise the work passes to the GameObject
		/// overload that attaches the effect to parent.
		/// </summary>
		public static XVisualEffect SpawnVFX(string prefabName, Transform parent, bool facingRight)
		{
			GameObject prefab = LoadGameObject(prefabName);
			if (prefab == null)
			{
				Log.Error("이펙트를 생성할 수 없습니다. prefabName: {0}.", prefabName);
				return null;
			}

			return SpawnVFX(prefab, parent, facingRight);
		}

		/// <summary>
		/// Same name lookup as above, then hands off to the world-position overload, which leaves
		/// the effect without a parent.
		/// </summary>
		public static XVisualEffect SpawnVFX(string prefabName, Vector3 position, bool facingRight)
		{
			GameObject prefab = LoadGameObject(prefabName);
			if (prefab == null)
			{
				Log.Error("이펙트를 생성할 수 없습니다. prefabName: {0}.", prefabName);
				return null;
			}

			return SpawnVFX(prefab, position, facingRight);
		}

		/// <summary>
		/// Spawns an effect at a fixed world position. The VFXManager limit check runs first and is
		/// keyed by prefab.name. When it reports the limit as exceeded, ForceDespawn is called for
		/// that name and this request returns null without spawning anything; otherwise the effect
		/// comes from Instantiate with pooling on.
		/// </summary>
		public static XVisualEffect SpawnVFX(GameObject prefab, Vector3 position, bool facingRight)
		{
			if (VFXManager.CheckMoreMaxLimitCount(prefab.name))
			{
				VFXManager.ForceDespawn(prefab.name);
				return null;
			}

			XVisualEffect monoBehaviour = Instantiate<XVisualEffect>(prefab, position);
			if (monoBehaviour != null)
			{
				// Null is passed to SetParent here, whereas the Transform overload passes the real
				// parent. Direction and facing are applied before RefreshGround, so the ground
				// refresh runs with parent and facing already final.
				monoBehaviour.SetParent(null);
				monoBehaviour.SetDirection(facingRight);
				monoBehaviour.SetFacingRight(facingRight);
				monoBehaviour.RefreshGround();
			}
			else
			{
				Log.Error("이펙트를 생성할 수 없습니다. prefabName: {0}.", prefab.name);
			}

			return monoBehaviour;
		}

		/// <summary>
		/// Spawns an effect attached to parent. The limit check runs before the parent null check,
		/// so an over-limit request still triggers ForceDespawn even when parent is null. A null
		/// parent then returns null without logging.
		/// </summary>
		public static XVisualEffect SpawnVFX(GameObject prefab, Transform parent, bool facingRight)
		{
			if (VFXManager.CheckMoreMaxLimitCount(prefab.name))
			{
				VFXManager.ForceDespawn(prefab.name);
				return null;
			}

			if (parent == null)
			{
				return null;
			}

			// The clone is spawned through the Vector3 overload at parent.position, so it starts
			// at the parent's world position with no parent. It is attached only by SetParent just
			// below, and the parent is also handed to the SetFacingRight overload.
			XVisualEffect monoBehaviour = Instantiate<XVisualEffect>(prefab, parent.position);
			if (monoBehaviour != null)
			{
				monoBehaviour.SetParent(parent);
				monoBehaviour.SetDirection(facingRight);
				monoBehaviour.SetFacingRight(parent, facingRight);
				monoBehaviour.RefreshGround();
			}
			else
			{
				Log.Error("이펙트를 생성할 수 없습니다. prefabName: {0}.", prefab.name);
			}

			return monoBehaviour;
		}

		/// <summary>
		/// Loads an asset from Resources once per path and serves later calls from resourcesCache.
		/// A first call with "Icons/Coin" runs Resources.Load and stores the result; a second call
		/// with the same path returns the stored object without loading. A null result is stored
		/// too, so a missing asset keeps returning null until ClearCache. An empty or null path
		/// logs an error and returns default(T), which is null for these object types.
		/// </summary>
		public static T LoadResources<T>(string path) where T : Object
		{
			if (string.IsNullOrEmpty(path) == false)
			{
				if (resourcesCache.ContainsKey(path) == false)
				{
					resourcesCache[path] = Resources.Load<T>(path);
				}

				// The stored object is cast to the T of this call. Because keys carry no type, a
				// path always returns the object that was stored first, whatever T a later caller
				// asks for.
				return (T)resourcesCache[path];
			}

			Log.Error("Faild to load resources. path is null.");
			return default(T);
		}

		/// <summary>
		/// Prefabs are looked up by name through AssetManager, never through Resources or
		/// resourcesCache. An empty name logs and returns null.
		/// </summary>
		public static GameObject LoadGameObject(string prefabName)
		{
			if (string.IsNullOrEmpty(prefabName) == false)
			{
				return AssetManager.GetPrefab(prefabName);
			}

			Log.Error("Faild to load resources. prefab name is null.");
			return null;
		}

		/// <summary>
		/// An empty file name returns null without logging, while a name AssetManager cannot find
		/// logs an error. Otherwise the asset's Clip is returned.
		/// </summary>
		public static AudioClip LoadClip(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}

			var asset = AssetManager.GetAudio(fileName);
			if (asset == null)
			{
				Log.Error("Failed to load audio asset. <color=white>{0}</color>", fileName);
				return null;
			}

			return asset.Clip;
		}

		/// <summary>
		/// Maps the file name to a Resources path with PathManager, then loads it through
		/// LoadResources, so the sprite is cached under that path. An unresolved path and a failed
		/// load log the same message; in the second case the null sprite is still returned.
		/// </summary>
		public static Sprite LoadSprite(string fileName)
		{
			string path = PathManager.FindImagePath(fileName);
			if (string.IsNullOrEmpty(path))
			{
				Log.Error("Failed to load sprite. <color=white>{0}</color>", fileName);
				return null;
			}

			Sprite sprite = LoadResources<Sprite>(path);
			if (sprite == null)
			{
				Log.Error("Failed to load sprite. <color=white>{0}</color>", fileName);
			}

			return sprite;
		}

		/// <summary>
		/// Runs Resources.LoadAll on every call and returns the first sprite whose name equals
		/// iconName. For texturePath "UI/Items" and iconName "Gem", the match is also stored in
		/// resourcesCache under the key "UI/Items/Gem". An empty path, or no sprite with that name,
		/// logs and returns null.
		/// </summary>
		public static Sprite LoadSpriteInTexture(string texturePath, string iconName)
		{
			if (string.IsNullOrEmpty(texturePath) == false)
			{
				var sprites = Resources.LoadAll<Sprite>(texturePath);
				for (int i = 0; i < sprites.Length; ++i)
				{
					if (sprites[i].name == iconName)
					{
						stringBuilder.Clear();
						stringBuilder.AppendFormat("{0}/{1}", texturePath, iconName);

						// Checks ContainsKey first because Dictionary.Add throws on an existing
						// key, which would happen the second time the same icon is found.
						if (resourcesCache.ContainsKey(stringBuilder.ToString()) == false)
						{
							resourcesCache.Add(stringBuilder.ToString(), sprites[i]);
						}
						return sprites[i];
					}
				}
			}

			Log.Error("Failed to load sprite in texture. <color=white>{0}</color>, {1}", iconName, texturePath);
			return null;
		}

		/// <summary>
		/// Empties the cache, so the next LoadResources call for any path goes back to
		/// Resources.Load. Objects already handed to callers stay as they are.
		/// </summary>
		public static void ClearCache()
		{
			resourcesCache.Clear();
		}

		/// <summary>
		/// Spawns by name under parent and returns T from the clone's root GameObject. GetComponent
		/// does not search children. A failed spawn returns default(T).
		/// </summary>
		public static T SpawnPrefab<T>(string prefabName, Transform parent)
		{
			GameObject clone = SpawnPrefab(prefabName, parent);
			if (clone != null)
			{
				return clone.GetComponent<T>();
			}

			return default(T);
		}

		/// <summary>
		/// Same as the parent version but at a world position with no parent, via the
		/// position-based Instantiate.
		/// </summary>
		public static T SpawnPrefab<T>(string prefabName, Vector3 position)
		{
			GameObject clone = SpawnPrefab(prefabName, position);
			if (clone != null)
			{
				return clone.GetComponent<T>();
			}

			return default(T);
		}

		/// <summary>
		/// Spawns from the pool with no parent, at the position and rotation stored on the prefab's
		/// own transform.
		/// </summary>
		public static GameObject SpawnPrefab(string prefabName)
		{
			GameObject prefab = LoadGameObject(prefabName);
			if (prefab != null)
			{
				return Instantiate(prefab, null);
			}
			return null;
		}

		public static GameObject SpawnPrefab(string prefabName, Transform parent)
		{
			GameObject prefab = LoadGameObject(prefabName);
			if (prefab != null)
			{
				return Instantiate(prefab, parent);
			}
			return null;
		}

		public static GameObject SpawnPrefab(string prefabName, Vector3 position)
		{
			GameObject prefab = LoadGameObject(prefabName);
			if (prefab != null)
			{
				return Instantiate(prefab, position);
			}
			return null;
		}

		/// <summary>
		/// Core spawn for all parent-based paths. With usePool true the clone comes from
		/// LeanPool.Spawn, so it may be a reused instance that Despawn later returns; with false it
		/// is a new Object.Instantiate copy. In both cases position and rotation come from the
		/// prefab's transform, not from parent; parent sets only the hierarchy.
		/// </summary>
		public static GameObject Instantiate(GameObject prefab, Transform parent = null, bool usePool = true)
		{
			if (prefab != null)
			{
				if (usePool)
				{
					return Lean.Pool.LeanPool.Spawn(prefab, prefab.transform.position, prefab.transform.rotation, parent);
				}
				else
				{
					// Written as Object.Instantiate because inside this class the bare name
					// resolves to the static Instantiate overloads declared here, not
					// UnityEngine's.
					return Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, parent);
				}
			}

			Log.Error("Failed to instantiate prefab. prafab is null.");
			return null;
		}

		/// <summary>
		/// Position-based core spawn. The clone gets the given world position and the prefab's
		/// rotation, and has no parent.
		/// </summary>
		public static GameObject Instantiate(GameObject prefab, Vector3 position, bool usePool = true)
		{
			if (prefab != null)
			{
				if (usePool)
				{
					return Lean.Pool.LeanPool.Spawn(prefab, position, prefab.transform.rotation);
				}
				else
				{
					return Object.Instantiate(prefab, position, prefab.transform.rotation);
				}
			}

			Log.Error("Failed to instantiate prefab. prafab is null.");
			return null;
		}

		/// <summary>
		/// Generic wrapper over the parent overload. It returns T from the clone's root, or
		/// default(T) when nothing was spawned.
		/// </summary>
		public static T Instantiate<T>(GameObject prefab, Transform parent = null, bool usePool = true)
		{
			GameObject clone = Instantiate(prefab, parent, usePool);
			if (clone != null)
			{
				return clone.GetComponent<T>();
			}

			return default(T);
		}

		public static T Instantiate<T>(GameObject prefab, Vector3 position, bool usePool = true)
		{
			GameObject clone = Instantiate(prefab, position, usePool);
			if (clone != null)
			{
				return clone.GetComponent<T>();
			}

			return default(T);
		}

		/// <summary>
		/// Hands the clone back to LeanPool after delay seconds. Only clones made with usePool true
		/// came from that pool.
		/// </summary>
		public static void Despawn(GameObject clone, float delay = 0.0f)
		{
			Lean.Pool.LeanPool.Despawn(clone, delay);
		}

		/// <summary>
		/// Shared setup for all world-following bars. The bar is spawned with no parent and its
		/// UIFollowObject is bound to follow. The screen offset is written only when offset is
		/// non-zero, so Vector2.zero keeps the offset already on the prefab. The UIProgressBar then
		/// has its value text reset, its description cleared and a fade-in started. A prefab
		/// without UIProgressBar logs and returns null.
		/// </summary>
		private static UIProgressBar SpawnProgressBar(string prefabName, Transform follow, Vector2 offset)
		{
			GameObject spawnObj = SpawnPrefab(prefabName);
			if (spawnObj == null)
			{
				return null;
			}

			var followObject = spawnObj.GetComponent<UIFollowObject>();
			if (followObject != null)
			{
				followObject.Setup(follow);

				if (offset.IsZero() == false)
				{
					followObject.ScreenOffset = offset;
				}
			}

			var healthBar = spawnObj.GetComponent<UIProgressBar>();
			if (healthBar != null)
			{
				healthBar.ResetValueText();
				healthBar.SetDescText(null); // 몬스터 체력바에는 Desc을 지원하지 않음
				healthBar.FadeIn();
			}
			else
			{
				Log.Error("Failed to spawn progress bar. <color=white>{0}</color>", prefabName);
			}

			return healthBar;
		}

		/// <summary>
		/// Same prefab as SpawnHealthBar, but with a zero offset and UseValueText left as the
		/// prefab sets it.
		/// </summary>
		public static UIProgressBar SpawnMonsterHealthBar(Transform follow)
		{
			return SpawnProgressBar("UIMonsterHealthBar", follow, Vector2.zero);
		}

		/// <summary>
		/// UseValueText is set from GameOption.ShowMonsterHealthValue when the bar is spawned.
		/// </summary>
		public static UIProgressBar SpawnHealthBar(Transform follow, Vector2 offset)
		{
			UIProgressBar bar = SpawnProgressBar("UIMonsterHealthBar", follow, offset);
			if (bar != null)
			{
				bar.UseValueText = GameOption.ShowMonsterHealthValue;
			}

			return bar;
		}

		/// <summary>
		/// The bar goes through SpawnProgressBar first so the shared setup applies. The
		/// UIEliteHealthBar on the same GameObject is then returned, or null if it is absent.
		/// </summary>
		public static UIEliteHealthBar SpawnEliteHealthBar(Transform follow, Vector2 offset)
		{
			UIProgressBar bar = SpawnProgressBar("UIEliteHealthBar", follow, offset);
			if (bar != null)
			{
				bar.UseValueText = GameOption.ShowMonsterHealthValue;
				return bar.GetComponent<UIEliteHealthBar>();
			}

			return null;
		}

		/// <summary>
		/// Same two-step lookup as the elite health bar, returning the UIBarrierGauge on the bar's
		/// GameObject.
		/// </summary>
		public static UIBarrierGauge SpawnEliteBarrierBar(Transform follow, Vector2 offset)
		{
			UIProgressBar bar = SpawnProgressBar("UIEliteBarrierBar", follow, offset);
			if (bar != null)
			{
				bar.UseValueText = GameOption.ShowMonsterHealthValue;
				return bar.GetComponent<UIBarrierGauge>();
			}

			return null;
		}

		/// <summary>
		/// Follows the owner's HUDPoint. SetOwner runs before Setup, so Setup is called with the
		/// owner already assigned. A missing UIPlayerBarrierGauge returns null without a log.
		/// </summary>
		public static UIBarrierGauge SpawnPlayerBarrierBar(Character owner, Vector2 offset)
		{
			UIProgressBar bar = SpawnProgressBar("UIPlayerBarrierBar", owner.HUDPoint, offset);
			if (bar != null)
			{
				UIPlayerBarrierGauge gauge = bar.GetComponent<UIPlayerBarrierGauge>();
				if (gauge != null)
				{
					gauge.SetOwner(owner);
					gauge.Setup();
				}

				return gauge;
			}

			return null;
		}

		/// <summary>
		/// This and SpawnAmmoProgressBar run only the shared bar setup. Unlike the monster bars,
		/// they leave UseValueText as the prefab has it.
		/// </summary>
		public static UIProgressBar SpawnStagePortBar(Transform follow, Vector2 offset)
		{
			return SpawnProgressBar("UIStagePortBar", follow, offset);
		}

		public static UIProgressBar SpawnAmmoProgressBar(Transform follow, Vector2 offset)
		{
			return SpawnProgressBar("UIAmmoProgressBar", follow, offset);
		}

		/// <summary>
		/// Places the group under the IngameVFX canvas and binds it to followPoint. DeactiveAll is
		/// called before the group is returned to the caller.
		/// </summary>
		public static UIStackGroup SpawnStackGroup(Transform followPoint)
		{
			string prefabName = "UIStackGroup";
			if (string.IsNullOrEmpty(prefabName))
			{
				return null;
			}
			// The IngameVFX canvas is the parent for the world-following widgets below. When
			// CanvasManager has none, these methods return null without logging; a failed spawn or
			// a missing component falls through to the error log instead.
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIStackGroup>();
				if (component != null)
				{
					component.DeactiveAll();
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// 엘리트몬스터의 상태이상을 표시해주는 UI 생성
		/// </summary>
		public static UIEliteAbility SpawnUIEliteAbilityGroup(Transform followPoint, string buffName)
		{
			// Binds the follower first, then passes buffName to Set. A missing UIFollowObject does
			// not stop the component from being returned.
			string prefabName = "UIEliteAbility";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIEliteAbility>();
				if (component != null)
				{
					component.Set(buffName);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Follows through the widget's own SetFollowTarget rather than UIFollowObject. The
		/// countdown is started with count before the target is set.
		/// </summary>
		public static UICountdown SpawnCountdown(int count, Transform target)
		{
			string prefabName = "UICountdown";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UICountdown>();
				if (component != null)
				{
					component.StartCountdown(count);
					component.SetFollowTarget(target);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Like the countdown, the text is set first and then the widget's own SetFollowTarget
		/// binds it to target.
		/// </summary>
		public static UIFollowText SpawnFollowText(string content, Transform target)
		{
			string prefabName = "UIFollowText";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UIFollowText>();
				if (component != null)
				{
					component.SetText(content);
					component.SetFollowTarget(target);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Setup receives the speaker, tutorial, completion flag and affinity. The follow targets
		/// are then set, and Open is called last, so the bubble opens with its content and targets
		/// already in place.
		/// </summary>
		public static UISpeechBubble SpawnSpeechBubble(NpcNames talkCharacter, TutorialNames tutorial, bool isComplete, int affinity, Transform[] targets)
		{
			string prefabName = "UISpeechBubble";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UISpeechBubble>();
				if (component != null)
				{
					component.Setup(talkCharacter, tutorial, isComplete, affinity);
					component.SetFollowTargets(targets);
					component.Open();
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Unlike most helpers here, a failed spawn returns null without logging. The UIExclamation
		/// lookup is returned as it is, null included.
		/// </summary>
		public static UIExclamation SpawnUIExclamation(Transform follow)
		{
			string prefabName = "UIExclamation";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(follow);
				}

				return spawnObj.GetComponent<UIExclamation>();
			}

			return null;
		}

		/// <summary>
		/// Needs a player character because the prompt follows the player's InteractionPoint, not a
		/// passed transform. WorldOffset is assigned before Setup, and the single command name sets
		/// both the text and the icon.
		/// </summary>
		public static UIInteraction SpawnInteractionCommand(CommandNames commandName, Vector3 worldOffset)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.WorldOffset = worldOffset;
					followObject.Setup(CharacterManager.playerCharacter.InteractionPoint);
				}

				var component = spawnObj.GetComponent<UIInteraction>();
				if (component != null)
				{
					component.SetCommandText(commandName);
					component.SetCommandIcon(commandName);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Returns null when there is no player character, even though the prompt follows
		/// followPoint. The icon is fixed to CommandNames.Interaction and the text comes from the
		/// string key.
		/// </summary>
		public static UIInteraction SpawnInteraction(string key, Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIInteraction>();
				if (component != null)
				{
					component.SetCommandIcon(CommandNames.Interaction);
					component.SetTextStringKey(key);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Same steps as SpawnInteraction except that the icon is CommandNames.Talk.
		/// </summary>
		public static UIInteraction SpawnSecondInteraction(string key, Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIInteraction>();
				if (component != null)
				{
					component.SetCommandIcon(CommandNames.Talk);
					component.SetTextStringKey(key);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}


		/// <summary>
		/// Runs the same steps as SpawnSecondInteraction: Talk icon, text from the string key.
		/// </summary>
		public static UIInteraction SpawnTalkInteraction(string key, Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIInteraction>();
				if (component != null)
				{
					component.SetCommandIcon(CommandNames.Talk);
					component.SetTextStringKey(key);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Has no player-character check. The follower is bound first, then Setup receives the
		/// currency and the price.
		/// </summary>
		public static UIPriceInteraction SpawnPriceInteraction(CurrencyNames currenyName, int price, Transform followPoint)
		{
			string prefabName = "UIPriceInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIPriceInteraction>();
				if (component != null)
				{
					component.Setup(currenyName, price);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Only binds the follower; the UIRiskInteraction is returned without further setup.
		/// </summary>
		public static UIRiskInteraction SpawnRiskInteraction(Transform followPoint)
		{
			string prefabName = "UIRiskInteraction";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIRiskInteraction>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Setup with the command name runs before PlaySpawnAnimation, so the animation starts on
		/// an already configured manual.
		/// </summary>
		public static UITutorialManual SpawnTutorialManual(CommandNames commandName, Transform target)
		{
			string prefabName = "UITutorialManual";
			var canvas = CanvasManager.Get(CanvasOrderNames.IngameVFX);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(target);
				}

				var component = spawnObj.GetComponent<UITutorialManual>();
				if (component != null)
				{
					component.Setup(commandName);
					component.PlaySpawnAnimation();
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Detail panels use the Ingame canvas instead of IngameVFX and are parented under
		/// IngameCanvas.DetailsGroup. This one returns the UIGearDetails lookup directly, so a
		/// missing component yields null without the error log.
		/// </summary>
		public static UIGearDetails SpawnGearDetails(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIGearDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				return spawnObj.GetComponent<UIGearDetails>();
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Binds the follower, then calls Setup with gearName. A missing component logs and returns
		/// null.
		/// </summary>
		public static UIRiskGearDetails SpawnRiskGearDetails(GearNames gearName, Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIRiskGearDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIRiskGearDetails>();
				if (component != null)
				{
					component.Setup(gearName);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Same flow as the risk gear panel, with Setup taking the weapon name.
		/// </summary>
		public static UIWeaponDetails SpawnWeaponDetails(WeaponNames WeaponName, Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIWeaponDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIWeaponDetails>();
				if (component != null)
				{
					component.Setup(WeaponName);
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}
		/// <summary>
		/// Like the dice and limitation panels below, binds the follower and returns the component
		/// with no further setup.
		/// </summary>
		public static UICookingDetails SpawnCookingDetails(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UICookingDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UICookingDetails>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}


		public static UIDiceDetails SpawnDiceDetails(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIDiceDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIDiceDetails>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		public static UILimitationDetails SpawnLimitationDetails(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UILimitationDetails";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			IngameCanvas ingameCanvas = canvas.GetComponent<IngameCanvas>();
			var spawnObj = SpawnPrefab(prefabName, ingameCanvas.DetailsGroup);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UILimitationDetails>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Sits directly under the Ingame canvas rather than DetailsGroup. It uses the component's
		/// own Follow method instead of UIFollowObject, and calls Follow before Setup.
		/// </summary>
		public static UIRiskWarnings SpawnRiskWarnings(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UIRiskWarnings";

			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var riskWarnings = spawnObj.GetComponent<UIRiskWarnings>();
				if (riskWarnings != null)
				{
					riskWarnings.Follow(followPoint);
					riskWarnings.Setup();
					return riskWarnings;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Description widgets go under the caller's parent with no canvas lookup. Having no player
		/// character still returns null before anything is spawned.
		/// </summary>
		public static UCCoreItemDesc SpawnCoreDecription(Transform parent)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UCCoreItemDesc";

			var spawnObj = SpawnPrefab(prefabName, parent);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UCCoreItemDesc>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}
		public static UCGearItemDesc SpawnGearDecription(Transform parent)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UCGearItemDesc";

			var spawnObj = SpawnPrefab(prefabName, parent);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UCGearItemDesc>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}
		public static UCRiskGearItemDesc SpawnRiskGearDecription(Transform parent)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}
			string prefabName = "UCRiskGearItemDesc";

			var spawnObj = SpawnPrefab(prefabName, parent);
			if (spawnObj != null)
			{
				var component = spawnObj.GetComponent<UCRiskGearItemDesc>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		/// <summary>
		/// Placed at the Ingame canvas root, not DetailsGroup, and returned after only the follower
		/// is bound.
		/// </summary>
		public static UIExchangeCore SpawnExchangeCore(Transform followPoint)
		{
			if (CharacterManager.playerCharacter == null)
			{
				return null;
			}

			string prefabName = "UIExchangeCore";
			var canvas = CanvasManager.Get(CanvasOrderNames.Ingame);
			if (canvas == null)
			{
				return null;
			}
			var spawnObj = SpawnPrefab(prefabName, canvas.transform);
			if (spawnObj != null)
			{
				var followObject = spawnObj.GetComponent<UIFollowObject>();
				if (followObject != null)
				{
					followObject.Setup(followPoint);
				}

				var component = spawnObj.GetComponent<UIExchangeCore>();
				if (component != null)
				{
					return component;
				}
			}

			Log.Error("Failed to spawn {0}.", prefabName);
			return null;
		}

		#region 동적생성되는 오브젝트들

		/// <summary>
		/// Spawns the pooled entity under parent, then sets localPosition to zero, because the
		/// spawn itself places the clone at the prefab's stored position. A null parent is accepted
		/// and spawns it with no parent.
		/// </summary>
		public static StackEntity SpawnStackEntity(Transform parent = null)
		{
			string name = "StackEntity";
			StackEntity clone = SpawnPrefab<StackEntity>(name, parent);
			if (clone != null)
			{
				clone.localPosition = Vector3.zero;
			}
			else
			{
				Log.Error("Failed to spawn {0}.", name);
			}
			return clone;
		}

		public static BuffEntity SpawnBuffEntity(Transform parent = null)
		{
			string name = "BuffEntity";
			BuffEntity clone = SpawnPrefab<BuffEntity>(name, parent);
			if (clone != null)
			{
				clone.localPosition = Vector3.zero;
			}
			else
			{
				Log.Error("Failed to spawn {0}.", name);
			}
			return clone;
		}

		public static BuffArea SpawnBuffArea(Transform parent = null)
		{
			string name = "BuffArea";
			BuffArea clone = SpawnPrefab<BuffArea>(name, parent);
			if (clone != null)
			{
				clone.localPosition = Vector3.zero;
			}
			else
			{
				Log.Error("Failed to spawn {0}.", name);
			}
			return clone;
		}

		public static PassiveEntity SpawnPassiveEntity(Transform parent = null)
		{
			string name = "PassiveEntity";
			PassiveEntity clone = SpawnPrefab<PassiveEntity>(name, parent);
			if (clone != null)
			{
				clone.localPosition = Vector3.zero;
			}
			else
			{
				Log.Error("Failed to spawn {0}.", name);
			}
			return clone;
		}

		/// <summary>
		/// Looks up the hitmark data first; a missing hitmark logs and returns null before any
		/// spawn. The entity is then set up in order: owner, hitmark name, Initialize, then
		/// localPosition, so Initialize runs with owner and hitmark already set.
		/// </summary>
		public static AttackEntity SpawnAttackEntity(Character owner, HitmarkNames hitmarkName, Transform parent)
		{
			HitmarkAssetData hitmark = AssetManager.FindHitmarkDataClone(hitmarkName);
			if (hitmark != null)
			{
				string name = "AttackEntity";
				// The prefab name comes from the hitmark's entity type. None keeps "AttackEntity";
				// any other value gives "Attack" plus the type name plus "Entity", so a value
				// named Beam yields "AttackBeamEntity".
				if (hitmark.AttackEntityType != AttackEntityTypes.None)
				{
					name = string.Format("Attack{0}Entity", hitmark.AttackEntityType.ToString());
				}

				AttackEntity attackEntity = SpawnPrefab<AttackEntity>(name, parent);
				if (attackEntity != null)
				{
					attackEntity.SetOwner(owner);
					attackEntity.HitmarkName = hitmarkName;
					attackEntity.Initialize();
					attackEntity.localPosition = Vector3.zero;
					return attackEntity;
				}

				Log.Error("Failed to spawn {0}. hitmarkName: {1}", name, hitmarkName.ToLogString());
			}
			else
			{
				Log.Error("Failed to spawn 'AttackEntity'. hitmarkName: {0}", hitmarkName.ToLogString());
			}

			return null;
		}

		/// <summary>
		/// Same spawn-then-zero-localPosition pattern as the entities above, but parent has no
		/// default value.
		/// </summary>
		public static ActiveGearEntity SpawnActiveGearEntity(Transform parent)
		{
			string name = "ActiveGearEntity";
			ActiveGearEntity component = SpawnPrefab<ActiveGearEntity>(name, parent);
			if (component != null)
			{
				component.localPosition = Vector3.zero;
			}
			else
			{
				Log.Error("Failed to spawn {0}.", name);
			}

			return component;
		}

		/// <summary>
		/// Spawns a drop at a world position with no parent and stores value on it. A failed spawn
		/// returns null without logging here.
		/// </summary>
		public static DropObject SpawnDropObject(string prefabName, Vector3 position, int value)
		{
			DropObject component = SpawnPrefab<DropObject>(prefabName, position);
			if (component != null)
			{
				component.SetValue(value);
			}

			return component;
		}

		/// <summary>
		/// Same spawn, but sets targetCharacter as the mover target instead of storing a value.
		/// </summary>
		public static DropObject SpawnDropObject(string prefabName, Vector3 position, Character targetCharacter)
		{
			DropObject component = SpawnPrefab<DropObject>(prefabName, position);
			if (component != null)
			{
				component.SetMoverTarget(targetCharacter);
			}

			return component;
		}

		#endregion 동적생성되는 오브젝트들
	}
}
