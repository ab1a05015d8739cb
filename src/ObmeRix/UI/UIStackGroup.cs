/*
 * Pooled container that routes stack updates by StackNames to the UIStack and UIStackGauge
 * children gathered at init. Each lookup scans the states first and then the gauges, and most
 * operations stop at the first match, so each name is expected to map to one child. OnSpawn and
 * OnDespawn are empty pool hooks.
 */
using Lean.Pool;
using UnityEngine.Events;

namespace ObmeRix.UI
{
    public class UIStackGroup : XBehaviour, IPoolable
    {
        private UIStack[] states;
        private UIStackGauge[] gauges;

        protected override void OnInit()
        {
            base.OnInit();

            // Children are gathered once. The default overload returns only components on active
            // objects, so children that are inactive at init, or added later, are not included.
            states = GetComponentsInChildren<UIStack>();
            gauges = GetComponentsInChildren<UIStackGauge>();
        }

        public void OnSpawn()
        {
        }

        public void OnDespawn()
        {
        }

        public void Despawn()
        {
            // Returns this object through the resources manager with no delay.
            ResourcesManager.Despawn(this.gameObject, 0f);
        }

        /// <summary>
        /// Deactivates every state and gauge, skipping null entries. Unlike the other methods, it
        /// also checks the arrays themselves for null.
        /// </summary>
        public void DeactiveAll()
        {
            if (states != null)
            {
                for (int i = 0; i < states.Length; i++)
                {
                    if (states[i] != null)
                    {
                        states[i].Deactivate();
                    }
                }
            }

            if (gauges != null)
            {
                for (int i = 0; i < gauges.Length; i++)
                {
                    if (gauges[i] != null)
                    {
                        gauges[i].Deactivate();
                    }
                }
            }
        }

        public void InitializeGauge(StackNames stackName)
        {
            // Only the first gauge with the matching name reads its maximum from data.
            for (int i = 0; i < gauges.Length; i++)
            {
                if (gauges[i] != null && gauges[i].StackName == stackName)
                {
                    gauges[i].Initialize();
                    return;
                }
            }
        }

        public void SetDuration(StackNames stackName, float duration, UnityAction action)
        {
            // Every matching state gets the duration and callback because this loop does not
            // return early. After that, only the first matching gauge gets them.
            for (int i = 0; i < states.Length; i++)
            {
                if (states[i] != null && states[i].StackName == stackName)
                {
                    states[i].SetDuration(duration);
                    states[i].SetCompletedCallback(action);
                }
            }

            for (int i = 0; i < gauges.Length; i++)
            {
                if (gauges[i] != null && gauges[i].StackName == stackName)
                {
                    gauges[i].SetDuration(duration);
                    gauges[i].SetCompletedCallback(action);
                    return;
                }
            }
        }

        public void SetStack(StackNames stackName, int stack)
        {
            // A matching state takes priority: it is activated, given the count and has its timer
            // restarted. Gauges are not checked in that case.
            for (int i = 0; i < states.Length; i++)
            {
                if (states[i] != null && states[i].StackName == stackName)
                {
                    states[i].Activate();
                    states[i].SetCount(stack);
                    states[i].RestartTimer();
                    return;
                }
            }

            for (int i = 0; i < gauges.Length; i++)
            {
                if (gauges[i] != null && gauges[i].StackName == stackName)
                {
                    gauges[i].Activate();
                    // For a gauge, the value goes to Increase, which turns it into a fill rate
                    // against that gauge's maximum.
                    gauges[i].Increase(stack);
                    gauges[i].RestartTimer();
                    return;
                }
            }
        }

        public void RemoveStack(StackNames stackName)
        {
            // Only the first match is deactivated, and a state is tried before a gauge.
            for (int i = 0; i < states.Length; i++)
            {
                if (states[i] != null && states[i].StackName == stackName)
                {
                    states[i].Deactivate();
                    return;
                }
            }

            for (int i = 0; i < gauges.Length; i++)
            {
                if (gauges[i] != null && gauges[i].StackName == stackName)
                {
                    gauges[i].Deactivate();
                    return;
                }
            }
        }

        public void SetMaxStack(StackNames stackName, int maxStack)
        {
            // Only gauges keep a maximum, so states are not scanned here.
            for (int i = 0; i < gauges.Length; i++)
            {
                if (gauges[i] != null && gauges[i].StackName == stackName)
                {
                    gauges[i].SetMaxStack(maxStack);
                    return;
                }
            }
        }
    }
}
