// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the link to the GameObject, the
// lookups, enabled state, Invoke and coroutines. The messages (Awake, Start, Update, ...) are sent
// by Runtime, found by name on the script's type.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { Runtime.Check(this); return owner; } }
        public Transform transform { get { Runtime.Check(this); return owner.transformComponent; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public bool CompareTag(string value) { return owner.tag == value; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        /// <summary>Called once a frame, after the scripts' Update, on engine components that need it.</summary>
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only flips the flag and sends no OnEnable or OnDisable, unlike
        /// Unity, which sends them when a behaviour on an active object is enabled or disabled.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && owner != null && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Runtime.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Runtime.invokes.Exists(i => i.owner == (object)this && i.method == methodName); }

        /// <summary>
        /// Here a coroutine starts even on an inactive GameObject, and StartCoroutine(string)
        /// throws when no method has that name; in both cases Unity logs an error and starts
        /// nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var method = Runtime.FindMethod(GetType(), methodName);
            return Runtime.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { Runtime.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Runtime.coroutines.RemoveAll(c => c.owner == this && c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Runtime.coroutines.Remove(routine); }
        public void StopAllCoroutines() { Runtime.coroutines.RemoveAll(c => c.owner == this); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeTime;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
