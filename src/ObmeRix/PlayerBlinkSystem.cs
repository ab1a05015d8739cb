/*
 * Defines blink settings data and the player's chained teleport, which is built on it.
 * PlayerBlinkSystem loads a BlinkAssetData for its BlinkName at start or on ChangeBlink, and
 * TryBlink only reports whether valid data is loaded. DetectNearbyEnemy gathers characters of the
 * configured types within Radius, filters them by facing and orders them by priority. StartBlink
 * then runs a coroutine that teleports beside up to Count targets in turn, aiming, spawning an
 * effect and applying a force after each hop. The target list is shared between detection and the
 * coroutine, which removes entries and wraps its index as it runs.
 */
using System.Collections;
using System.Collections.Generic;
using ObmeRix.Data;
using UnityEngine;

namespace ObmeRix
{
    [System.Serializable]
    public class BlinkAssetData
    {
        public BlinkNames Name;
        public DetectTypes DetectType;
        public DetectPriorityTypes PriorityType;
        public TargetSelections TargetSelection;
        public CharacterTypes[] DetectCharacters;
        public int Count;
        public Vector3 Offset;
        public float Radius;
        public float CooldownTime;
        public float IntervalTime;
        public FVNames ForceVelocityName;
        public string FXName;
        public AttackMethods FXCoreAttackMethod;

        public string BlinkNameString;
        public string ForceVelocityNameString;
        public string FXCoreAttackMethodString;

        public BlinkAssetData Clone()
        {
            // Copies every settings field except the three string fields. DetectCharacters is an
            // array, so the clone shares the same array instance instead of getting a copy.
            BlinkAssetData clone = new BlinkAssetData
            {
                Name = Name,
                DetectType = DetectType,
                PriorityType = PriorityType,
                TargetSelection = TargetSelection,
                DetectCharacters = DetectCharacters,

                Count = Count,
                Offset = Offset,
                Radius = Radius,
                CooldownTime = CooldownTime,
                IntervalTime = IntervalTime,
                ForceVelocityName = ForceVelocityName,
                FXName = FXName,
                FXCoreAttackMethod = FXCoreAttackMethod,
            };

            return clone;
        }
    }

    /// <summary>
    /// 순간이동 시스템
    /// </summary>
    public class PlayerBlinkSystem : XBehaviour, IBlinkSystem
    {
        private const int TargetableGroundLayerMask = 256;

        public PlayerCharacter Player;
        public BlinkNames BlinkName;

        public string BlinkNameString;

        /// <summary>
        /// Loaded asset settings. Null until LoadAssetData finds an asset, and every method past
        /// TryBlink assumes it is set.
        /// </summary>
        private BlinkAssetData data;
        /// <summary>
        /// Candidates from the last detection, in blink order. ProcessContinuousBlink removes
        /// entries from this list while it runs.
        /// </summary>
        private List<Character> targetCharacters;
        /// <summary>
        /// Index of the next hop's target. Reset to 0 at the start of each chain and wrapped back
        /// to 0 by GetTargetCharacter when it runs past the end.
        /// </summary>
        private int targetIndex;

        // 이동할 방향
        private Vector3 targetDirection;

        public override void AutoGetComponents()
        {
            this.Player = this.FindFirstParentCompnent<PlayerCharacter>();
        }

