/*
 * Shows one trait slot. SetUp loads the trait's static definition from JsonDataManager. Refresh
 * reads the player's trait from GameApp.data.trait and uses both to update the lock and block
 * marks, icon sprite and colour, level text and new mark. The dialog drives the card through
 * Select and Unselect for focus, Success for an upgrade flash and Failure for a red shake. A
 * GamePrefs key named after the trait records that the card has been seen, so the new mark stays
 * hidden in later sessions.
 */
using DG.Tweening;
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UCCharacterTraitCard : XBehaviour
    {
        public int Column;
        public RectTransform Rect;
        public TraitNames TraitName;
        public UCFocusImage Focus;
        public UCBaseImage Decided;
        public UCBaseImage Icon;
        public UCBaseImage BlockMask;
        public UCBaseImage Block;
        public UCBaseImage Lock;
        public UCBaseImage UpMark;
        public UCBaseImage Effect;
        public UCBaseText Level;
        public UCBaseText New;
        /// <summary>
        /// When true, the New label is hidden whatever GamePrefs holds.
        /// </summary>
        public bool BlockNewMark;
        /// <summary>
        /// Null until SetUp runs. RefreshLock and RefreshLevel do nothing while it is null.
        /// </summary>
        private CharacterTraitData dataTrait;
        /// <summary>
        /// RefreshLevel treats null as not owned and shows level 0.
        /// </summary>
        private XCharacterTrait infoTrait;

        // [ public ]

        public override void AutoGetComponents()
        {
            Rect = this.FindComponent<RectTransform>("Rect");
            Focus = this.FindComponent<UCFocusImage>("Rect/Focus");
            Decided = this.FindComponent<UCBaseImage>("Rect/Decided");
            Icon = this.FindComponent<UCBaseImage>("Rect/Icon");
            BlockMask = this.FindComponent<UCBaseImage>("Rect/Block Mask");
            Block = this.FindComponent<UCBaseImage>("Rect/Block Mask/Block");
            Lock = this.FindComponent<UCBaseImage>("Rect/Lock");
            UpMark = this.FindComponent<UCBaseImage>("Rect/UpMark");
            Effect = this.FindComponent<UCBaseImage>("Rect/Effect");
            Level = this.FindComponent<UCBaseText>("Rect/Level");
            New = this.FindComponent<UCBaseText>("Rect/New");
        }

        public override void AutoNaming()
        {
        }

        /// <summary>
        /// Everything is switched on first. SetUp's refresh then hides the lock, block, decided
        /// mark, icon and level as the trait's state requires. The effect starts fully transparent.
        /// </summary>
        public override void AutoSetting()
        {
            ActivateAll();

            SetUp();

            if (Effect != null)
            {
                Effect.SetAlpha(0f);
            }
        }

        private void ActivateAll()
        {
            if (BlockMask != null)
            {
                BlockMask.SetActive(true);
            }

            if (BlockMask != null)
            {
                BlockMask.SetEnabled(true);
            }

            if (Block != null)
            {
                Block.SetActive(true);
            }

            if (Lock != null)
            {
                Lock.SetActive(true);
            }

            if (Decided != null)
            {
                Decided.SetActive(true);
            }

            if (Icon != null)
            {
                Icon.SetActive(true);
            }

            if (Level != null)
            {
                Level.SetActive(true);
            }
        }

        // [ 인터페이스 ]

        /// <summary> 유효한 카드입니다. </summary>
        public bool IsVaild()
        {
            // None marks an empty slot, which dialog navigation skips.
            return TraitName != TraitNames.None;
        }

        public void SetUp()
        {
            dataTrait = JsonDataManager.FindCharacterTraitDataClone(TraitName);

            Refresh();
        }

        public void Refresh()
        {
            // Re-read on every Refresh, so the card follows upgrades when the dialog calls Refresh
            // after one.
            infoTrait = GameApp.data.trait.Find(TraitName);

            RefreshLock();

            RefreshIconSprite();
            RefreshIconColor();
            RefreshLevel();
            RefreshNew();
        }

        /// <summary>
        /// Order decides the result. A blocked trait shows lock and block. An owned trait shows
        /// neither, even below its unlock level. Otherwise the lock shows while the character level
        /// is below UnlockCharacterLevel. For example, with unlock level 10, a level-7 character
        /// without the trait sees the lock, and at level 10 it disappears.
        /// </summary>
        private void RefreshLock()
        {
            if (dataTrait == null)
            {
                return;
            }

            if (dataTrait.IsBlock)
            {
                ActivateLock();
                ActivateBlock();
            }
            else if (GameApp.data.trait.ContainsKey(TraitName))
            {
                DeactivateLock();
                DeactivateBlock();
            }
            else if (GameApp.data.character.Level < dataTrait.UnlockCharacterLevel)
            {
                ActivateLock();
                DeactivateBlock();
            }
            else
            {
                DeactivateLock();
                DeactivateBlock();
            }
        }

        private void RefreshLevel()
        {
            if (dataTrait == null)
            {
                return;
            }

            if (dataTrait.IsBlock)
            {
                DeactivateUpMark();
                DeactivateLevel();
                return;
            }

            // Not owned: the up mark shows only when UnlockCharacterLevel is 0, and the level text
            // is set to 0 of max but hidden. Owned: the up mark shows while below max, so level 3
            // of 5 shows the mark and "3/5".
            if (infoTrait == null)
            {
                if (dataTrait.UnlockCharacterLevel != 0)
                {
                    DeactivateUpMark();
                }
                else
                {
                    ActivateUpMark();
                }

                DeactivateLevel();
                SetLevel(0, dataTrait.MaxLevel);
            }
            else
            {
                if (infoTrait.Level < dataTrait.MaxLevel)
                {
                    ActivateUpMark();
                }
                else
                {
                    DeactivateUpMark();
                }

                ActivateLevel();
                SetLevel(infoTrait.Level, dataTrait.MaxLevel);
            }
        }

        private void RefreshNew()
        {
            if (New != null)
            {
                if (BlockNewMark)
                {
                    New.SetActive(false);
                }
                else
                {
                    // The label stays visible until the key "<TraitName>_NewMark" exists;
                    // RegisterNew writes it.
                    string newMarkKey = string.Format("{0}_NewMark", TraitName.ToString());
                    New.SetActive(!GamePrefs.HasKey(newMarkKey));
                }
            }
        }

        private void RefreshIconSprite()
        {
            Sprite sprite = SpriteEx.GetTraitSprite(TraitName);
            if (Icon != null)
            {
                if (sprite != null)
                {
                    Icon.SetActive(true);
                    Icon.SetSprite(sprite);
                    Icon.SetNativeSize();
                }
                else
                {
                    Icon.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Three tiers: a trait in a preset gets a white icon plus the Decided mark; an owned trait
        /// gets white without the mark; anything else is gray. The preset check uses the enum's
        /// integer value.
        /// </summary>
        public void RefreshIconColor()
        {
            int enumInt = (int)TraitName;

            if (GameApp.data.trait.ContainsTraitInPreset(enumInt))
            {
                SetIconColor(Color.white);
                Decided.SetActive(true);
            }
            else if (GameApp.data.trait.ContainsKey(TraitName))
            {
                SetIconColor(Color.white);
                Decided.SetActive(false);
            }
            else
            {
                SetIconColor(Color.gray);
                Decided.SetActive(false);
            }
        }

        /// <summary>
        /// Writes the key on the first selection only and hides the label, so the mark stays gone
        /// on later opens.
        /// </summary>
        private void RegisterNew()
        {
            string newMarkKey = string.Format("{0}_NewMark", TraitName.ToString());
            if (!GamePrefs.HasKey(newMarkKey))
            {
                GamePrefs.SetBool(newMarkKey, true);
                if (New != null)
                {
                    New.SetActive(false);
                }
            }
        }

        public void Select()
        {
            if (Focus != null)
            {
                Focus.Focus();
            }

            RegisterNew();
        }

        public void Unselect()
        {
            if (Focus != null)
            {
                Focus.UnFocus();
            }
        }

        /// <summary>
        /// The effect flashes for 0.1 seconds. The punch restores the scale captured before it
        /// started, so repeated punches do not leave the card resized.
        /// </summary>
        public void Success()
        {
            if (Effect != null)
            {
                Effect.SetAlpha(1f);

                CoroutineNextTimer(0.1f, () => Effect.SetAlpha(0f));
            }

            if (Rect != null)
            {
                Vector3 rectLocalScale = Rect.localScale;
                Rect.PunchScale(0.1f,
                                0.3f,
                                3,
                                () => Rect.localScale = rectLocalScale);
            }
        }

        /// <summary>
        /// Icon, lock and block turn red during the shake. Afterwards the icon colour is recomputed
        /// by RefreshIconColor rather than set to white, so an unowned trait returns to gray; lock
        /// and block go back to white.
        /// </summary>
        public void Failure()
        {
            SetIconColor(Color.red);
            SetLockColor(Color.red);

            if (Rect != null)
            {
                Rect.PunchPosition1Rewind(Rect.transform.localPosition,
                                          () =>
                                          {
                                              RefreshIconColor();
                                              SetLockColor(Color.white);
                                          });
            }
        }

        private void ActivateBlock()
        {
            if (Block != null)
            {
                Block.SetActive(true);
            }
        }

        private void DeactivateBlock()
        {
            if (Block != null)
            {
                Block.SetActive(false);
            }
        }

        private void ActivateGreyLock()
        {
            if (BlockMask != null)
            {
                BlockMask.SetEnabled(true);
            }
        }

        private void DeactivateGreyLock()
        {
            if (BlockMask != null)
            {
                BlockMask.SetEnabled(false);
            }
        }

        private void ActivateLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(true);
            }
        }

        private void DeactivateLock()
        {
            if (Lock != null)
            {
                Lock.SetActive(false);
            }
        }

        /// <summary>
        /// Lock and block are tinted together, as Failure uses them.
        /// </summary>
        private void SetLockColor(Color color)
        {
            if (Lock != null)
            {
                Lock.SetColor(color);
            }

            if (Block != null)
            {
                Block.SetColor(color);
            }
        }

        private void ActivateUpMark()
        {
            if (UpMark != null)
            {
                UpMark.SetActive(true);
            }
        }

        private void DeactivateUpMark()
        {
            if (UpMark != null)
            {
                UpMark.SetActive(false);
            }
        }

        private void SetIconColor(Color color)
        {
            if (Icon != null)
            {
                Icon.SetColor(color);
            }
        }

        /// <summary>
        /// Zero shows gray "0/max", reaching max shows yellow "Max", and anything between shows
        /// "current/max" in white with the current value coloured yellow.
        /// </summary>
        private void SetLevel(int current, int max)
        {
            if (Level != null)
            {
                string levelString;
                // Zero is tested before max, so current 0 with max 0 shows "0/0", not "Max".
                if (current == 0)
                {
                    levelString = string.Format("0/{0}", max);
                    Level.SetColor(Color.gray);
                    Level.SetText(levelString);
                }
                else if (current >= max)
                {
                    Level.SetColor(Color.yellow);
                    Level.SetText("Max");
                }
                else
                {
                    levelString = string.Format("{0}/{1}", current.ToColorString(Color.yellow), max);
                    Level.SetColor(Color.white);
                    Level.SetText(levelString);
                }
            }
        }

        private void ActivateLevel()
        {
            if (Level != null)
            {
                Level.SetActive(true);
            }
        }

        private void DeactivateLevel()
        {
            if (Level != null)
            {
                Level.SetActive(false);
            }
        }
    }
}
