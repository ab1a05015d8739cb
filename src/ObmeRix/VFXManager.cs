using UnityEngine;

namespace ObmeRix
{
    //
    // 같은 이펙트가 너무 많이 쌓이지 않게 합니다. (ResourcesManager.SpawnVFX)
    //
    public static class VFXManager
    {
        private const int kMaxLimitCount = 30;      // 같은 프리팹 이펙트가 동시에 있을 수 있는 수

        /// <summary>
        /// 살아 있는 prefabName 이펙트가 최대 수 이상인지
        /// </summary>
        public static bool CheckMoreMaxLimitCount(string prefabName)
        {
            // True at exactly 30 alive, not only above 30.
            return CountAlive(prefabName) >= kMaxLimitCount;
        }

        /// <summary>
        /// 살아 있는 prefabName 이펙트를 모두 디스폰합니다.
        /// </summary>
        public static void ForceDespawn(string prefabName)
        {
            // FindObjectsOfType scans the whole scene and skips inactive objects, so deactivated
            // effects are neither counted nor despawned.
            XVisualEffect[] effects = Object.FindObjectsOfType<XVisualEffect>();
            for (int i = 0; i < effects.Length; i++)
            {
                if (IsSpawnedFrom(effects[i], prefabName))
                {
                    effects[i].ForceDespawn();
                }
            }
        }

        private static int CountAlive(string prefabName)
        {
            int count = 0;
            XVisualEffect[] effects = Object.FindObjectsOfType<XVisualEffect>();
            for (int i = 0; i < effects.Length; i++)
            {
                if (IsSpawnedFrom(effects[i], prefabName))
                {
                    count++;
                }
            }
            return count;
        }

        // 복제본 이름은 "프리팹 이름" 또는 "프리팹 이름(Clone)"
        private static bool IsSpawnedFrom(XVisualEffect effect, string prefabName)
        {
            string name = effect.name;
            // Only one trailing "(Clone)" is stripped: "fx_hit(Clone)" matches "fx_hit", but
            // "fx_hit(Clone)(Clone)" does not.
            if (name.EndsWith("(Clone)"))
            {
                name = name.Substring(0, name.Length - "(Clone)".Length);
            }
            return name == prefabName;
        }
    }
}
