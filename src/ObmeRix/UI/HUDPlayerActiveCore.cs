/*
 * Shows the player's active core in the HUD: its icon, grade frame, level and mana cost, plus a
 * cooldown bar handed to the character's core system. Global events drive every update. Spawn, add
 * and remove refetch the core through RefreshCore, while a level change reuses the cached coreInfo
 * and a mana change only recomputes the cost. The cost label's colour and the cover Image follow
 * whether the character's mana TryUse succeeds for that cost. A punch-scale and fading flash plays
 * on add, remove and level change, and each time the cooldown bar completes.
 */
using System.Text;
using DG.Tweening;
using ObmeRix.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ObmeRix.UI {
    public class HUDPlayerActiveCore : XBehaviour {
        public UCBaseImage IconImage;
        public UCBaseImage IconEffectImage;
        public UCBaseImage CoverImage;
        public UCBaseImage FrameImage;
        public UCBaseImage LevelFrameImage;
        public UCBaseText LevelText;
        public UCBaseText ManaCostText;
        public GameObject LevelGroup;
        public UICooldownProgressBar CooldownProgressbar;
        public UIInputIcon InputIcon;

        /// <summary>
        /// m_grade and m_level cache the last shown values, so the frame sprite, level colour and
        /// level text are only rewritten when those values change.
        /// </summary>
        private GradeNames m_grade;
        private int m_level;
        private int m_manaCost;

        private XCore coreInfo;
        private readonly StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Fills the references from fixed child paths. transform.Find returns null for a missing
        /// path, so renaming a child in the prefab makes the following .gameObject or GetComponent
        /// call throw.
        /// </summary>
        public override void AutoGetComponents() {
            IconImage = this.FindComponent<UCBaseImage>("Icon Group/Icon Mask/Icon");
            IconEffectImage = this.FindComponent<UCBaseImage>("Icon Group/Icon Effect");
            FrameImage = this.FindComponent<UCBaseImage>("Icon Group/Icon Frame");
            CoverImage = this.FindComponent<UCBaseImage>("Icon Group/Icon Cover");

            LevelGroup = transform.Find("Level Group").gameObject;
            LevelFrameImage = transform.Find("Level Group/Level Frame").GetComponent<UCBaseImage>();
            LevelText = transform.Find("Level Group/LevelText").GetComponent<UCBaseText>();

            CooldownProgressbar = GetComponent<UICooldownProgressBar>();
            InputIcon = GetComponentInChildren<UIInputIcon>();
        }

        protected override void OnStart() {
            base.OnStart();
            // Level text starts empty. m_level also starts at 0, so a core at level 0 leaves the
            // text empty until a nonzero level arrives.
            LevelText.SetText(null);

            OnInputDeviceChanged();
            SetProgressBarCompletedEvent();
        }

        protected override void RegisterGlobalEvent() {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent.Register(GlobalEventType.PLAYER_HYPER_CORE_ADDED, OnPlayerHyperCoreAdded);
            GlobalEvent.Register(GlobalEventType.PLAYER_HYPER_CORE_REMOVED, OnPlayerHyperCoreRemoved);
            GlobalEvent.Register(GlobalEventType.PLAYER_HYPER_CORE_CHANGED, OnPlayerHyperCoreLevelChanged);

            GlobalEvent.Register(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED,
                OnPlayerCharacterManaValueChanged);

            GlobalEvent.Register(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
        }

        protected override void UnregisterGlobalEvent() {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_SPAWNED, OnPlayerCharacterSpawned);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_HYPER_CORE_ADDED, OnPlayerHyperCoreAdded);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_HYPER_CORE_REMOVED, OnPlayerHyperCoreRemoved);
            GlobalEvent.Unregister(GlobalEventType.PLAYER_HYPER_CORE_CHANGED, OnPlayerHyperCoreLevelChanged);

            GlobalEvent.Unregister(GlobalEventType.PLAYER_CHARACTER_MANA_VALUE_CHANGED,
                OnPlayerCharacterManaValueChanged);

            GlobalEvent.Unregister(GlobalEventType.INPUT_DEVICE_CHANGED, OnInputDeviceChanged);
        }

        private void OnPlayerCharacterSpawned() {
            RefreshCore();
        }

        private void OnPlayerHyperCoreAdded() {
            RefreshCore();
            StartRefreshEffect();
        }

        private void OnPlayerHyperCoreRemoved() {
            RefreshCore();
            StartRefreshEffect();
        }

        private void OnPlayerHyperCoreLevelChanged() {
            // Uses the coreInfo cached by the last RefreshCore without calling Find again, and
            // reloads neither the icon nor the cooldown bar.
            RefreshGrade();
            RefreshLevel();
            RefreshManaCost();
            RefreshManaCostText();
            StartRefreshEffect();
        }

        private void OnPlayerCharacterManaValueChanged() {
            RefreshManaCost();
            RefreshManaCostText();
        }

        private void RefreshCore() {
            // coreInfo is only assigned here and may be null. Every method below that reads it
            // checks for that first.
            coreInfo = GameApp.data.core.Find(CoreAttackMethods.Active);

            RefreshGrade();
            RefreshLevel();
            // RefreshManaCost must run before RefreshManaCostText, because the text step only
            // reads m_manaCost.
            RefreshManaCost();
            RefreshManaCostText();
            LoadIconSprite();
            SetCooldownProgressBar();
        }

        private void LoadIconSprite() {
            if (coreInfo != null) {
                // The icon depends on both the current weapon and the core. A null result leaves
                // the old sprite on both the bar and the icon.
                Sprite iconSprite = SpriteEx.GetCoreIcon(GameApp.data.weapon.CurrentWeaponName, coreInfo.Name);
                if (iconSprite != null) {
                    CooldownProgressbar.SetSprite(iconSprite);
                    IconImage.SetSprite(iconSprite);
                }
            }
        }

        private void SetCooldownProgressBar() {
            if (CharacterManager.playerCharacter != null) {
                CharacterManager.playerCharacter.coreSystem.SetHyperCoreCooldownProgressbar(CooldownProgressbar);
            }
        }

        private void RefreshLevel() {
            int level = 0;
            // Visibility of the level group follows whether game data holds an active core, not
            // whether coreInfo is null. With no core, the level falls back to 0.
            bool contains = GameApp.data.core.Contains(CoreAttackMethods.Active);

            LevelGroup.SetActive(contains);

            if (contains) {
                if (coreInfo != null) {
                    level = coreInfo.Level;
                }
            }

            // Example: a core at level 3 is removed, so level is 0. Since m_level is 3, the text
            // becomes GetLevel(0) while the group is hidden.
            if (m_level != level) {
                m_level = level;
                LevelText.SetText(StringGetter.GetLevel(level));
            }
        }

        /// <summary>
        /// The cost comes from the core system's current attack entity. If the character, the core
        /// system or the entity is missing, the cost is set to 0.
        /// </summary>
        private void RefreshManaCost() {
            if (CharacterManager.playerCharacter != null) {
                if (CharacterManager.playerCharacter.coreSystem != null) {
                    AttackEntity attackEntity = CharacterManager.playerCharacter.coreSystem.CurrentAttackEntity;
                    if (attackEntity != null) {
                        m_manaCost = attackEntity.GetManaCost();
                        return;
                    }
                }
            }

            m_manaCost = 0;
        }

        public void RefreshManaCostText() {
            if (ManaCostText == null) {
                return;
            }

            // A cost of 0 or less clears the label and hides the cover.
            if (m_manaCost <= 0) {
                ManaCostText.SetText(null);
                CoverImage.SetEnabled(false);
            } else {
                ManaCostText.SetText(m_manaCost.ToString());

                if (CharacterManager.playerCharacter != null) {
                    // A successful TryUse for the cost gives the first colour with no cover; a
                    // failure gives the second colour with the cover shown. With no player
                    // character, the number updates but colour and cover keep their last state.
                    if (CharacterManager.playerCharacter.MyVital.mana.TryUse(m_manaCost)) {
                        ManaCostText.SetColor(ColorEx.HexToColor("0078FF", 1f));
                        CoverImage.SetEnabled(false);
                    } else {
                        ManaCostText.SetColor(ColorEx.HexToColor("FF0000", 1f));
                        CoverImage.SetEnabled(true);
                    }
                }
            }
        }

        private void RefreshGrade() {
            if (coreInfo != null) {
                // The grade is stored as an int and converted to GradeNames. The frame sprite and
                // level frame colour change only when the grade differs from m_grade.
                GradeNames gradeName = BitConvert.IntToEnum32<GradeNames>(coreInfo.Grade);
                if (gradeName != m_grade) {
                    m_grade = gradeName;
                    SpriteEx.SetGradeIconFrame(FrameImage.Image, gradeName);
                    LevelFrameImage.SetColor(m_grade.ToColor());
                }
            }
        }

        private void StartRefreshEffect() {
            // The effect Image is set fully opaque before fading out over 0.5 seconds, so every
            // call begins the flash at full alpha.
            PunchScaleShort1Rewind();

            if (IconEffectImage != null) {
                IconEffectImage.SetAlpha(1.0f);
                IconEffectImage.FadeOut(0.5f);
            }
        }

        private void SetProgressBarCompletedEvent() {
            if (CooldownProgressbar != null) {
                // Every completion of the cooldown bar plays the same flash as a core change.
                CooldownProgressbar.SetCompletedEvent(StartRefreshEffect);
            }
        }

        private void OnInputDeviceChanged() {
            if (InputIcon != null) {
                InputIcon.LoadIcon();
            }
        }
    }
}
