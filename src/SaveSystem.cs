using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>
/// Key/value store of the game's save, alive across scenes. Each value is kept as JSON with the
/// name of its type, taken when it is added, so a saved file gives every value back as the type
/// it was stored with (Cell[,], SkillJSON_V2, vectors, enums...).
/// </summary>
public static class SaveSystem
{
    /// <summary>
    /// A stored value: its type and its JSON.
    /// </summary>
    private class Saveable
    {
        public string type;
        public JToken value;
    }

    /// <summary>
    /// Newtonsoft reads and writes fields only, as Unity does: properties such as
    /// Vector3.normalized would loop.
    /// </summary>
    private class FieldsOnlyResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> fields = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A base field hidden by a field of the same name is left out.
                    if (!field.IsNotSerialized && names.Add(field.Name)) fields.Add(field);
                }
            }
            return fields;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }
    }

    private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new FieldsOnlyResolver(),
        ReferenceLoopHandling = ReferenceLoopHandling.Error,
    });

    private static Dictionary<string, Saveable> saveables = new Dictionary<string, Saveable>();

    #region Store

    /// <summary>
    /// Inserts or overwrites the value under that key; later changes to the object are not saved.
    /// </summary>
    public static void AddObjectToSaveable(object value, string key)
    {
        saveables[key] = new Saveable
        {
            type = value == null ? null : value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name,
            value = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer),
        };
    }

    /// <summary>
    /// The value under that key as the type it was stored with; default(T) when the key is absent.
    /// </summary>
    public static T GetSaveable<T>(string key)
    {
        if (!saveables.TryGetValue(key, out Saveable saveable) || saveable.type == null) return default;

        Type storedType = Type.GetType(saveable.type);
        if (storedType != null && typeof(T).IsAssignableFrom(storedType))
        {
            return (T)saveable.value.ToObject(storedType, serializer);
        }
        // Asked as another type (an int read as a float, an enum as its number): converted.
        return saveable.value.ToObject<T>(serializer);
    }

    #endregion

    #region Files

    /// <summary>
    /// Sandbox saves and classic saves have their own folders, as in the save browser.
    /// </summary>
    private static string Folder { get { return GameManager.Instance.IsInSandboxMode ? "/Saves/Sandbox/" : "/Saves/Classic/"; } }

    /// <summary>
    /// Writes the whole store to StreamingAssets/Saves/&lt;mode&gt;/&lt;saveName&gt;.txt.
    /// </summary>
    public static void Save(string saveName)
    {
        string path = Application.streamingAssetsPath + Folder + saveName + ".txt";
        Directory.CreateDirectory(Path.GetDirectoryName(path));

        JObject file = new JObject();
        foreach (KeyValuePair<string, Saveable> saveable in saveables)
        {
            file[saveable.Key] = new JObject { ["type"] = saveable.Value.type, ["value"] = saveable.Value.value };
        }
        File.WriteAllText(path, file.ToString(Formatting.None));
    }

    /// <summary>
    /// Replaces the store with the content of that save.
    /// </summary>
    public static void LoadFile(string fileName)
    {
        JObject file = JObject.Parse(File.ReadAllText(Application.streamingAssetsPath + Folder + fileName + ".txt"));

        saveables = new Dictionary<string, Saveable>();
        foreach (KeyValuePair<string, JToken> saveable in file)
        {
            saveables[saveable.Key] = new Saveable { type = (string)saveable.Value["type"], value = saveable.Value["value"] };
        }
    }

    #endregion
}