        public override void AutoSetting()
        {
            if (string.IsNullOrEmpty(BlinkNameString))
            {
                // Fills the string mirror of BlinkName only when it is empty, so an existing value
                // is kept.
                BlinkNameString = BlinkName.ToString();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            targetCharacters = new List<Character>();

            if (Player == null)
            {
                Player = this.FindFirstParentCompnent<PlayerCharacter>();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            LoadAssetData();
        }

        private void LoadAssetData()
        {
            // With no blink selected, the previously loaded data is left unchanged.
            if (BlinkName == BlinkNames.None)
            {
                return;
            }

            BlinkAsset asset = AssetManager.GetBlinkAsset(BlinkName);
            if (asset != null)
            {
                data = asset.Data;
                return;
            }

            Log.Error("순간이동 에셋을 찾을 수 없습니다. {0}", BlinkName);
        }

        public void ChangeBlink(BlinkNames blinkName)
        {
            this.BlinkName = blinkName;
            LoadAssetData();
        }

        public bool TryBlink()
        {
            // Both the selected name and the loaded data must be valid. If ChangeBlink names an
            // asset that is not found, the old data stays loaded while BlinkName changes.
            if (BlinkName == BlinkNames.None)
            {
                return false;
            }

            if (data == null || data.Name == BlinkNames.None)
            {
                return false;
            }

            return true;
        }

        public void DetectNearbyEnemy()
        {
            // The search is centred on this component's position, not the player's, and uses the
            // asset's radius and character types.
            targetCharacters = CharacterManager.Instance.FindInArea(position, data.Radius, data.DetectCharacters);

            if (targetCharacters == null || targetCharacters.Count == 0)
            {
                // With no candidates the aim direction is cleared and the filtering and sorting
                // are skipped.
                targetDirection = Vector3.zero;
                return;
            }

            // 감지 조건
            RemoveCandidatesByDetectType();
            SortCandidateByPriority();
        }

        private void RemoveCandidatesByDetectType()
        {
            Character target = null;
            var remainCharacters = new List<Character>();

            for (int i = 0; i < targetCharacters.Count; i++)
            {
                target = targetCharacters[i];
                // Forward keeps targets at or ahead of the player's facing, Backward keeps only
                // those strictly behind, and All keeps everyone. Any other value drops the target
                // with an error. Facing is judged from the x of the target's vital position.
                switch (data.DetectType)
                {
                    case DetectTypes.Forward:
                        if (!CheckDetectFace(target.MyVital.position.x))
                        {
                            continue;
                        }
                        break;
                    case DetectTypes.Backward:
                        if (CheckDetectFace(target.MyVital.position.x))
                        {
                            continue;
                        }
                        break;
                    case DetectTypes.All:

                        break;
                    default:
                        Log.Error("타겟 캐릭터를 설정하지 않습니다. 탐지 타입을 설정하지 않았습니다.");
                        continue;
                }

                remainCharacters.Add(target);
            }

            // A new list replaces the old one instead of the old list being edited in place.
            targetCharacters = remainCharacters;
        }

        private void SortCandidateByPriority()
        {
            // Zero or one candidate needs no ordering.
            if (targetCharacters.Count <= 1)
            {
                return;
            }

            // Priority types not listed here, including RemainingHealthAndDistance, keep the
            // detection order. That type is handled per hop in GetTargetCharacter.
            switch (data.PriorityType)
            {
                case DetectPriorityTypes.Distance:
                    targetCharacters.SortByDistance(this.position);
                    break;
                case DetectPriorityTypes.CharacterType:
                    targetCharacters.SortMonsterByCharacterType();
                    break;
                case DetectPriorityTypes.RemainingVital:
                    targetCharacters.SortMonsterByRemainingHealth();
                    break;
                default:
                    break;
            }
        }

        private bool CheckDetectFace(float targetPositionX)
        {
            // Equal x counts as "in front" for both facings. Example: when facing right at x=5, a
            // target at x=3 returns false, and targets at x=5 or x=7 return true.
            if (Player.FacingRight == true && Player.position.x > targetPositionX)
            {
                return false;
            }

            if (Player.FacingRight == false && Player.position.x < targetPositionX)
            {
                return false;
            }

            return true;
        }

        public void StartBlink()
        {
            // Nothing to hop to, so no coroutine starts.
            if (targetCharacters.Count == 0)
            {
                return;
            }

            StartContinuousBlink();
        }
        public void StartContinuousBlink()
        {
            StartXCoroutine(ProcessContinuousBlink());
        }

        private IEnumerator ProcessContinuousBlink()
        {
            Character candidate = null;
            targetIndex = 0;
            // Count is the number of hops; a Count of 0 or less ends the coroutine at once.
            int blinkCount = data.Count;

            // Last landing spot that passed the collision check. It starts at this component's
            // position and is reused when a target's spot is blocked.
            Vector3 prevPosition = position;

            while (blinkCount > 0)
            {
                candidate = GetTargetCharacter();
                if (candidate == null)
                {
                    // An emptied list still uses up a hop after waiting IntervalTime, so the loop
                    // ends even when every target is gone.
                    if (targetCharacters.Count == 0)
                    {
                        yield return new WaitForSeconds(data.IntervalTime);

                        --blinkCount;
                    }
                    else if (targetCharacters.Count > targetIndex)
                    {
                        targetCharacters.RemoveAt(targetIndex);
                    }
                    continue;
                }

                // Dead targets are removed without using up a hop, and the same index is retried
                // against the shifted list.
                if (candidate.MyVital.CheckDied())
                {
                    if (targetCharacters.Count > targetIndex)
                    {
                        targetCharacters.RemoveAt(targetIndex);
                    }
                    continue;
                }

                SetTargetDirection(candidate);
                ForceSetFlipPlayer();

                Vector3 targetPosition = CalculateBlinkPosition(candidate);

                // 충돌조건
                if (CheckCollisionNearByTarget(targetPosition))
                {
                    // If ground lies within half the player's size of the spot, the player lands
                    // on the previous good spot instead. Otherwise this spot becomes the new
                    // fallback.
                    targetPosition = prevPosition;
                }
                else
                {
                    prevPosition = targetPosition;
                }

                // Blink skips a zero vector, so a spot of exactly the origin leaves the player
                // where it is.
                Blink(targetPosition);

                SpawnBlinkFX(candidate);
                // The end force is applied only after the frame in which the teleport happened has
                // finished.
                yield return new WaitForEndOfFrame();

                // 순간이동 후 적용된 힘 제거
                BlinkEndForceVelocity();

                yield return new WaitForSeconds(data.IntervalTime);

                // The index advances once per hop and GetTargetCharacter wraps it. With two
                // targets and a Count of 5, the hops go to entries 0, 1, 0, 1, 0.
                targetIndex = Mathf.Max(targetIndex + 1, 0);

                --blinkCount;
            }
        }

        private void SetTargetDirection(Character targetCharacter)
        {
            if (targetCharacter != null)
            {
                // Unit vector from the player to the target. It is used to flip the player, rotate
                // the effect and aim the end force.
                targetDirection = VectorEx.Normalize(targetCharacter.position - Player.position);
                return;
            }

            targetDirection = Vector3.zero;
        }

        private void ForceSetFlipPlayer()
        {
            // A purely vertical direction (x of 0) makes the player face left.
            Player.ForceSetFlip(targetDirection.x > 0f);
        }

        private Vector3 CalculateBlinkPosition(Character targetCharacter)
        {
            Vector3 result;
            if (targetCharacter != null)
            {
                // The landing spot is the target's position plus the asset Offset, added in world
                // axes whatever the player's facing.
                result = targetCharacter.position + data.Offset;
            }
            else
            {
                result = this.position;
            }

            return result;
        }

        public void SpawnBlinkFX(Character targetCharacter)
        {
            if (string.IsNullOrEmpty(data.FXName))
            {
                return;
            }

            // When the attack method maps to a core, the effect name becomes FXName, an underscore
            // and the core's lowercase name; otherwise it is FXName alone. The effect is placed on
            // the target, not on the player.
            CoreTypes core = GameApp.data.core.FindCoreType(data.FXCoreAttackMethod);

            XVisualEffect spawned = null;
            if (core != CoreTypes.None)
            {
                spawned = ResourcesManager.SpawnVFX(string.Format("{0}_{1}", data.FXName, core.ToLowerString()),
                    targetCharacter.position, Player.FacingRight);
            }
            else
            {
                spawned = ResourcesManager.SpawnVFX(data.FXName, targetCharacter.position, Player.FacingRight);
            }

            if (spawned != null)
            {
                spawned.SetDirection(Player.FacingRight);
                spawned.Rotate(targetDirection);
            }
        }

        public void Blink(Vector3 blinkPosition)
        {
            if (!blinkPosition.IsZero())
            {
                Player.position = blinkPosition;
            }
        }

        private bool CheckCollisionNearByTarget(Vector3 targetPosition)
        {
            // Each ray reaches half the player's collider from the landing spot in its direction.
            // A hit on any of the four rays counts as blocked.
            float raycastX = Player.boxCollider2D.size.x * 0.5f;
            float raycastY = Player.boxCollider2D.size.y * 0.5f;

            RaycastHit2D hit = Physics2D.Raycast(targetPosition, Vector2.up, raycastY, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                return true;
            }

            hit = Physics2D.Raycast(targetPosition, Vector2.down, raycastY, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                return true;
            }

            hit = Physics2D.Raycast(targetPosition, Vector2.left, raycastX, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                return true;
            }

            hit = Physics2D.Raycast(targetPosition, Vector2.right, raycastX, TargetableGroundLayerMask);
            if (hit.collider != null)
            {
                return true;
            }

            return false;
        }

        public void BlinkEndForceVelocity()
        {
            // A new mover is built for each hop so that each force follows that hop's direction.
            // FVNames.None means no force is applied.
            if (data.ForceVelocityName != FVNames.None)
            {
                var forceVelocity = new ForceVelocityMover();
                forceVelocity.SetDirection(targetDirection);
                forceVelocity.SetOwner(Player);
                forceVelocity.SetCaster(Player);
                forceVelocity.SetUp(data.ForceVelocityName);
                Player.SetForceVelocity(forceVelocity);
            }
        }

        /// <summary>
        /// 대상캐릭터를 조건에 따라 판단하여 반환합니다.
        /// </summary>
        private Character GetTargetCharacter()
        {
            // With this priority the list is pruned again before every pick, so health and barrier
            // changes between hops are taken into account.
            if (data.PriorityType == DetectPriorityTypes.RemainingHealthAndDistance)
            {
                RemoveTargetWithMoreVitalThanMinVital();
            }

            Character result = null;

            // Past the end of the list the index wraps to 0; an empty list yields null.
            if (targetCharacters.Count > targetIndex)
            {
                result = targetCharacters[targetIndex];
            }
            else if (targetCharacters.Count > 0)
            {
                targetIndex = 0;
                result = targetCharacters[0];
            }

            return result;
        }

        /// <summary>
        /// Does the same pruning as RemoveTargetWithMoreVitalThanMinVital, and also drops any
        /// target whose TryDamage fails. It sorts by distance only for the
        /// RemainingHealthAndDistance priority.
        /// </summary>
        private void RemoveTargetNonDamageable()
        {
            int count = 0;

            int vital = 0;

            if (data.PriorityType == DetectPriorityTypes.RemainingHealthAndDistance && targetCharacters.Count > 0)
            {
                Vital minVital = targetCharacters[0].MyVital;
                vital = minVital.CurrentHealth + minVital.CurrentBarrier;
            }

            // count가 타겟캐릭터의 Count 보다 작을 때까지 반복 
            while (count < targetCharacters.Count)
            {
                count = 0;
                for (int i = 0; i < targetCharacters.Count; i++)
                {
                    // 데미지를 줄 수 없는 대상을 타겟캐릭터 리스트에서 제외.
                    if (!targetCharacters[i].TryDamage())
                    {
                        targetCharacters.RemoveAt(i);
                        break;
                    }
                    else if (data.PriorityType == DetectPriorityTypes.RemainingHealthAndDistance)
                    {
                        Vital vitalSystem = targetCharacters[i].MyVital;
                        int hp = vitalSystem.CurrentHealth + vitalSystem.CurrentBarrier;

                        if (vital < hp)
                        {
                            targetCharacters.RemoveAt(i);
                            break;
                        }
                    }
                    count++;
                }
            }

            if (data.PriorityType == DetectPriorityTypes.RemainingHealthAndDistance)
            {
                // list 순서 거리대로 재정렬
                targetCharacters.SortByDistance(this.position);
            }
        }

        private void RemoveTargetWithMoreVitalThanMinVital()
        {
            int count = 0;

            int vital = 0;

            // The reference value is the health plus barrier of the first entry, not a scanned
            // minimum. Example: totals of 50, 80 and 30 give a reference of 50, so the 80 target
            // is removed and 50 and 30 remain.
            if (targetCharacters.Count > 0)
            {
                Vital minVital = targetCharacters[0].MyVital;
                vital = minVital.CurrentHealth + minVital.CurrentBarrier;
            }

            // count가 타겟캐릭터의 Count 보다 작을 때까지 반복 
            while (count < targetCharacters.Count)
            {
                // Each removal restarts the scan. The loop ends only after a full pass in which
                // every entry was counted, so that none exceeds the reference. An empty list skips
                // the loop.
                count = 0;
                for (int i = 0; i < targetCharacters.Count; i++)
                {
                    Vital vitalSystem = targetCharacters[i].MyVital;
                    int hp = vitalSystem.CurrentHealth + vitalSystem.CurrentBarrier;

                    if (vital < hp)
                    {
                        targetCharacters.RemoveAt(i);
                        break;
                    }

                    count++;
                }
            }

            // list 순서 거리대로 재정렬
            targetCharacters.SortByDistance(this.position);
        }
    }
}
