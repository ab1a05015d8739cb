/*
 * Adds, removes or clears an achievement in the shared game data, on start if enabled, and
 * optionally after a delay. AddAchievement either adds at once or schedules the add on a timer;
 * removing and clearing always act at once.
 */
using UnityEngine;

namespace ObmeRix
{
    public class AchievementController : XBehaviour
    {
        public GameAchievements Achievement;
        public bool UseAutoAddOnStart = false;
        /// <summary>
        /// Seconds to wait before adding. A value that IsZero accepts adds within the same call.
        /// </summary>
        public float DelayTime = 0f;

        public override void AutoNaming() { }

        protected override void OnStart()
        {
            base.OnStart();

            if (UseAutoAddOnStart)
            {
                AddAchievement();
            }
        }

        public void AddAchievement()
        {
            if (DelayTime.IsZero())
            {
                AddAchievementImmediately();
                return;
            }

            CoroutineNextTimer(DelayTime, AddAchievementImmediately);
        }

        private void AddAchievementImmediately()
        {
            // None is skipped, so an unset field never writes to the achievement collection.
            if (Achievement != GameAchievements.None)
            {
                GameApp.data.achievements.Add(Achievement);
            }
        }

        public void RemoveAchievement()
        {
            if (Achievement != GameAchievements.None)
            {
                GameApp.data.achievements.Remove(Achievement);
            }
        }

        public void ClearAchievement()
        {
            // Empties the whole collection, not just Achievement, and does no None check.
            GameApp.data.achievements.Clear();
        }
    }
}
