// Stands in for NodeCanvas (ParadoxNotion): NodeCanvas.Framework.GraphOwner, the component that runs a graph.
// No graph asset exists here, so there is nothing to run: the owner keeps whether its behaviour is running,
// started as firstActivation says (OnEnable or OnStart) and stopped/restarted by calls.
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class GraphOwner : MonoBehaviour
    {
        public enum FirstActivation
        {
            OnEnable,
            OnStart,
            Async,
        }

        public FirstActivation firstActivation = FirstActivation.OnEnable;
        public Graph.UpdateMode updateMode = Graph.UpdateMode.NormalUpdate;

        private bool started;
        private bool running;

        public bool isRunning
        {
            get { return running; }
        }

        public void StartBehaviour()
        {
            running = true;
        }

        // Stops the behaviour; success is how the graph ends (reported to nodes that listen, none here).
        public void StopBehaviour(bool success = true)
        {
            running = false;
        }

        public void RestartBehaviour()
        {
            StopBehaviour();
            StartBehaviour();
        }

        protected void OnEnable()
        {
            if (firstActivation != FirstActivation.OnStart || started)
            {
                StartBehaviour();
            }
        }

        protected void Start()
        {
            started = true;
            if (firstActivation == FirstActivation.OnStart && !running)
            {
                StartBehaviour();
            }
        }

        protected void OnDisable()
        {
            StopBehaviour();
        }
    }
}
