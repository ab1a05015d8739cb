/*
 * Entity that sends its chosen global light trigger over the global event bus when it is activated
 * or applied. Every registered GlobalLight then fires that trigger. The other entity hooks are
 * empty.
 */
using UnityEngine;
using ObmeRix;

namespace ObmeRix
{
    public class GlobalLightController : MonoBehaviour, IEntity
    {
        public GlobalLight.AnimationTriggers GlobalLightTrigger;

        public void OnLoadData()
        {
        }

        public void Activate()
        {
            GlobalEvent<GlobalLight.AnimationTriggers>.Send(GlobalEventType.GLOBAL_LIGHT_INTENSITY_CHANGED, GlobalLightTrigger);
        }

        public void Deactivate()
        {
        }

        public void Apply()
        {
            GlobalEvent<GlobalLight.AnimationTriggers>.Send(GlobalEventType.GLOBAL_LIGHT_INTENSITY_CHANGED, GlobalLightTrigger);
        }

        public void Release()
        {
        }

        public void Execute()
        {
        }

    }
} // ObmeRix
