/*
 * Shows floating text above the owning character through XFloatyTextManager, anchored at a
 * different owner point for state, warning and immune messages. Each public entry resolves or
 * takes the text and then rejects empty text, text already on screen, or a missing manager. It
 * then starts a coroutine that spawns the text one line at a time. Spawned lines are tracked in a
 * dictionary keyed by their content and removed by each text's despawn callback, so the same line
 * is never shown twice at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class CharacterFloatyTextManager : XBehaviour
    {
        public Character Owner;

        /// <summary>
        /// Maps each displayed line to its floaty text. An entry lives from spawn until that text's
        /// despawn callback removes it.
        /// </summary>
        private Dictionary<string, UI.XFloatyText> RegisteredFloatyTexts = new Dictionary<string, UI.XFloatyText>();

        //---------------------------------------------------------------------------------------------------
        // Unity Functions
        //---------------------------------------------------------------------------------------------------

        public override void AutoGetComponents()
        {
            Owner = this.FindFirstParentCompnent<Character>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = this.FindFirstParentCompnent<Character>();
            }
        }

        //---------------------------------------------------------------------------------------------------
        // Functions
        //---------------------------------------------------------------------------------------------------

        /// <summary>
        /// 장비 속성 이름으로 스폰
        /// </summary>
        public void SpawnFloatyPassiveText(PassiveNames passiveName)
        {
            // An unresolved passive name gives an empty string, and nothing spawns.
            string content = StringGetter.GetPassiveName(passiveName);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // 같은 타입의 FloatyText 현재 화면에 있으면 중복 소환 방지
            if (RegisteredFloatyTexts.ContainsKey(content))
            {
                return;
            }

            if (XFloatyTextManager.Instance == null)
            {
                return;
            }

            // Passive names are anchored at the owner's StatePoint.
            StartXCoroutine(ProcessSpawnFloatyText(content, Owner.StatePoint));
        }

        /// <summary>
        /// 경고 문구로 스폰
        /// </summary>
        public void SpawnFloatyWarningText(WarningTypes warningName)
        {
            string content = StringGetter.GetWarningText(warningName);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // 같은 타입의 FloatyText 현재 화면에 있으면 중복 소환 방지
            if (RegisteredFloatyTexts.ContainsKey(content))
            {
                return;
            }

            if (XFloatyTextManager.Instance == null)
            {
                return;
            }

            // Warnings use the owner's WarningPoint instead of StatePoint.
            StartXCoroutine(ProcessSpawnFloatyText(content, Owner.WarningPoint));
        }

        /// <summary>
        /// 캐릭터 상태이상 이름으로 스폰
        /// </summary>
        public void SpawnFloatyStateTextWithKey(string stringKey)
        {
            // The key is resolved through the string table first, so the duplicate check compares
            // the resolved text, not the key.
            string content = ObmeRix.Data.JsonDataManager.FindStringClone(stringKey);
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // 같은 타입의 FloatyText 현재 화면에 있으면 중복 소환 방지
            if (RegisteredFloatyTexts.ContainsKey(content))
            {
                return;
            }

            if (XFloatyTextManager.Instance == null)
            {
                return;
            }

            StartXCoroutine(ProcessSpawnFloatyText(content, Owner.StatePoint));
        }

        /// <summary>
        /// 텍스트 내용으로 스폰
        /// </summary>
        public void SpawnFloatyStateText(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // 같은 타입의 FloatyText 현재 화면에 있으면 중복 소환 방지
            if (RegisteredFloatyTexts.ContainsKey(content))
            {
                return;
            }

            if (XFloatyTextManager.Instance == null)
            {
                return;
            }

            StartXCoroutine(ProcessSpawnFloatyText(content, Owner.StatePoint));
        }

        /// <summary>
        /// 무적 상태 텍스트 스폰
        /// </summary>
        /// <param name="content"></param>
        public void SpawnFloatyImmuneText(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // 같은 타입의 FloatyText 현재 화면에 있으면 중복 소환 방지
            if (RegisteredFloatyTexts.ContainsKey(content))
            {
                return;
            }

            if (XFloatyTextManager.Instance == null)
            {
                return;
            }

            // Immune messages use the owner's ImmunePoint.
            StartXCoroutine(ProcessSpawnFloatyText(content, Owner.ImmunePoint));
        }

        private IEnumerator ProcessSpawnFloatyText(string content, Transform parent)
        {
            // 여러 줄짜리 텍스트인 경우 줄바꿈을 만나면 나누어서 소환
            string[] splitedContents = content.Split('\n');
            for (int i = 0; i < splitedContents.Length; i++)
            {
                // Remaining lines are abandoned once the owner's health reaches 0; lines already
                // shown stay.
                if (Owner.MyVital.CurrentHealth == 0)
                {
                    break;
                }

                // Each line is checked again here because the entry check only compared the whole
                // content. For example, for "A\nB" with "B" already showing, only "A" spawns.
                if (!RegisteredFloatyTexts.ContainsKey(splitedContents[i]))
                {
                    var floatyText = XFloatyTextManager.Instance.RegisterSpawnContent(parent, splitedContents[i]);
                    OnSpawnFloatyText(floatyText, splitedContents[i]);
                }

                // Waits 0.5 s between lines but not after the last one, so three lines finish
                // spawning after 1 s.
                if (i != splitedContents.Length - 1)
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }

        private void OnSpawnFloatyText(UI.XFloatyText floatyText, string content)
        {
            // A null result means nothing was registered, so the same text can be requested again
            // later.
            if (floatyText != null)
            {
                // The per-line check just before this call keeps this Add from meeting an existing
                // key.
                RegisteredFloatyTexts.Add(content, floatyText);
                // The lambda captures content so the matching entry is removed. The ContainsKey
                // guard tolerates the entry already being gone.
                floatyText.RegisterCallbackDespawn(() =>
                {
                    if (RegisteredFloatyTexts.ContainsKey(content))
                    {
                        RegisteredFloatyTexts.Remove(content);
                    }
                });
            }
        }
    }
}
