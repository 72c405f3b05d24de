// The engine loop of the Unity stand-in, driven by the host: the live objects in creation order,
// the messages sent by name (Awake, Start, FixedUpdate, Update, OnDestroy), Invoke, coroutines,
// Destroy at the end of the frame, scene loads through host-registered builders, and Instantiate's
// deep copy (wired calls, lambdas too, follow the copy). A script's exception is printed and kept
// in `errors`, and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Runtime
    {
        /// <summary>
        /// Every frame lasts exactly Step seconds of unscaled time and runs FixedUpdate once while
        /// timeScale is above 0; in Unity the frame time varies, and FixedUpdate runs zero or more
        /// times a frame, paced by fixedDeltaTime.
        /// </summary>
        internal const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> engineComponents = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> errors = new List<string>();

        internal static string activeScene = "";
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;
        internal static bool building;
        internal static int loads;
        internal static double time, unscaledTime;

        internal sealed class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double dueTime;
        }

        #region Objects

        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && !go.isPrefab) yield return go;
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else engineComponents.Add(c);
        }

        /// <summary>Marks a hierarchy as a prefab: it leaves the scene and gets no messages.</summary>
        internal static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transformComponent.children) MarkPrefab(child.owner);
        }

        /// <summary>Builds a prefab: the objects made by `make` get no Awake and join no scene.</summary>
        internal static GameObject Prefab(Func<GameObject> make)
        {
            bool was = building;
            building = true;
            GameObject go = make();
            building = was;
            MarkPrefab(go);
            return go;
        }

        #endregion

        #region Messages

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The method of that name on the most-derived type, private and inherited ones too.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethod) { found = m; break; }
                }
                if (found != null) break;
            }
            methodCache[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string message, object argument = null)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m != null) Call(target, m, argument == null ? null : new[] { argument });
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return null;
        }

        /// <summary>Using a destroyed object throws, as in Unity.</summary>
        internal static void Check(Object o)
        {
            if (o.destroyed) throw new MissingReferenceException("The object of type '" + o.GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        internal static void Report(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        /// <summary>Awake for every behaviour of an active hierarchy that has not had it yet.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (building || go.isPrefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) AwakeOne(mb);
            foreach (Transform child in go.transformComponent.children.ToArray()) AwakeTree(child.owner);
        }

        /// <summary>Awake for every scene object built since the last call, in creation order.</summary>
        internal static void AwakeAll()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.awoken && !mb.destroyed && !mb.owner.isPrefab && mb.owner.activeInHierarchy) AwakeOne(mb);
            }
        }

        internal static void StopCoroutinesIn(GameObject go)
        {
            coroutines.RemoveAll(c => c.owner.owner == go || c.owner.owner.transformComponent.IsChildOf(go.transformComponent));
        }

        #endregion

        #region Frame

        /// <summary>Runs one frame of Step seconds.</summary>
        internal static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Step;
            Time.deltaTime = Step * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += Step;

            if (Time.timeScale > 0)
            {
                RunStarts();
                ForEachBehaviour("FixedUpdate");
                Physics.Simulate();
            }
            RunStarts();
            // This loop sends no LateUpdate, OnEnable or OnDisable, which Unity sends.
            ForEachBehaviour("Update");
            for (int i = 0; i < engineComponents.Count; i++)
            {
                Component c = engineComponents[i];
                if (!c.destroyed && !c.owner.isPrefab && c.owner.activeInHierarchy)
                {
                    try { c.EngineUpdate(); } catch (Exception e) { Report(e); }
                }
            }
            StepCoroutines();
            StepInvokes();
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Destroys what was asked during the frame, then loads a pending scene.</summary>
        internal static void EndOfFrame()
        {
            do
            {
                while (pendingDestroy.Count > 0)
                {
                    Object[] list = pendingDestroy.ToArray();
                    pendingDestroy.Clear();
                    foreach (Object o in list) DestroyNow(o);
                }
                // What a new scene's Awake destroys goes before its first frame.
                if (pendingScene != null) LoadNow(pendingScene);
            } while (pendingDestroy.Count > 0 || pendingScene != null);
            behaviours.RemoveAll(b => b.destroyed);
            engineComponents.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        private static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, dueTime = time + delay });
        }

        private static void StepInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (inv.dueTime > time + 1e-6) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
                if (m != null) Call(inv.owner, m, null);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (c.frame == Time.frameCount || !Ready(c)) continue;
                Advance(c);
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waitingFor)
            {
                case null: return true;
                case WaitForSeconds _: return time + 1e-6 >= c.resumeTime;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, such as WaitForEndOfFrame, resumes at the next frame's
                // coroutine step; Unity resumes WaitForEndOfFrame at the end of the same frame.
                default: return true;
            }
        }

        /// <summary>Runs the routine up to its next yield.</summary>
        private static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            c.frame = Time.frameCount;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.resumeTime = time + w.seconds;
                c.waitingFor = y;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        #endregion

        #region Destroy and scenes

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // Destroying a Transform here only flags it as destroyed and leaves it in its
            // GameObject's components; Unity refuses to destroy a Transform and logs an error.
            if (o is GameObject go) DestroyTree(go, true);
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
                c.owner.components.Remove(c);
                if (c is MonoBehaviour m) coroutines.RemoveAll(x => x.owner == m);
            }
            else o.destroyed = true;
        }

        private static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            coroutines.RemoveAll(x => x.owner.owner == go);
            invokes.RemoveAll(x => x.owner.owner == go);
            foreach (Transform child in go.transformComponent.children.ToArray()) DestroyTree(child.owner, false);
            if (detach) go.transformComponent.parentTransform?.children.Remove(go.transformComponent);
        }

        /// <summary>Replaces the scene: every object not kept by DontDestroyOnLoad is destroyed, the
        /// host's builder for the scene runs, then its objects get Awake.</summary>
        internal static void LoadNow(string scene)
        {
            pendingScene = null;
            loads++;
            AsyncOperation op = pendingSceneOperation;
            pendingSceneOperation = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.transformComponent.parentTransform == null && !go.dontDestroy) DestroyTree(go, true);
            objects.RemoveAll(o => o.destroyed);
            activeScene = scene;
            // For a scene with no builder, the old objects are already gone, so only a message is
            // printed and the scene is left empty; Unity logs an error for a scene it cannot load
            // and keeps the current one.
            if (builders.TryGetValue(scene, out Action build))
            {
                building = true;
                try { build(); } catch (Exception e) { Report(e); }
                building = false;
                AwakeAll();
            }
            else Console.WriteLine("scene \"" + scene + "\" has no builder in the host");
            if (op != null) op.isDone = true;
        }

        /// <summary>Destroys every object, kept ones and prefabs too, and resets time (for tests).</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transformComponent.parentTransform == null) DestroyTree(go, true);
            objects.Clear(); behaviours.Clear(); engineComponents.Clear();
            coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); errors.Clear();
            pendingScene = null; pendingSceneOperation = null; activeScene = "";
            time = unscaledTime = 0; Time.timeScale = 1; Time.frameCount = 0;
        }

        #endregion

        #region Instantiate

        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or a Component");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool was = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            building = was;
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            if (parent != null && parent.gameObject.isPrefab) MarkPrefab(copy);
            else AwakeTree(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            bool rect = source.transform is RectTransform;
            GameObject copy = new GameObject(source.name, rect ? new[] { typeof(RectTransform) } : null);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveQuiet(source.activeSelf);
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                Added(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (Transform child in s.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return copy;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) list.Add(f);
            }
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>Gives null serialized fields the values Unity's serializer gives a new script or
        /// asset: empty strings, arrays and lists, and new instances of serializable classes.</summary>
        internal static void SerializedDefaults(object target, int depth = 0)
        {
            // Nested serializable classes are filled in only down to 7 levels here, while Unity's
            // serializer stops at 10.
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (depth < 7 && t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t)
                         && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    SerializedDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                // Every instance field that is not readonly is copied, including private fields
                // without SerializeField, NonSerialized fields and delegates; Unity's Instantiate
                // copies only serialized fields, so the copy's other fields keep their initial
                // values.
                object v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        /// <summary>Copies a field's value as Unity's serialization would: references to objects of
        /// the copied hierarchy point at the copies, other objects and assets are kept, serializable
        /// values (classes, lists, arrays, structs) are deep-copied; other values are not copied.</summary>
        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is decimal) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    object target = part.Target != null && map.TryGetValue(part.Target, out object t) ? t : CopyClosure(part.Target, map);
                    result = Delegate.Combine(result, target == part.Target ? part : Delegate.CreateDelegate(type, target, part.Method));
                }
                return result;
            }
            if (v is Array array)
            {
                Array copy = (Array)array.Clone();
                map[v] = copy;
                if (!type.GetElementType().IsPrimitive)
                {
                    int[] index = new int[array.Rank];
                    for (int i = 0; i < array.Length; i++)
                    {
                        int rest = i;
                        for (int r = array.Rank - 1; r >= 0; r--) { index[r] = rest % array.GetLength(r); rest /= array.GetLength(r); }
                        object e = CopyValue(array.GetValue(index), map);
                        copy.SetValue(e == Skip ? null : e, index);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (object e in (IList)v) { object c = CopyValue(e, map); list.Add(c == Skip ? null : c); }
                return list;
            }
            bool own = type.Assembly != typeof(object).Assembly;
            if (type.IsValueType || (own && type.IsSerializable))
            {
                object copy = type.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[v] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object fv = CopyValue(f.GetValue(v), map);
                        if (fv != Skip) f.SetValue(copy, fv);
                    }
                return copy;
            }
            return Skip;
        }

        /// <summary>A lambda's captured values (a wired call's target and argument), copied with
        /// the rest: a captured object of the copied hierarchy becomes its copy.</summary>
        private static object CopyClosure(object target, Dictionary<object, object> map)
        {
            if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return target;
            object copy = RuntimeHelpers.GetUninitializedObject(target.GetType());
            map[target] = copy;
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object v = CopyValue(f.GetValue(target), map);
                f.SetValue(copy, v == Skip ? f.GetValue(target) : v);
            }
            return copy;
        }

        #endregion
    }
}
