/*
 * Writes an object graph as JSON to a file under Application.persistentDataPath and reads it back,
 * walking fields rather than properties. ToNode and FromNode mirror each other: enums become
 * integers, primitives and strings go through System.Text.Json, dictionaries become arrays of
 * [key, value] pairs, lists become arrays, and other objects become a JSON object of their
 * instance fields. Load gives null when the file is missing or when reading or converting throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Saves and restores the [Serializable] progress classes by their fields under Application.persistentDataPath.
/// </summary>
public static class CacheUtil
{
    /// <summary>
    /// DeclaredOnly makes each step of the BaseType walk see only that class's own fields, so no
    /// field is visited twice.
    /// </summary>
    private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Save(object obj, string file)
    {
        var node = ToNode(obj);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, file), node == null ? "null" : node.ToJsonString());
    }

    public static T Load<T>(string file) where T : class
    {
        try
        {
            var path = Path.Combine(Application.persistentDataPath, file);
            return File.Exists(path) ? (T)FromNode(JsonNode.Parse(File.ReadAllText(path)), typeof(T)) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static JsonNode ToNode(object value)
    {
        if (value == null) return null;
        var type = value.GetType();
        if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
        if (type.IsPrimitive || value is string) return JsonSerializer.SerializeToNode(value, type);

        var array = new JsonArray();
        if (value is IDictionary dict)
        {
            // Each entry becomes a two-element array, so keys need not be strings: a map from 1 to
            // "a" is written [[1,"a"]].
            foreach (DictionaryEntry entry in dict) array.Add(new JsonArray(ToNode(entry.Key), ToNode(entry.Value)));
            return array;
        }
        if (value is IList list)
        {
            foreach (var item in list) array.Add(ToNode(item));
            return array;
        }

        var obj = new JsonObject();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var field in t.GetFields(FieldFlags))
                if (!field.IsNotSerialized && !obj.ContainsKey(field.Name)) obj[field.Name] = ToNode(field.GetValue(value));
        return obj;
    }

    private static object FromNode(JsonNode node, Type type)
    {
        // A missing or JSON null value gives the type's default for structs, for example 0 for an
        // int field, and null otherwise.
        if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
        if (type.IsPrimitive || type == typeof(string)) return node.Deserialize(type);

        if (type.IsArray)
        {
            var items = node.AsArray();
            var array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++) array.SetValue(FromNode(items[i], type.GetElementType()), i);
            return array;
        }
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            var args = type.GetGenericArguments();
            var dict = (IDictionary)Activator.CreateInstance(type);
            foreach (var pair in node.AsArray()) dict[FromNode(pair[0], args[0])] = FromNode(pair[1], args[1]);
            return dict;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in node.AsArray()) list.Add(FromNode(item, type.GetGenericArguments()[0]));
            return list;
        }

        // No constructor runs here, so fields absent from the file keep zero values rather than
        // their initializers.
        var obj = RuntimeHelpers.GetUninitializedObject(type);
        var fields = node.AsObject();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var field in t.GetFields(FieldFlags))
                if (fields.ContainsKey(field.Name)) field.SetValue(obj, FromNode(fields[field.Name], field.FieldType));
        return obj;
    }
}
