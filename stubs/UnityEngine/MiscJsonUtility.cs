// Stand-in for the Unity engine (UnityEngine): JsonUtility, by reflection over public and [SerializeField] fields with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>JSON of an object's serialized fields: numbers, bools, strings, enums (as ints), [Serializable] classes, arrays and lists.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, SkipValidation = true }))
                    WriteObject(w, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            JsonDocument doc;
            // In this stub, a null or empty string fails to parse and so throws ArgumentException.
            // Unity's FromJson instead returns before parsing such input, which gives null for a
            // class type.
            try { doc = JsonDocument.Parse(json ?? ""); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                object obj = Create(typeof(T));
                ReadInto(obj, doc.RootElement);
                return (T)obj;
            }
        }

        // Serialized fields, base class first, stopping at the engine's own object types.
        private static List<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(JsonUtility).Assembly && typeof(Object).IsAssignableFrom(t)) break;
                chain.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType, true)) fields.Add(f);
                }
            return fields;
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            Type element = ElementType(t);
            if (element != null) return allowCollection && IsSerializable(element, false);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static object Create(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        private static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type t, object value)
        {
            if (t == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNumberValue(0);
                else if (t == typeof(float)) w.WriteNumberValue((float)value);
                else w.WriteNumberValue(d);
            }
            else if (t.IsEnum || t.IsPrimitive)
            {
                if (t == typeof(ulong)) w.WriteNumberValue((ulong)value);
                else w.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (ElementType(t) != null)
            {
                Type element = ElementType(t);
                w.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value) WriteValue(w, element, item);
                w.WriteEndArray();
            }
            else WriteObject(w, value ?? Create(t));
        }

        private static void ReadInto(object obj, JsonElement e)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                object value;
                if (TryRead(f.FieldType, v, f.GetValue(obj), out value)) f.SetValue(obj, value);
            }
        }

        // Reads one value of type t; false when the JSON does not fit the type (the field keeps its value).
        private static bool TryRead(Type t, JsonElement e, object existing, out object value)
        {
            value = null;
            if (t == typeof(string))
            {
                if (e.ValueKind != JsonValueKind.String) return false;
                value = e.GetString();
                return true;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind != JsonValueKind.True && e.ValueKind != JsonValueKind.False) return false;
                value = e.GetBoolean();
                return true;
            }
            if (t.IsEnum || t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number) return false;
                if (t.IsEnum) { value = Enum.ToObject(t, e.GetInt64()); return true; }
                if (t == typeof(float) || t == typeof(double))
                {
                    value = Convert.ChangeType(e.GetDouble(), t);
                    return true;
                }
                long l;
                value = e.TryGetInt64(out l) ? Convert.ChangeType(l, t) : Convert.ChangeType(Math.Round(e.GetDouble()), t);
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return false;
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object itemValue;
                    if (!TryRead(element, item, null, out itemValue)) itemValue = element.IsValueType ? Activator.CreateInstance(element) : null;
                    list.Add(itemValue);
                }
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else value = list;
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object) return false;
            value = existing ?? Create(t);
            ReadInto(value, e);
            return true;
        }
    }
}
