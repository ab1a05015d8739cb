/*
 * Holds one on/off switch per log category in an editable asset, and answers whether a given
 * LogTags category is enabled. Find maps each tag to its field through a switch, and the three
 * preset methods overwrite every field at once, so the asset's whole state is these flags. Each
 * flag appears in five places: its field, the three presets and a Find case. A flag left out of
 * Find always reads as off, and one left out of a preset keeps its old value when that preset
 * runs.
 */
using UnityEngine;

namespace ObmeRix
{
    [CreateAssetMenu(fileName = "LogSettingAsset", menuName = "ObmeRix/LogSettingAsset", order = 1)]
    public class LogSettingAsset : ScriptableObject
    {
        /// <summary>
        /// These 44 public flags are the asset's only state; Unity serializes them, so values set
        /// in the inspector or by a preset are kept in the asset.
        /// </summary>
        public bool Achievement;
        public bool Animator;
        public bool Attack;
        public bool Audio;
        public bool Barrier;
        public bool Battle;
        public bool Buff;
        public bool Camera;
        public bool Character;
        public bool Charge;
        public bool Cooldown;
        public bool Core;
        public bool Cooking;
        public bool Damage;
        /// <summary>
        /// Danger sits between Damage and Detect here but after Reward in every method below; both
        /// orders cover the same flag.
        /// </summary>
        public bool Danger;
        public bool Detect;
        public bool Drone;
        public bool DropObject;
        public bool Difficulty;
        public bool Effect;
        public bool Gacha;
        public bool GameData;
        public bool Gear;
        public bool Input;
        public bool MapObject;
        public bool NPC;
        public bool Passive;
        public bool Pattern;
        public bool Physics;
        public bool Projectile;
        public bool Renderer;
        public bool Reload;
        public bool Reward;
        public bool Section;
        public bool Stack;
        public bool Stage;
        public bool Stat;
        public bool String;
        public bool Talk;
        public bool Time;
        public bool Trait;
        public bool Tutorial;
        public bool Vital;
        public bool Weapon;

        /// <summary>
        /// Turns every one of the 44 flags on, so Find returns true for every tag that has a case
        /// in its switch.
        /// </summary>
        public void SwitchOnAll()
        {
            Achievement = true;
            Animator = true;
            Attack = true;
            Audio = true;
            Barrier = true;
            Battle = true;
            Buff = true;
            Camera = true;
            Character = true;
            Charge = true;
            Cooldown = true;
            Core = true;
            Cooking = true;
            Damage = true;
            Detect = true;
            Drone = true;
            DropObject = true;
            Difficulty = true;
            Effect = true;
            Gacha = true;
            GameData = true;
            Gear = true;
            Input = true;
            MapObject = true;
            NPC = true;
            Passive = true;
            Pattern = true;
            Physics = true;
            Projectile = true;
            Renderer = true;
            Reload = true;
            Reward = true;
            // Danger is set here, after Reward, not in field order, in all three presets; match
            // flags by name, not by position, when adding or checking one.
            Danger = true;
            Section = true;
            Stack = true;
            Stage = true;
            Stat = true;
            String = true;
            Talk = true;
            Time = true;
            Trait = true;
            Tutorial = true;
            Vital = true;
            Weapon = true;
        }

        /// <summary>
        /// Turns all 44 flags off, so Find returns false for every tag, mirroring SwitchOnAll field
        /// for field.
        /// </summary>
        public void SwitchOffAll()
        {
            Achievement = false;
            Animator = false;
            Attack = false;
            Audio = false;
            Barrier = false;
            Battle = false;
            Buff = false;
            Camera = false;
            Character = false;
            Charge = false;
            Cooldown = false;
            Core = false;
            Cooking = false;
            Damage = false;
            Detect = false;
            Drone = false;
            DropObject = false;
            Difficulty = false;
            Effect = false;
            Gacha = false;
            GameData = false;
            Gear = false;
            Input = false;
            MapObject = false;
            NPC = false;
            Passive = false;
            Pattern = false;
            Physics = false;
            Projectile = false;
            Renderer = false;
            Reload = false;
            Reward = false;
            Danger = false;
            Section = false;
            Stack = false;
            Stage = false;
            Stat = false;
            String = false;
            Talk = false;
            Time = false;
            Trait = false;
            Tutorial = false;
            Vital = false;
            Weapon = false;
        }

