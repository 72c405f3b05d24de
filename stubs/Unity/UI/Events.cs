// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime
// listeners. The listeners live in a serializable list, so Instantiate copies them and re-targets
// those pointing into the copied hierarchy, lambdas by what they capture (a prefab's wired buttons
// keep working in its copies).
// No persistent (inspector) calls, no dynamic arguments.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        // Not private: Instantiate's copy of a subclass (Button.ButtonClickedEvent) must reach it.
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l.Equals(call)); }
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>Calls the listeners in order; one that throws is reported and the others still run.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try { call(); } catch (Exception e) { Runtime.Report(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        // Not private: Instantiate's copy of a subclass (Slider.SliderEvent) must reach it.
        internal List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.RemoveAll(l => l.Equals(call)); }
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>Calls the listeners in order; one that throws is reported and the others still run.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                try { call(arg0); } catch (Exception e) { Runtime.Report(e); }
            }
        }
    }
}
