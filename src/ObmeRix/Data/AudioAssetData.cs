/*
 * Serializable record holding an audio clip with its name, volume and maximum count.
 */
using System;
using UnityEngine;

namespace ObmeRix.Data
{
    [Serializable]
    public class AudioAssetData
    {
        public AudioClip Clip;
        public string ClipName;
        public float Volume;
        public int MaxCount;
    }
}