        /// <summary>
        /// Enables only ten categories (Achievement, Battle, Difficulty, Pattern, Reward, Danger,
        /// Section, Stage, Talk, Tutorial) and turns the other 34 off. It assigns every flag
        /// explicitly, so the result does not depend on the previous state; for example, after
        /// SwitchOnAll then this, Find(LogTags.Damage) is false and Find(LogTags.Stage) stays true.
        /// </summary>
        public void SwitchOnForBattle()
        {
            Achievement = true;
            Animator = false;
            Attack = false;
            Audio = false;
            Barrier = false;
            Battle = true;
            Buff = false;
            Camera = false;
            Character = false;
            Charge = false;
            Cooldown = false;
            Core = false;
            Cooking = false;
            Damage = false;
            Detect = false;
            Drone = false;
            DropObject = false;
            Difficulty = true;
            Effect = false;
            Gacha = false;
            GameData = false;
            Gear = false;
            Input = false;
            MapObject = false;
            NPC = false;
            Passive = false;
            Pattern = true;
            Physics = false;
            Projectile = false;
            Renderer = false;
            Reload = false;
            Reward = true;
            Danger = true;
            Section = true;
            Stack = false;
            Stage = true;
            Stat = false;
            String = false;
            Talk = true;
            Time = false;
            Trait = false;
            Tutorial = true;
            Vital = false;
            Weapon = false;
        }

        private void Save()
        {
        }

        /// <summary>
        /// Each case returns the field of the same name, so the answer always reflects the latest
        /// preset or inspector edit rather than a cached value.
        /// </summary>
        public bool Find(LogTags infoType)
        {
            switch (infoType)
            {
                // Case order follows the presets, with Danger placed after Reward.
                case LogTags.Achievement:
                    return Achievement;

                case LogTags.Animator:
                    return Animator;

                case LogTags.Attack:
                    return Attack;

                case LogTags.Audio:
                    return Audio;

                case LogTags.Barrier:
                    return Barrier;

                case LogTags.Battle:
                    return Battle;

                case LogTags.Buff:
                    return Buff;

                case LogTags.Camera:
                    return Camera;

                case LogTags.Character:
                    return Character;

                case LogTags.Charge:
                    return Charge;

                case LogTags.Cooldown:
                    return Cooldown;

                case LogTags.Core:
                    return Core;

                case LogTags.Cooking:
                    return Cooking;

                case LogTags.Damage:
                    return Damage;

                case LogTags.Detect:
                    return Detect;

                case LogTags.Drone:
                    return Drone;

                case LogTags.DropObject:
                    return DropObject;

                case LogTags.Difficulty:
                    return Difficulty;

                case LogTags.Effect:
                    return Effect;

                case LogTags.Gacha:
                    return Gacha;

                case LogTags.GameData:
                    return GameData;

                case LogTags.Gear:
                    return Gear;

                case LogTags.Input:
                    return Input;

                case LogTags.MapObject:
                    return MapObject;

                case LogTags.NPC:
                    return NPC;

                case LogTags.Passive:
                    return Passive;

                case LogTags.Pattern:
                    return Pattern;

                case LogTags.Physics:
                    return Physics;

                case LogTags.Projectile:
                    return Projectile;

                case LogTags.Renderer:
                    return Renderer;

                case LogTags.Reload:
                    return Reload;

                case LogTags.Reward:
                    return Reward;

                case LogTags.Danger:
                    return Danger;

                case LogTags.Section:
                    return Section;

                case LogTags.Stack:
                    return Stack;

                case LogTags.Stage:
                    return Stage;

                case LogTags.Stat:
                    return Stat;

                case LogTags.String:
                    return String;

                case LogTags.Talk:
                    return Talk;

                case LogTags.Time:
                    return Time;

                case LogTags.Trait:
                    return Trait;

                case LogTags.Tutorial:
                    return Tutorial;

                case LogTags.Vital:
                    return Vital;

                case LogTags.Weapon:
                    return Weapon;

                // Any LogTags value without a case falls here and reads as disabled, whatever the
                // presets or inspector set.
                default:
                    return false;
            }
        }
    }
}
