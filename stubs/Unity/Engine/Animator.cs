// Stand-in for Unity's Animator: bool and trigger parameters, speed, StringToHash. There are no
// controllers, states or clips; the host registers the clips' animation events instead
// (AddClipEvent): when a bool goes true, or a trigger is set, the event's method is called on the
// animator's object after its delay in scaled time × speed, again every clip length (the delay
// unless given) while a bool stays true. A trigger is consumed at the animator's next update.
// Nothing moves; no floats or integers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        internal sealed class ClipEvent
        {
            public int parameter;
            public float delay;
            public float length;
            public string method;
        }

        private sealed class Pending
        {
            public ClipEvent clipEvent;
            public float remaining;
        }

        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        // The clip events are part of the asset, so Instantiate copies them; parameters are not copied.
        private List<ClipEvent> clipEvents = new List<ClipEvent>();
        private readonly List<int> parameterOrder = new List<int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly HashSet<int> started = new HashSet<int>();
        private readonly List<Pending> pending = new List<Pending>();

        public float speed { get; set; } = 1f;

        /// <summary>A stable hash of the name (32-bit FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char ch in name) { hash ^= ch; hash *= 16777619; }
            int id = unchecked((int)hash);
            hashNames[id] = name;
            return id;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            Known(id);
            bool was = bools.TryGetValue(id, out bool old) && old;
            bools[id] = value;
            if (value && !was) started.Add(id);
            if (!value) { started.Remove(id); pending.RemoveAll(p => p.clipEvent.parameter == id); }
        }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool value) && value; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Known(id); triggers.Add(id); }

        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }

        private void Known(int id) { if (!parameterOrder.Contains(id)) parameterOrder.Add(id); }

        #region Host

        /// <summary>A clip event: after `delay` seconds of the animation that bool or trigger
        /// `parameter` starts, `method` is called on the animator's object; a looping clip of
        /// `length` seconds calls it again each loop.</summary>
        internal void AddClipEvent(string parameter, float delay, string method, float length = 0f)
        {
            clipEvents.Add(new ClipEvent { parameter = StringToHash(parameter), delay = delay, length = length > 0f ? length : delay, method = method });
        }

        /// <summary>The parameters set so far, as "Name=True" (a trigger shows while not consumed).</summary>
        internal IEnumerable<string> DescribeParameters()
        {
            foreach (int id in parameterOrder)
            {
                string name = hashNames.TryGetValue(id, out string n) ? n : "#" + id;
                if (bools.TryGetValue(id, out bool value)) yield return name + "=" + (value ? "True" : "False");
                else yield return name + "=" + (triggers.Contains(id) ? "True" : "False");
            }
        }

        /// <summary>Runs the pending events, then starts those of the bools and triggers set since
        /// the last update (their delay counts from the next frame).</summary>
        internal override void EngineUpdate()
        {
            if (!enabled) return;
            float step = Time.deltaTime * speed;
            foreach (Pending p in pending.ToArray())
            {
                if (!pending.Contains(p)) continue;
                p.remaining -= step;
                if (p.remaining > 1e-5f) continue;
                if (GetBool(p.clipEvent.parameter)) p.remaining += Mathf.Max(p.clipEvent.length, 0f);
                else pending.Remove(p);
                Fire(p.clipEvent.method);
                if (destroyed) return;
            }
            foreach (int id in started) Schedule(id);
            foreach (int id in triggers) Schedule(id);
            started.Clear();
            triggers.Clear();
        }

        private void Schedule(int id)
        {
            foreach (ClipEvent e in clipEvents)
                if (e.parameter == id) pending.Add(new Pending { clipEvent = e, remaining = e.delay });
        }

        private void Fire(string method)
        {
            List<Component> components = owner.components;
            for (int i = 0; i < components.Count; i++)
                if (components[i] is MonoBehaviour mb && !mb.destroyed && Runtime.FindMethod(mb.GetType(), method) != null)
                    Runtime.Send(mb, method);
        }

        #endregion
    }
}
