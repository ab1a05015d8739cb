/*
 * Spawns floating texts (numbers and phrases) as children of this component's transform, keeps
 * them in a live list and moves each one every frame. Every spawn goes through Spawn, which adds
 * the text to the list and registers a despawn callback that removes it again.
 * RegisterSpawnContent keeps a second list keyed by follow point and phrase, so a repeated phrase
 * on the same point restarts the existing text instead of stacking a new one.
 */
using System.Collections.Generic;
using ObmeRix.UI;
using UnityEngine;

namespace ObmeRix
{
    /// <summary>
    /// 플로티 텍스트(피해 숫자, 문구)를 스폰하고 움직인다. 인게임 캔버스에 하나 둔다.
    /// </summary>
    public class XFloatyTextManager : XBehaviour
    {
        /// <summary>
        /// Set in OnInit and cleared in OnRelease only when it still points at this object, so
        /// releasing an older manager does not clear a newer one.
        /// </summary>
        public static XFloatyTextManager Instance;

        public string NumberPrefabName = "XFloatyTextNumber";       // 숫자 플로티 텍스트 (피해, 회복, 마나)
        public string ContentPrefabName = "XFloatyTextContent";     // 문구 플로티 텍스트

        private readonly List<XFloatyText> _floatyTexts = new List<XFloatyText>();                     // 떠 있는 텍스트
        /// <summary>
        /// Entries are removed again when their text despawns, through the callback added in
        /// RegisterSpawnContent.
        /// </summary>
        private readonly List<RegisteredContent> _registeredContents = new List<RegisteredContent>();  // 중복 없이 띄운 문구

        private class RegisteredContent
        {
            public Transform FollowPoint;
            public string Content;
            public XFloatyText FloatyText;
        }

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        protected override void OnInit()
        {
            base.OnInit();

            Instance = this;
        }

        protected override void OnRelease()
        {
            base.OnRelease();

            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            for (int i = 0; i < _floatyTexts.Count; i++)
            {
                if (_floatyTexts[i] != null)
                {
                    _floatyTexts[i].Move();
                }
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 숫자 플로티 텍스트 (피해, 회복, 마나). 옵션에서 끄면 띄우지 않는다.
        /// </summary>
        public XFloatyText SpawnDamage(int value, FloatyTextTypes fontType, Transform followPoint)
        {
            // Only number texts check this setting; phrases from SpawnContent and SpawnCurrency
            // are shown regardless of it.
            if (GameApp.data.setting.ShowFloatyText == false)
            {
                return null;
            }

            XFloatyText floatyText = Spawn(NumberPrefabName, followPoint);
            if (floatyText == null)
            {
                return null;
            }

            floatyText.SetNumber(value);
            floatyText.SetFontType(fontType);
            floatyText.PunchScale2Rewind();

            return floatyText;
        }

        /// <summary>
        /// 문구 플로티 텍스트
        /// </summary>
        public XFloatyText SpawnContent(Transform followPoint, string content)
        {
            XFloatyText floatyText = Spawn(ContentPrefabName, followPoint);
            if (floatyText == null)
            {
                return null;
            }

            floatyText.SetText(content);
            floatyText.ApplyFontType();

            return floatyText;
        }

        /// <summary>
        /// 같은 지점에 같은 문구가 떠 있으면 새로 띄우지 않고 그 텍스트를 다시 처음부터 보여준다.
        /// </summary>
        public XFloatyText RegisterSpawnContent(Transform followPoint, string content)
        {
            // A match needs the same Transform reference and an equal string, so the same phrase
            // over two different characters still spawns two texts.
            RegisteredContent registered = FindRegisteredContent(followPoint, content);
            if (registered != null)
            {
                // The existing text is restarted and returned as is, so no second registration is
                // added for this pair.
                registered.FloatyText.Recycle();
                return registered.FloatyText;
            }

            XFloatyText floatyText = SpawnContent(followPoint, content);
            if (floatyText == null)
            {
                return null;
            }

            RegisteredContent newRegistered = new RegisteredContent
            {
                FollowPoint = followPoint,
                Content = content,
                FloatyText = floatyText,
            };
            _registeredContents.Add(newRegistered);
            // Removing the entry on despawn lets the next request for this point and phrase spawn
            // a fresh text.
            floatyText.RegisterCallbackDespawn(() =>
            {
                _registeredContents.Remove(newRegistered);
            });

            return floatyText;
        }

        /// <summary>
        /// 획득한 재화 플로티 텍스트
        /// </summary>
        public XFloatyText SpawnCurrency(Transform followPoint, int value, CurrencyNames currencyName)
        {
            // For example, 50 gives "+50 " followed by the enum member's name; this goes through
            // SpawnContent, so it is not deduplicated.
            string content = string.Format("+{0} {1}", value, currencyName.ToString());
            return SpawnContent(followPoint, content);
        }

        /// <summary>
        /// target을 따라 다니는 텍스트를 모두 지운다. (캐릭터 디스폰)
        /// </summary>
        public void ResetFollowObject(Transform target)
        {
            // Walks a copy, so entries removed from the live list during the loop, for example by
            // a despawn callback, do not shift the indices being walked.
            XFloatyText[] floatyTexts = _floatyTexts.ToArray();
            for (int i = 0; i < floatyTexts.Length; i++)
            {
                if (floatyTexts[i] != null)
                {
                    floatyTexts[i].ResetFollowObject(target);
                }
            }
        }

        private XFloatyText Spawn(string prefabName, Transform followPoint)
        {
            // A prefab without an XFloatyText component is handed back to ResourcesManager.Despawn
            // instead of being left in the scene.
            GameObject spawnObj = ResourcesManager.SpawnPrefab(prefabName, transform);
            if (spawnObj == null)
            {
                Log.Error("Failed to spawn {0}.", prefabName);
                return null;
            }

            XFloatyText floatyText = spawnObj.GetComponent<XFloatyText>();
            if (floatyText == null)
            {
                Log.Error("Failed to spawn {0}. XFloatyText is null.", prefabName);
                ResourcesManager.Despawn(spawnObj);
                return null;
            }

            // Without a follow component on the prefab, followPoint is ignored.
            if (floatyText.FollowObject != null)
            {
                floatyText.FollowObject.Setup(followPoint);
            }

            _floatyTexts.Add(floatyText);
            // The callback captures this particular text, keeping _floatyTexts in step with what
            // has not yet despawned.
            floatyText.RegisterCallbackDespawn(() =>
            {
                _floatyTexts.Remove(floatyText);
            });

            return floatyText;
        }

        private RegisteredContent FindRegisteredContent(Transform followPoint, string content)
        {
            // Linear scan returning the first match, or null when nothing is registered for this
            // pair.
            for (int i = 0; i < _registeredContents.Count; i++)
            {
                if (_registeredContents[i].FollowPoint == followPoint &&
                    _registeredContents[i].Content == content)
                {
                    return _registeredContents[i];
                }
            }

            return null;
        }
    }
}
