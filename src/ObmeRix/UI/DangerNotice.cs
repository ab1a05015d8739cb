using DG.Tweening;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix.UI
{
    public class DangerNotice : XBehaviour
    {
        public UCBaseImage Icon;
        public Sprite DefaultIconSprite;
        public UCBaseText NameText;
        public UCBaseText DescText;

        public Animator Animator;

        private Coroutine _coroutine;

        public override void AutoSetting()
        {
            Setup(RiskTraitNames.PoisonTrail, 1);
        }

        #region EventHandler
        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.STAGE_RISK_LEVEL_UP, OnStageDangerLevelChanged);
        }

        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.STAGE_RISK_LEVEL_UP, OnStageDangerLevelChanged);
        }

        private void OnStageDangerLevelChanged()
        {
            LevelData level = GameApp.data.stage.FindCurrentRiskTrait();
#if UNITY_EDITOR
            Log.YellowWawaWhite("level", $"{level.Name} -> level:{level.Level}");
#endif
            Setup(level.TID, level.Level);

            Show();
        }
        #endregion EventHandler

        private void Setup(RiskTraitNames riskTraitName, int level)
        {
            Setup(BitConvert.Enum32ToInt(riskTraitName), level);
        }

        private void Setup(int tid, int level)
        {
            RiskTraitData dangerData = JsonDataManager.FindRiskTraitDataClone(tid);
            if (Icon != null)
            {
                Sprite sprite = SpriteEx.GetRiskTraitSkillSprite(dangerData.Name.ToLowerString());
                if (sprite != null)
                {
                    Icon.SetSprite(sprite);
                }
                else
                {
                    Icon.SetSprite(DefaultIconSprite);
                }
            }

            if (NameText != null)
            {
                NameText.SetText(StringGetter.GetRiskTraitName(dangerData.Name));
            }

            if (DescText != null)
            {
                DescText.SetText(StringGetter.GetRiskTraitSelectedDesc(dangerData.Name, level));
            }
        }

        private void Show()
        {
            if (_coroutine != null)
            {
                StopXCoroutine(ref _coroutine);
            }
            _coroutine = StartXCoroutine(ProcessShowing());
        }

        public void Spawn()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Spawn");
            }
        }

        public void Despawn()
        {
            if (Animator != null)
            {
                Animator.UpdateAnimatorTriggerIfExists("Despawn");
            }
        }

        #region Coroutine
        private System.Collections.IEnumerator ProcessShowing()
        {
            Spawn();

            yield return new WaitForSeconds(5f);

            Despawn();
            _coroutine = null;
        }
        #endregion Coroutine
    }
}
