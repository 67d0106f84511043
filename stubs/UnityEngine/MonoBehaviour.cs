// Stand-in for UnityEngine.MonoBehaviour: message methods are found by name (private ones too) and
// called by the PlayerLoop; Invoke, InvokeRepeating and coroutines run on its frames.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Called only once enabled, so a disabled script misses the Awake Unity gives it.
        /// </summary>
        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                PlayerLoop.Call(this, "Awake");
            }
            if (isActiveAndEnabled)
                PlayerLoop.Call(this, "OnEnable");
        }

        internal override void OnEnabledChanged(bool wasActiveAndEnabled)
        {
            if (isActiveAndEnabled && !wasActiveAndEnabled) Activated();
            else if (!isActiveAndEnabled && wasActiveAndEnabled) PlayerLoop.Call(this, "OnDisable");
        }

        internal override void DestroyComponent()
        {
            PlayerLoop.Unregister(this, isActiveAndEnabled);
            base.DestroyComponent();
        }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
    }
}
