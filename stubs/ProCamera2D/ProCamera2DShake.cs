// Stands in for ProCamera2D (Luis Pedro Fonseca): Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.
// Shake(name) plays the preset of that name: for its duration the camera is shifted (an influence on ProCamera2D)
// towards points that change direction Vibrato times a second and shrink to nothing by the end; then
// OnShakeCompleted is called. StopShaking ends every shake at once, without calling it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : BasePC2D
    {
        private class ShakeState
        {
            public ShakePreset Preset;
            public float Elapsed;
            public float NextPointTime;
            public float Angle;
            public Vector2 Point;
            public Vector2 Offset;
        }

        public List<ShakePreset> ShakePresets = new List<ShakePreset>();

        public Action OnShakeCompleted;

        private readonly List<ShakeState> shakes = new List<ShakeState>();

        public void Shake(string presetName)
        {
            for (int i = 0; i < ShakePresets.Count; i++)
            {
                if (ShakePresets[i] != null && ShakePresets[i].name == presetName)
                {
                    ShakeState shake = new ShakeState();
                    shake.Preset = ShakePresets[i];
                    shake.Angle = UnityEngine.Random.Range(0f, 360f);
                    shakes.Add(shake);
                    return;
                }
            }
            Debug.LogWarning("Could not find a shake preset with the name: " + presetName);
        }

        public void StopShaking()
        {
            shakes.Clear();
        }

        private void Update()
        {
            if (shakes.Count == 0)
            {
                return;
            }

            ProCamera2D camera = FindProCamera2D();
            Vector2 influence = Vector2.zero;
            List<ShakeState> completed = null;
            for (int i = 0; i < shakes.Count; i++)
            {
                ShakeState shake = shakes[i];
                ShakePreset preset = shake.Preset;
                float deltaTime = preset.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                shake.Elapsed += deltaTime;
                if (shake.Elapsed >= preset.Duration)
                {
                    if (completed == null)
                    {
                        completed = new List<ShakeState>();
                    }
                    completed.Add(shake);
                    continue;
                }

                if (shake.Elapsed >= shake.NextPointTime)
                {
                    shake.NextPointTime += 1f / Mathf.Max(1, preset.Vibrato);
                    shake.Angle += 180f + UnityEngine.Random.Range(-preset.Randomness, preset.Randomness);
                    float fade = 1f - shake.Elapsed / preset.Duration;
                    float radians = shake.Angle * Mathf.Deg2Rad;
                    shake.Point = new Vector2(Mathf.Cos(radians) * preset.Strength.x, Mathf.Sin(radians) * preset.Strength.y) * fade;
                }
                shake.Offset = preset.Smoothness <= 0f
                    ? shake.Point
                    : Vector2.Lerp(shake.Offset, shake.Point, 1f - Mathf.Exp(-deltaTime / preset.Smoothness));
                influence += shake.Offset;
            }

            if (camera != null && influence != Vector2.zero)
            {
                camera.ApplyInfluence(influence);
            }

            if (completed == null)
            {
                return;
            }
            for (int i = 0; i < completed.Count; i++)
            {
                shakes.Remove(completed[i]);
                if (OnShakeCompleted != null)
                {
                    OnShakeCompleted();
                }
            }
        }
    }
}
