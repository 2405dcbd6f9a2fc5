// Stand-in for Unity's JsonUtility and SerializeField (UnityEngine), own code: Unity's field rules,
// parsed with System.Text.Json's JsonDocument, written with a small writer of its own.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> cache = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType(), 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                var o = Activator.CreateInstance(type);
                Fill(o, doc.RootElement, 0);
                return o;
            }
        }

        // Unity's serialised fields: public or [SerializeField], not static, readonly or
        // [NonSerialized], of a type Unity can serialise; base class fields first.
        static FieldInfo[] Fields(Type t) => cache.GetOrAdd(t, type =>
        {
            var chain = new List<Type>();
            for (var b = type; b != null && b != typeof(object) && b != typeof(ValueType)
                 && !(typeof(Object).IsAssignableFrom(b) && b.Assembly == typeof(Object).Assembly); b = b.BaseType)
                chain.Insert(0, b);
            var list = new List<FieldInfo>();
            foreach (var b in chain)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && CanSerialize(f.FieldType, true))
                        list.Add(f);
            return list.ToArray();
        });

        static Type ElementOf(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool CanSerialize(Type t, bool allowList)
        {
            if (t.IsPrimitive) return t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t == typeof(string) || t.IsEnum) return true;
            var e = ElementOf(t);
            if (e != null) return allowList && CanSerialize(e, false);
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(t)
                || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void Write(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, Inv).ToString(Inv));
            else if (t == typeof(float)) sb.Append(((float)v).ToString(Inv));
            else if (t == typeof(double)) sb.Append(((double)v).ToString(Inv));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, Inv));
            else if (ElementOf(t) != null)
            {
                var et = ElementOf(t);
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (var item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, item, et, depth + 1);
                    }
                sb.Append(']');
            }
            else
            {
                sb.Append('{');
                if (depth <= MaxDepth)
                {
                    v ??= Activator.CreateInstance(t);
                    bool first = true;
                    foreach (var f in Fields(t))
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(sb, f.Name);
                        sb.Append(':');
                        Write(sb, f.GetValue(v), f.FieldType, depth + 1);
                    }
                }
                sb.Append('}');
            }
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

        // Sets the fields present in e; nested objects, lists and arrays are never left null.
        static void Fill(object o, JsonElement e, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                var cur = f.GetValue(o);
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out var v))
                    f.SetValue(o, Read(v, f.FieldType, cur, depth + 1));
                else if (cur == null && f.FieldType != typeof(string) && depth < MaxDepth)
                    f.SetValue(o, Read(default, f.FieldType, null, depth + 1));
            }
        }

        // The value of e as type t; cur when e does not hold a value of that kind.
        static object Read(JsonElement e, Type t, object cur, int depth)
        {
            var k = e.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? null : cur;
            if (t == typeof(bool)) return k == JsonValueKind.True ? true : k == JsonValueKind.False ? false : cur;
            if (t.IsPrimitive || t.IsEnum)
            {
                if (k != JsonValueKind.Number) return cur;
                if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t, Inv);
                long l = e.TryGetInt64(out var i) ? i : (long)e.GetDouble();
                return t.IsEnum ? Enum.ToObject(t, l) : Convert.ChangeType(l, t, Inv);
            }
            var et = ElementOf(t);
            if (et != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (k == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray())
                        list.Add(Read(item, et, et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : null, depth + 1));
                else if (cur != null) return cur;
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            var o = cur ?? Activator.CreateInstance(t);
            Fill(o, e, depth);
            return o;
        }
    }
}
