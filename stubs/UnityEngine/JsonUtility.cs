// Stand-in for Unity's JsonUtility: public and [SerializeField] fields, lists/arrays, nested [Serializable] classes, enums as ints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { var o = FromJson(json, typeof(T)); return o == null ? default(T) : (T)o; }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException("type");
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var root = Parse(json);
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || Serial.ElementType(type) != null) return Read(root, type, null);
            var o = type.IsValueType ? Activator.CreateInstance(type) : Serial.New(type);
            return Overwrite(root, o, type);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
            if (string.IsNullOrEmpty(json)) return;
            Overwrite(Parse(json), objectToOverwrite, objectToOverwrite.GetType());
        }

        static JsonElement Parse(string json)
        {
            try
            {
                var e = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }).RootElement;
                if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return e;
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        static object Overwrite(JsonElement e, object target, Type type)
        {
            if (e.ValueKind != JsonValueKind.Object) return target;
            foreach (var f in Serial.Fields(type))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
            }
            return target;
        }

        static object Read(JsonElement v, Type t, object current)
        {
            var k = v.ValueKind;
            if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? "" : current);
            if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && v.GetDouble() != 0) || (k == JsonValueKind.String && v.GetString() == "true");
            if (t.IsEnum)
            {
                if (k == JsonValueKind.String) { try { return Enum.Parse(t, v.GetString(), true); } catch { return current ?? Activator.CreateInstance(t); } }
                return k == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : current;
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (t == typeof(char)) return k == JsonValueKind.String && v.GetString().Length > 0 ? v.GetString()[0] : (object)(char)v.GetInt32();
                double d;
                if (k == JsonValueKind.Number) d = v.GetDouble();
                else if (k == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) { }
                else return current ?? Activator.CreateInstance(t);
                if (t == typeof(long)) return k == JsonValueKind.Number && v.TryGetInt64(out var l) ? l : (long)d;
                if (t == typeof(ulong)) return k == JsonValueKind.Number && v.TryGetUInt64(out var ul) ? ul : (ulong)d;
                if (t != typeof(float) && t != typeof(double) && t != typeof(decimal)) d = Math.Truncate(d);
                return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            var elem = Serial.ElementType(t);
            if (elem != null)
            {
                if (k != JsonValueKind.Array) return current;
                var items = new List<object>();
                foreach (var x in v.EnumerateArray()) items.Add(Read(x, elem, null));
                return Serial.MakeList(t, items);
            }
            if (typeof(Object).IsAssignableFrom(t)) return current;   // references are instance ids in Unity: kept as they are
            if (k != JsonValueKind.Object) return current;
            var o = current ?? (t.IsValueType ? Activator.CreateInstance(t) : Serial.New(t));
            return Overwrite(v, o, t);
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
            return sb.ToString();
        }

        static void NewLine(StringBuilder sb, bool pretty, int indent) { if (pretty) sb.Append('\n').Append(' ', indent * 4); }

        static void WriteObject(StringBuilder sb, object o, Type t, bool pretty, int indent)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Serial.Fields(t))
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, indent + 1);
                sb.Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
                WriteValue(sb, f.GetValue(o), f.FieldType, pretty, indent + 1);
            }
            if (!first) NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent)
        {
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { WriteString(sb, v.ToString()); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            var elem = Serial.ElementType(t);
            if (elem != null)
            {
                sb.Append('[');
                int i = 0;
                if (v != null) foreach (var x in (IEnumerable)v)
                {
                    if (i++ > 0) sb.Append(',');
                    NewLine(sb, pretty, indent + 1);
                    WriteValue(sb, x, elem, pretty, indent + 1);
                }
                if (i > 0) NewLine(sb, pretty, indent);
                sb.Append(']');
                return;
            }
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(Object.Alive(v as Object) ? ((Object)v).GetInstanceID() : 0).Append('}'); return; }
            if (v == null) v = t.IsValueType ? Activator.CreateInstance(t) : Serial.New(t);
            WriteObject(sb, v, t, pretty, indent);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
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
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
