/*
 * Tracks map objects whose sensors are inside the player's detector, and triggers the first one
 * that accepts an action. Register and Unregister keep a list with no duplicates that holds only
 * MapObject sensors. Talk runs an object's secondary operation and Operate runs its main one. When
 * the object has a PlayerPoint, the action is put off until the owner's physics controller has
 * walked there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ObmeRix
{
    public class PlayerMapObjectSensor : XBehaviour, IDetector
    {
        public Character Owner;
        private List<MapObject> mapObjects = new List<MapObject>();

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
            if (sensor.SensorType != XSensor.SensorTypes.MapObject)
            {
                return;
            }

            // Duplicates are skipped, so one Unregister call fully removes an object that entered
            // more than once.
            if (mapObjects.Contains(sensor.GetMapObject()))
            {
                return;
            }

            mapObjects.Add(sensor.GetMapObject());
        }

        public void Unregister(XSensor sensor)
        {
            if (sensor.SensorType != XSensor.SensorTypes.MapObject)
            {
                return;
            }

            if (!mapObjects.Contains(sensor.GetMapObject()))
            {
                return;
            }

            mapObjects.Remove(sensor.GetMapObject());
        }

        public bool Talk()
        {
            if (mapObjects == null || mapObjects.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < mapObjects.Count; i++)
            {
                var mapObject = mapObjects[i];
                // Destroyed or missing entries are skipped instead of being removed from the list.
                if (mapObject == null)
                {
                    continue;
                }

                // Objects are tried in list order, and the first one whose TrySecondaryOperate
                // accepts the Owner is used.
                if (!mapObject.TrySecondaryOperate(Owner))
                {
                    continue;
                }

                if (mapObject.PlayerPoint != null)
                {
                    // The callback runs once the owner arrives: it sets the facing if forced, runs
                    // the secondary operation and then tells the object that following has
                    // finished.
                    MoveToPlayerPoint(mapObject,
                        () =>
                        {
                            if (mapObject.UseForceFacing)
                            {
                                Owner.ForceSetFlip(mapObject.PlayerFacingRight);
                            }

                            mapObject.SecondaryOperate();
                            mapObject.OnFollowPlayerPoint();
                        });
                }
                else
                {
                    mapObject.SecondaryOperate();
                }

                // Returns true as soon as the action is started, even when it is still waiting for
                // the owner to reach the point.
                return true;
            }

            return false;
        }

        public bool Operate()
        {
            if (mapObjects == null || mapObjects.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < mapObjects.Count; i++)
            {
                MapObject mapObject = mapObjects[i];
                if (mapObject == null)
                {
                    continue;
                }

                // Works like Talk but uses TryOperate and Operate, the object's main interaction.
                if (!mapObject.TryOperate(Owner))
                {
                    continue;
                }

                if (mapObject.PlayerPoint != null)
                {
                    MoveToPlayerPoint(mapObject,
                        () =>
                        {
                            if (mapObject.UseForceFacing)
                            {
                                Owner.ForceSetFlip(mapObject.PlayerFacingRight);
                            }

                            mapObject.Operate();
                            mapObject.OnFollowPlayerPoint();
                        });
                }
                else
                {
                    mapObject.Operate();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Nothing happens when Owner has no physics controller; in that case neither the callback
        /// nor FollowPlayerPoint runs.
        /// </summary>
        private void MoveToPlayerPoint(MapObject mapObject, UnityAction action)
        {
            if (Owner.physicsController != null)
            {
                // A single follow, stopping within 0.2 units of the point, runs the completion
                // callback once.
                Owner.physicsController.UseOnceFollowing = true;
                Owner.physicsController.MinDistanceToOwner = 0.2f;
                Owner.physicsController.SetTargetToFollow(mapObject.PlayerPoint);
                Owner.physicsController.SetFollowCompletedEvent(action);
                mapObject.FollowPlayerPoint();
            }
        }
    }
}
