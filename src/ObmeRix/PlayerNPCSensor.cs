/*
 * Tracks NPCs whose sensors are inside the player's detector and passes talk or operate requests
 * to the first one that qualifies. The NPC list holds only NPC sensors and has no duplicates.
 * Operate checks several gates in turn, and an NPC with a PlayerPoint is only operated after the
 * owner's physics controller has walked the player there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObmeRix
{
    public class PlayerNPCSensor : XBehaviour, IDetector
    {
        public Character Owner;
        private List<NPC> NPCs = new List<NPC>();

        protected override void OnInit()
        {
            base.OnInit();

            if (Owner == null)
            {
                Owner = ComponentEx.FindFirstParentCompnent<Character>(this);
            }
        }

        public void Register(XSensor sensor)
        {
            if (sensor.SensorType != XSensor.SensorTypes.NPC)
            {
                return;
            }

            // Duplicates are skipped, so a single Unregister removes an NPC completely.
            if (NPCs.Contains(sensor.GetNPC()))
            {
                return;
            }

            NPCs.Add(sensor.GetNPC());
        }

        public void Unregister(XSensor sensor)
        {
            if (sensor.SensorType != XSensor.SensorTypes.NPC)
            {
                return;
            }

            if (!NPCs.Contains(sensor.GetNPC()))
            {
                return;
            }

            NPCs.Remove(sensor.GetNPC());
        }

        public bool Talk()
        {
            if (NPCs == null || NPCs.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < NPCs.Count; i++)
            {
                if (NPCs[i] == null)
                {
                    continue;
                }

                // The first NPC that accepts TryTalk talks, and the search stops there.
                if (!NPCs[i].TryTalk())
                {
                    continue;
                }

                NPCs[i].Talk();

                return true;
            }

            return false;
        }

        public bool Operate()
        {
            if (NPCs == null || NPCs.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < NPCs.Count; i++)
            {
                if (NPCs[i] == null)
                {
                    continue;
                }

                // The checks run in a fixed order: locked, tutorial not complete, then
                // TryUseCurrencyWithUI. Failing any one moves on to the next NPC.
                if (NPCs[i].IsLocked)
                {
                    continue;
                }

                if (!NPCs[i].CheckCompleteTutorial())
                {
                    continue;
                }

                if (!NPCs[i].TryUseCurrencyWithUI())
                {
                    continue;
                }

                // A completed-talk NPC runs TalkInCompleted, and the loop goes on. Only the
                // TryOperate branch ends the loop with true.
                if (NPCs[i].TryTalkInCompleted())
                {
                    NPCs[i].TalkInCompleted();
                }
                else if (NPCs[i].TryOperate())
                {
                    if (NPCs[i].PlayerPoint != null)
                    {
                        MoveToPlayerPoint(NPCs[i]);
                    }
                    else
                    {
                        NPCs[i].Operate();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Without a physics controller nothing happens. Otherwise, once the owner is within 0.2
        /// units of the point, the callback sets the facing if forced, operates the NPC and reports
        /// that following has finished.
        /// </summary>
        private void MoveToPlayerPoint(NPC npc)
        {
            if (Owner.physicsController != null)
            {
                Owner.physicsController.UseOnceFollowing = true;
                Owner.physicsController.MinDistanceToOwner = 0.2f;
                Owner.physicsController.SetTargetToFollow(npc.PlayerPoint);
                Owner.physicsController.SetFollowCompletedEvent(() =>
                {
                    if (npc.UseForceFacing)
                    {
                        Owner.ForceSetFlip(npc.PlayerFacingRight);
                    }

                    npc.Operate();
                    npc.OnFollowPlayerPoint();
                });

                npc.FollowPlayerPoint();
            }
        }
    }
}
