// Stand-in for Unity's JsonUtility, with a small hand-written JSON writer and reader.
// Follows Unity's rules: the public and [SerializeField] instance fields of the object's type
// and its base classes (not [NonSerialized], static, const or readonly); field types are
// primitives, strings, enums (as numbers), [Serializable] classes and structs, Unity's value
// types (Vector2/3/4, Vector2Int, Quaternion, Color, Rect...), and List<T> / T[] of those.
// Properties, dictionaries, 2-D or nested collections and UnityEngine.Object references are
// skipped; a null nested class or list is written as a default object or empty list; nesting
// stops at depth 10. Top-level arrays and lists are not supported. No FromJsonOverwrite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (!IsObjectType(obj.GetType())) return "{}";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0, 0);
            return sb.ToString();
        }

        /// <summary>
        /// Unity also offers a non-generic FromJson(string, Type); this stub has only this generic
        /// form.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            Type t = typeof(T);
            // Unity refuses to create MonoBehaviour or ScriptableObject types here and points to
            // FromJsonOverwrite, but this check lets non-abstract UnityEngine.Object types
            // through.
            if (!IsObjectType(t))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + t.Name + ".'");
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            if (!(new Reader(json).ReadDocument() is Dictionary<string, object> dict))
                throw new ArgumentException("JSON must represent an object type.");
            return (T)ReadObject(dict, t, null);
        }

        // ---- Which fields and types are serialized ----

        static bool IsObjectType(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsList(t) && !t.IsAbstract && !t.IsInterface;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum) return true;
            if (t.IsArray || IsList(t))
                return allowCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializableType(ElementType(t), false);
            if (t.IsAbstract || t.IsInterface || t.IsPointer || t.ContainsGenericParameters) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Serialized fields, base classes first, each in declaration order.
        static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    // Engine classes (Object, MonoBehaviour, ScriptableObject...) add no fields.
                    if (typeof(Object).IsAssignableFrom(c) && c.Assembly == typeof(JsonUtility).Assembly) break;
                    chain.Insert(0, c);
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo[] fields = chain
                    .SelectMany(c => c.GetFields(flags).OrderBy(f => f.MetadataToken))
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && IsSerializableType(f.FieldType, true))
                    .ToArray();
                fieldCache[t] = fields;
                return fields;
            }
        }

        // Classes (and collections of them) stop at the depth limit, as in Unity.
        static bool NestsClass(Type t) =>
            t.IsArray || IsList(t) ? NestsClass(ElementType(t)) : t.IsClass && t != typeof(string);

        static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Writer ----

        static void WriteObject(StringBuilder sb, object obj, Type t, bool pretty, int indent, int depth)
        {
            var members = new List<(string name, object value, Type type)>();
            if (t == typeof(Rect))
            {
                var r = (Rect)obj;
                members.Add(("x", r.x, typeof(float)));
                members.Add(("y", r.y, typeof(float)));
                members.Add(("width", r.width, typeof(float)));
                members.Add(("height", r.height, typeof(float)));
            }
            else
            {
                foreach (FieldInfo f in Fields(t))
                    if (depth < MaxDepth || !NestsClass(f.FieldType))
                        members.Add((f.Name, f.GetValue(obj), f.FieldType));
            }
            if (members.Count == 0) { sb.Append("{}"); return; }
            sb.Append('{');
            for (int i = 0; i < members.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, members[i].name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, members[i].value, members[i].type, pretty, indent + 1, depth + 1);
            }
            NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type t, bool pretty, int indent, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)value ?? "");
            else if (t == typeof(bool)) sb.Append((bool)value ? "true" : "false");
            else if (t == typeof(float)) sb.Append(((float)value).ToString("R", Inv));
            else if (t == typeof(double)) sb.Append(((double)value).ToString("R", Inv));
            else if (t == typeof(char)) sb.Append(((int)(char)value).ToString(Inv));
            else if (t.IsEnum) sb.Append(Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(t)), Inv));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(value, Inv));
            else if (t.IsArray || IsList(t)) WriteArray(sb, (IList)value, ElementType(t), pretty, indent, depth);
            else WriteObject(sb, value ?? CreateInstance(t), t, pretty, indent, depth);
        }

        static void WriteArray(StringBuilder sb, IList list, Type elementType, bool pretty, int indent, int depth)
        {
            if (list == null || list.Count == 0) { sb.Append("[]"); return; }
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, indent + 1);
                WriteValue(sb, list[i], elementType, pretty, indent + 1, depth);
            }
            NewLine(sb, pretty, indent);
            sb.Append(']');
        }

        static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (!pretty) return;
            sb.Append('\n');
            sb.Append(' ', indent * 4);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- Filling objects from parsed JSON ----

        // A number (or Infinity/NaN) as written, parsed once the field type is known.
        sealed class Number
        {
            public readonly string text;
            public Number(string text) { this.text = text; }
        }

        static object ReadObject(Dictionary<string, object> json, Type t, object target)
        {
            object obj = target ?? CreateInstance(t);
            if (t == typeof(Rect))
            {
                var r = (Rect)obj;
                if (json.TryGetValue("x", out object v) && FromNode(v, typeof(float), null, out object f)) r.x = (float)f;
                if (json.TryGetValue("y", out v) && FromNode(v, typeof(float), null, out f)) r.y = (float)f;
                if (json.TryGetValue("width", out v) && FromNode(v, typeof(float), null, out f)) r.width = (float)f;
                if (json.TryGetValue("height", out v) && FromNode(v, typeof(float), null, out f)) r.height = (float)f;
                return r;
            }
            foreach (FieldInfo field in Fields(t))
            {
                if (json.TryGetValue(field.Name, out object node)
                    && FromNode(node, field.FieldType, field.GetValue(obj), out object value))
                    field.SetValue(obj, value);
            }
            return obj;
        }

        // Converts a parsed JSON value to type t; false (field left as is) when they don't match.
        static bool FromNode(object node, Type t, object current, out object result)
        {
            result = null;
            if (t == typeof(string))
            {
                if (node is string s) result = s;
                else if (node is Number n) result = n.text;
                else if (node == null) result = "";
                return result != null;
            }
            if (t.IsArray || IsList(t))
            {
                if (node != null && !(node is List<object>)) return false;
                Type e = ElementType(t);
                var items = new List<object>();
                if (node != null)
                    foreach (object item in (List<object>)node)
                        if (FromNode(item, e, null, out object converted)) items.Add(converted);
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray) list[i] = items[i];
                    else list.Add(items[i]);
                }
                result = list;
                return true;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                if (t == typeof(bool) && node is bool b) { result = b; return true; }
                if (t == typeof(char) && node is string cs && cs.Length == 1) { result = cs[0]; return true; }
                if (!(node is Number num)) return false;
                if (t == typeof(bool)) result = double.Parse(num.text, NumberStyles.Float, Inv) != 0;
                else if (t == typeof(float)) result = float.Parse(num.text, NumberStyles.Float, Inv);
                else if (t == typeof(double)) result = double.Parse(num.text, NumberStyles.Float, Inv);
                else if (t.IsEnum) result = Enum.ToObject(t, ToInteger(num.text, Enum.GetUnderlyingType(t)));
                else result = ToInteger(num.text, t);
                return true;
            }
            if (node is Dictionary<string, object> dict) { result = ReadObject(dict, t, current); return true; }
            if (node == null && !t.IsValueType) { result = CreateInstance(t); return true; }
            return false;
        }

        static object ToInteger(string text, Type t)
        {
            unchecked
            {
                if (t == typeof(ulong))
                    return ulong.TryParse(text, NumberStyles.Integer, Inv, out ulong u) ? u : (ulong)double.Parse(text, NumberStyles.Float, Inv);
                long l = long.TryParse(text, NumberStyles.Integer, Inv, out long v) ? v : (long)double.Parse(text, NumberStyles.Float, Inv);
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.SByte: return (sbyte)l;
                    case TypeCode.Byte: return (byte)l;
                    case TypeCode.Int16: return (short)l;
                    case TypeCode.UInt16: return (ushort)l;
                    case TypeCode.Int32: return (int)l;
                    case TypeCode.UInt32: return (uint)l;
                    case TypeCode.Char: return (char)l;
                    default: return l;
                }
            }
        }

        // ---- Reader: JSON text to Dictionary / List / string / Number / bool / null ----

        sealed class Reader
        {
            readonly string s;
            int pos;

            public Reader(string s) { this.s = s; }

            public object ReadDocument()
            {
                object value = ReadValue();
                SkipWhitespace();
                if (pos < s.Length) throw Error("unexpected text after the value");
                return value;
            }

            ArgumentException Error(string what) =>
                new ArgumentException("JSON parse error at position " + pos + ": " + what + ".");

            void SkipWhitespace()
            {
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            }

            char Peek()
            {
                SkipWhitespace();
                if (pos >= s.Length) throw Error("unexpected end of text");
                return s[pos];
            }

            void Expect(char c)
            {
                if (Peek() != c) throw Error("expected '" + c + "'");
                pos++;
            }

            object ReadValue()
            {
                char c = Peek();
                if (c == '{') return ReadObject();
                if (c == '[') return ReadArray();
                if (c == '"') return ReadString();
                int start = pos;
                while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.')) pos++;
                string word = s.Substring(start, pos - start);
                switch (word)
                {
                    case "": throw Error("unexpected character '" + c + "'");
                    case "true": return true;
                    case "false": return false;
                    case "null": return null;
                }
                if (!double.TryParse(word, NumberStyles.Float, Inv, out _)) throw Error("bad value '" + word + "'");
                return new Number(word);
            }

            Dictionary<string, object> ReadObject()
            {
                var d = new Dictionary<string, object>();
                Expect('{');
                if (Peek() == '}') { pos++; return d; }
                while (true)
                {
                    if (Peek() != '"') throw Error("expected a field name");
                    string key = ReadString();
                    Expect(':');
                    d[key] = ReadValue();
                    char c = Peek();
                    pos++;
                    if (c == '}') return d;
                    if (c != ',') throw Error("expected ',' or '}'");
                }
            }

            List<object> ReadArray()
            {
                var list = new List<object>();
                Expect('[');
                if (Peek() == ']') { pos++; return list; }
                while (true)
                {
                    list.Add(ReadValue());
                    char c = Peek();
                    pos++;
                    if (c == ']') return list;
                    if (c != ',') throw Error("expected ',' or ']'");
                }
            }

            string ReadString()
            {
                Expect('"');
                var sb = new StringBuilder();
                while (true)
                {
                    if (pos >= s.Length) throw Error("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (pos >= s.Length) throw Error("unterminated string");
                    char e = s[pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (pos + 4 > s.Length) throw Error("bad \\u escape");
                            sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, Inv));
                            pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }
        }
    }
}
