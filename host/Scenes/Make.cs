/*
 * Builds scene objects in code the way the editor would. Obj creates and parents a GameObject, Ui
 * adds a RectTransform for layout, and Text and Button build on Ui. Add attaches a component, then
 * fills each given field through Set, which searches the whole inheritance chain.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>What the scene builders use to make objects as the editor would.</summary>
    internal static class Make
    {
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // Passing false keeps the object's local position, rotation and scale unchanged; with
            // no parent it stays at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            T c = go.AddComponent<T>();
            // Fields are set in the order given, so a repeated name keeps its last value; an
            // unknown name throws after the component is already added.
            foreach (var (field, value) in fields) Set(c, field, value);
            return c;
        }

        /// <summary>Sets a serialized field, private or inherited, as the inspector would.</summary>
        public static void Set(object target, string field, object value)
        {
            // DeclaredOnly limits each lookup to one type, so the loop climbs base types itself to
            // reach private ancestor fields, and the most derived match wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        public static GameObject Ui(string name, Transform parent)
        {
            return Obj(name, parent, typeof(RectTransform));
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            if (label != null) Text("Text", go.transform, label);
            return button;
        }

        public static Sprite Sprite(string role) { return UnityEngine.Sprite.Create(role); }

        public static GameObject Prefab(Func<GameObject> make) { return Runtime.Prefab(make); }
    }
}
