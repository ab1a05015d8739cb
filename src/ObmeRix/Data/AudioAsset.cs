/*
 * Holds a serialized list of audio entries and a lookup from clip name to list index built from
 * that list. Load must run before Find, because only Load creates the dictionary; AssetManager
 * calls it right after loading the asset. CreateData builds an entry from a clip with volume 1 and
 * MaxCount 10 but does not add it to the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix.Data
{
    [CreateAssetMenu(fileName = "AudioAsset", menuName = "ObmeRix/AudioAsset", order = 1)]
    public class AudioAsset : ScriptableObject
    {
        public List<AudioAssetData> AudioDataList;
        private Dictionary<string, int> dictionary;

        public AudioAssetData CreateData(AudioClip clip)
        {
            var newData = new AudioAssetData()
            {
                Clip = clip,
                ClipName = clip.name,
                Volume = 1f,
                MaxCount = 10,
            };
            return newData;
        }

        public void Load()
        {
            // Rebuilt from scratch on each call, so list edits made since the last Load are
            // indexed only after Load runs again.
            dictionary = new Dictionary<string, int>();

            if (AudioDataList.Count > 0)
            {
                for (int i = 0; i < AudioDataList.Count; i++)
                {
                    // For a repeated ClipName the first index is kept, and later entries are
                    // logged and cannot be reached by name.
                    if (!dictionary.ContainsKey(AudioDataList[i].ClipName))
                    {
                        dictionary.Add(AudioDataList[i].ClipName, i);
                    }
                    else
                    {
                        // 같은 이름의 오디오 클립 에셋이 추가되지 않도록 조치
                        Log.Error("같은 이름의 AudioData가 있습니다. AudioClip을 추가할 수 없습니다. {0}({1})",
                            AudioDataList[i].Clip.name,
                            AudioDataList[i].ClipName);
                    }
                }
            }
        }

        public AudioAssetData Find(string clipName)
        {
            if (dictionary.ContainsKey(clipName))
            {
                int index = dictionary[clipName];
                // Rejects a stored index beyond the list's current end, as happens if entries were
                // removed after Load.
                if (AudioDataList.Count > index)
                {
                    return AudioDataList[index];
                }
            }

            Log.Error("Failed to find audio asset data. {0}",
                clipName);

            return null;
        }
    }
}
