/*
 * One save-slot card in the slot picker. Setup loads the slot's save file into its own
 * GameDataManager. When loading succeeds, the card shows its detail widgets and fills them from
 * the loaded data; otherwise it shows only the empty-slot text. Select and Deselect toggle a
 * highlight, and Decide shows a blinking confirmation image. Every widget is null-checked, so a
 * prefab may leave any of them unassigned.
 */
using ObmeRix.Data;
using ObmeRix.Data.Game;
using UnityEngine;

namespace ObmeRix.UI
{
    public class UCSelectSaveSlotCard : XBehaviour
    {
        public UCPortrait Portrait;
        public UCBaseText LevelText;
        public UCBaseText EmptyText;
        public UCBaseText LocationText;
        public UCBaseText DifficultyText;
        public UCBaseText PlayTimeText;
        public UCBaseText LastSaveTimeText;
        public UCBaseImage SelectedImage;
        public UCBaseImage DecidedImage;

        public void Setup(int index)
        {
            // A separate manager instance per call, so each card reads its own slot's file.
            GameDataManager dataManager = new GameDataManager();
            // The slot index chooses the save file path. The bool result decides between filled
            // and empty display.
            if (dataManager.LoadAndSetup(GameDataManager.GetSaveFilePath(index)))
            {
                ActivateContents();
                RefreshContents(dataManager.Data);
            }
            else
            {
                DeactivateContents();
            }
        }

        private void ActivateContents()
        {
            // EmptyText is always the opposite of the detail widgets, here hidden while they are
            // shown.
            if (EmptyText != null)
            {
                EmptyText.SetActive(false);
            }

            if (Portrait != null)
            {
                Portrait.SetActive(true);
            }

            if (LevelText != null)
            {
                LevelText.SetActive(true);
            }

            if (LocationText != null)
            {
                LocationText.SetActive(true);
            }

            if (DifficultyText != null)
            {
                DifficultyText.SetActive(true);
            }

            if (PlayTimeText != null)
            {
                PlayTimeText.SetActive(true);
            }

            if (LastSaveTimeText != null)
            {
                LastSaveTimeText.SetActive(true);
            }
        }

        private void DeactivateContents()
        {
            // Mirror of ActivateContents: only the empty-slot text stays visible.
            if (EmptyText != null)
            {
                EmptyText.SetActive(true);
            }

            if (Portrait != null)
            {
                Portrait.SetActive(false);
            }

            if (LevelText != null)
            {
                LevelText.SetActive(false);
            }

            if (LocationText != null)
            {
                LocationText.SetActive(false);
            }

            if (DifficultyText != null)
            {
                DifficultyText.SetActive(false);
            }

            if (PlayTimeText != null)
            {
                PlayTimeText.SetActive(false);
            }

            if (LastSaveTimeText != null)
            {
                LastSaveTimeText.SetActive(false);
            }
        }


        private void RefreshContents(GameData gameData)
        {
            if (Portrait != null)
            {
                Portrait.Setup(gameData.character.CurrentCharacterName);
            }

            if (LevelText != null)
            {
                // Character level comes in as a pre-colored string from StringGetter.
                string levelText = StringGetter.GetColorLevel(gameData.character.Level);
                LevelText.SetText(levelText);
            }

            if (LocationText != null)
            {
                // The stage is stored as a TID and turned into a display name here.
                string stageName = StringGetter.GetStageName(gameData.stage.CurrentStageTID);
                LocationText.SetText(stageName);
            }

            if (DifficultyText != null)
            {
                // The difficulty number goes into a fixed, non-localized "ASSAULT LEVEL n" label.
                string stageDifficulty = string.Format("ASSAULT LEVEL {0}", gameData.stage.GetDifficulty());
                DifficultyText.SetText(stageDifficulty);
            }

            if (PlayTimeText != null)
            {
                // Total play time is formatted through the ToTimeString extension.
                string playTime = gameData.statistics.GamePlayTime.ToTimeString();
                PlayTimeText.SetText(playTime);
            }

            if (LastSaveTimeText != null)
            {
                string saveDate = gameData.statistics.GetGameSaveTimeString();
                LastSaveTimeText.SetText(saveDate);
            }
        }

        public void Select()
        {
            if (SelectedImage != null)
            {
                SelectedImage.SetActive(true);
            }
        }

        public void Deselect()
        {
            if (SelectedImage != null)
            {
                SelectedImage.SetActive(false);
            }
        }

        public void Decide()
        {
            if (DecidedImage != null)
            {
                // The image is made visible before the blink starts.
                DecidedImage.SetActive(true);
                DecidedImage.StartBlink(0.2f, 1);
            }
        }
    }
}
