/*
 * Keeps an NPC's child 2D lights dark until a showcase core is operated. It then plays an appear
 * cinematic that opens the talk box when it starts, spawns the NPC and turns the lights on. The
 * stage advance request COMMAND_MOVE_NEXT_STAGE is sent from two places: when the spawn animation
 * exits while talk has started, and when the talk box closes after the spawn animation has
 * finished.
 */
using ObmeRix.Data;
using ObmeRix.ProCamera;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Events;

namespace ObmeRix
{
    public class AircraftInStage : NPC
    {
        public Light2D[] Lights;
        /// <summary>
        /// Set once the spawn animation exits, so that closing the talk box knows it may move the
        /// stage on.
        /// </summary>
        private bool IsCompleteAnimationSpawn = false;

        public override void AutoGetComponents()
        {
            Lights = GetComponentsInChildren<Light2D>();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Lights start off so they appear only together with the spawn in
            // OnCoreShowcaseOperated.
            DeactiveLights();
        }

        protected override void RegisterGlobalEvent()
        {
            base.RegisterGlobalEvent();
            GlobalEvent.Register(GlobalEventType.CORE_SHOWCASE_OPERATED, OnCoreShowcaseOperated);
        }
        protected override void UnregisterGlobalEvent()
        {
            base.UnregisterGlobalEvent();
            GlobalEvent.Unregister(GlobalEventType.CORE_SHOWCASE_OPERATED, OnCoreShowcaseOperated);
        }

        private void OnCoreShowcaseOperated()
        {
            CinematicInfo cinematic = CinematicInfo.AppearCinematic();
            // The talk box opens when the cinematic starts, not when this handler runs.
            cinematic.OnStartCallback += OpenTalkBox;

            XMainCamera.Instance.PlayCinematic(cinematic);

            Spawn();
            ActiveLights();
        }

        protected override void OnCloseTalkbox()
        {
            base.OnCloseTalkbox();
            if (IsCompleteAnimationSpawn)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            }
        }

        public override void OnAnimatorSpawnStateExit()
        {
            base.OnAnimatorSpawnStateExit();

            if (IsStartTalk)
            {
                GlobalEvent.Send(GlobalEventType.COMMAND_MOVE_NEXT_STAGE);
            }

            // This is set after the check above, so this exit advances the stage only when talk
            // has already begun.
            IsCompleteAnimationSpawn = true;
        }

        private void ActiveLights()
        {
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Length; i++)
                {
                    Lights[i].gameObject.SetActive(true);
                }
            }
        }

        private void DeactiveLights()
        {
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Length; i++)
                {
                    Lights[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
