/*
 * Saves and loads objects as name.json files under the persistent data path, using
 * System.Text.Json with fields included and then filtered to fields only. LoadClass returns null
 * when the file is missing; the other file calls go straight to File. Also wraps two Resources
 * loads.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

// Saves: JSON of the public instance fields ([NonSerialized] left out) in Application.persistentDataPath
public static class DataFile
{
    /// <summary>
    /// Built once and shared; the resolver applies OnlyFields to each type it describes.
    /// </summary>
    static JsonSerializerOptions _options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { OnlyFields } }
    };

    static void OnlyFields(JsonTypeInfo info)
    {
        if (info.Kind != JsonTypeInfoKind.Object) return;
        // Walks backwards so that RemoveAt does not shift entries not yet checked.
        for (int i = info.Properties.Count - 1; i >= 0; i--)
        {
            MemberInfo m = info.Properties[i].AttributeProvider as MemberInfo;
            // Removes every property and every field marked [NonSerialized].
            if (!(m is FieldInfo) || m.IsDefined(typeof(NonSerializedAttribute)))
                info.Properties.RemoveAt(i);
        }
    }

    public static string persistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    static string FilePath(string name)
    {
        return Path.Combine(persistentDataPath, name + ".json");
    }

    public static void SaveClass<T>(string name, T obj)
    {
        File.WriteAllText(FilePath(name), JsonSerializer.Serialize(obj, _options));
    }

    public static T LoadClass<T>(string name) where T : class
    {
        string path = FilePath(name);
        // A missing file gives null, but a malformed file still throws from Deserialize.
        if (!File.Exists(path)) return null;
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), _options);
    }

    public static bool Exists(string name)
    {
        return File.Exists(FilePath(name));
    }

    public static void DeleteFile(string name)
    {
        File.Delete(FilePath(name));
    }

    public static UnityEngine.Object LoadResObj(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    public static Texture LoadResTexture(string path)
    {
        return Resources.Load<Texture2D>(path);
    }
}
