/*
 * Pools sound-effect objects under one root that survives scene loads. Playing takes an object
 * from the despawned stack, or builds one with AudioSource, RefreshVolume and AudioObject, and
 * adds it to the spawned list. StopSFX moves it back to the stack. One-shot objects call StopSFX
 * themselves when their clip ends; looping ones stay until a caller stops them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Audio
{
	/// <summary>
	/// 효과음 재생
	/// - AudioObject 를 재사용(풀)하여 효과음을 한번 또는 반복 재생한다.
	/// - AudioObject 의 볼륨은 RefreshVolume 이 게임 설정(마스터 x 효과음)에 맞춘다.
	/// </summary>
	public static class AudioManager
	{
		private const string kRootName = "AudioManager";

		private static GameObject s_root;
		private static readonly List<AudioObject> s_spawned = new List<AudioObject>();
		private static readonly Stack<AudioObject> s_despawned = new Stack<AudioObject>();

		#region Play

		public static AudioObject PlaySFXOneShot(AudioClip clip, Vector3 position = default(Vector3))
		{
			return Play(clip, position, false);
		}

		public static AudioObject PlaySFXLoop(AudioClip clip, Vector3 position = default(Vector3))
		{
			return Play(clip, position, true);
		}

		public static bool StopSFX(AudioObject audioObject)
		{
			if (audioObject == null)
			{
				return false;
			}

			// Only objects in the spawned list are returned. A second StopSFX on the same object
			// gives false, so it is never pushed twice.
			if (!s_spawned.Remove(audioObject))
			{
				return false;
			}

			audioObject.Stop();
			audioObject.SetActive(false);
			s_despawned.Push(audioObject);
			return true;
		}

		private static AudioObject Play(AudioClip clip, Vector3 position, bool isLoop)
		{
			// A null clip returns null without taking an object from the pool.
			if (clip == null)
			{
				return null;
			}

			AudioObject audioObject = Spawn();
			audioObject.Play(clip, position, isLoop);
			return audioObject;
		}

		#endregion // Play

		#region Pool

		private static AudioObject Spawn()
		{
			CheckRoot();

			AudioObject audioObject = null;
			// Popped entries that compare as null (destroyed objects) are skipped until a live one
			// is found or the stack is empty.
			while (s_despawned.Count > 0 && audioObject == null)
			{
				audioObject = s_despawned.Pop();
			}

			if (audioObject == null)
			{
				audioObject = Create();
			}

			audioObject.SetActive(true);
			s_spawned.Add(audioObject);
			return audioObject;
		}

		private static AudioObject Create()
		{
			GameObject go = new GameObject("AudioObject");
			go.transform.SetParent(s_root.transform);

			AudioSource source = go.AddComponent<AudioSource>();

			// The volume follows master × SFX from the game settings.
			RefreshVolume volume = go.AddComponent<RefreshVolume>();
			volume.Source = source;
			volume.AudioType = AudioTypes.SFX;

			AudioObject audioObject = go.AddComponent<AudioObject>();
			audioObject.Source = source;
			audioObject.Volume = volume;
			return audioObject;
		}

		/// <summary>
		/// 효과음 오브젝트들은 씬이 바뀌어도 유지된다. 루트가 제거된 경우 풀을 비우고 다시 만든다.
		/// </summary>
		private static void CheckRoot()
		{
			if (s_root != null)
			{
				return;
			}

			// When the root is gone, its pooled children went with it, so both lists are emptied
			// before a new root is made.
			s_spawned.Clear();
			s_despawned.Clear();

			s_root = new GameObject(kRootName);
			// This keeps the root and every pooled child alive across scene loads.
			Object.DontDestroyOnLoad(s_root);
		}

		#endregion // Pool
	}
}
