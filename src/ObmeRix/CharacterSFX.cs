/*
 * Plays one of a character's audio clips, either as a loop or as a one-shot at the character's
 * position. The clip is chosen at random, in rotation, by a caller's index, or by keeping the last
 * index. The AudioObject handle is kept only when UseCustomDespawn is set. That kept handle is
 * what Stop halts and what NoDuplicate checks.
 */
using ObmeRix.Audio;
using UnityEngine;

namespace ObmeRix
{
    public class CharacterSFX : CharacterFX
    {
        public bool UseCustomDespawn;
        public bool NoDuplicate;
        public bool UseRandom;
        public bool UseIndex;
        public bool UseCircular;
        public bool UseLoop;
        public AudioClip[] m_clips;

        protected int m_current;

        [SerializeField]
        protected AudioObject m_spawned;

        public void Play(int index = 0)
        {
            if (!TrySpawnAudioObject())
            {
                return;
            }

            // Mode flags are checked in the order random, circular, index; with none of them set,
            // the previous m_current is played again.
            if (UseRandom)
            {
                m_current = RandomEx.Range(0, m_clips.Length);
            }
            else if (UseCircular)
            {
                m_current = Mathf.Max(m_current + 1, 0);
            }
            else if (UseIndex)
            {
                m_current = Mathf.Max(index, 0);
            }

            // Out-of-range indices wrap to the first clip. With 3 clips, circular play after index
            // 2 moves to 3 and then resets to 0.
            if (m_current >= m_clips.Length)
            {
                m_current = 0;
            }

            if (m_clips[m_current] != null)
            {
                if (UseLoop)
                {
                    AudioObject audioObject = AudioManager.PlaySFXLoop(m_clips[m_current]);
                    RegisterAudioObject(audioObject);
                }
                else
                {
                    AudioObject audioObject = AudioManager.PlaySFXOneShot(m_clips[m_current], position);
                    RegisterAudioObject(audioObject);
                }
            }
        }

        public void Stop()
        {
            if (m_spawned != null)
            {
                AudioManager.StopSFX(m_spawned);
                m_spawned = null;
            }
        }

        private bool TrySpawnAudioObject()
        {
            if (m_clips == null)
            {
                return false;
            }

            if (m_clips.Length == 0)
            {
                return false;
            }

            // Without UseCustomDespawn no handle is ever kept, so this guard never blocks
            // playback.
            if (NoDuplicate && m_spawned != null)
            {
                return false;
            }

            return true;
        }

        private void RegisterAudioObject(AudioObject audioObject)
        {
            if (UseCustomDespawn)
            {
                m_spawned = audioObject;
            }
        }
    }
}
