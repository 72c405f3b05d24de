// Stand-in for Unity's UnityEngine.Object: names, "destroyed equals null" comparisons, Destroy,
// DontDestroyOnLoad, FindObjectOfType and Instantiate (a deep copy of a hierarchy, see Runtime).
// No instance ids, no asset database, no hideFlags.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Runtime.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Runtime.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go)) go.transformComponent.root.owner.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Runtime.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) return self;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        /// <summary>
        /// Only a GameObject or a Component can be copied here, because Clone throws
        /// ArgumentException for anything else; Unity's Instantiate also copies other objects, such
        /// as ScriptableObject assets.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Runtime.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Runtime.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Runtime.Clone(original, null, true, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Runtime.Clone(original, parent, true, position, rotation);
        }
    }

    /// <summary>Stand-in for a ScriptableObject asset: a plain object made with CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = (T)System.Activator.CreateInstance(typeof(T), true);
            Runtime.SerializedDefaults(asset);
            return asset;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Thrown when a script uses an object that has been destroyed.</summary>
    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
