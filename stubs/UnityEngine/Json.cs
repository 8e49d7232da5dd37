// Stands in for Unity's JsonUtility: serializable fields (public or [SerializeField]) to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                Write(writer, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T));
        }

        // The fields Unity serializes, base class first; references to engine objects are left out.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                // Unity writes such references in ToJson as an instanceID entry instead of
                // dropping them.
                fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && !typeof(Object).IsAssignableFrom(f.FieldType)));
            }
            return fields;
        }

        // As Unity, a class without a parameterless constructor is made without running one.
        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// Nested lists and classes without [Serializable] are written like any other value here,
        /// while Unity's serializer leaves such fields out.
        /// </summary>
        static void Write(Utf8JsonWriter w, object value, Type type)
        {
            if (type == typeof(string))
                w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool))
                w.WriteBooleanValue((bool)value);
            else if (type.IsEnum)
                w.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsPrimitive)
                w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (IsList(type))
            {
                w.WriteStartArray();
                foreach (object item in (IList)value ?? new object[0])
                    Write(w, item, ElementType(type));
                w.WriteEndArray();
            }
            else
            {
                value ??= New(type);
                w.WriteStartObject();
                foreach (FieldInfo f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), f.FieldType);
                }
                w.WriteEndObject();
            }
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            string text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
                return bool.Parse(text);
            if (type.IsEnum)
                return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
            if (type.IsPrimitive)
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (IsList(type))
            {
                Type et = ElementType(type);
                List<object> items = e.EnumerateArray().Select(x => Read(x, et)).ToList();
                IList list = type.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                }
                return list;
            }
            object obj = New(type);
            foreach (FieldInfo f in Fields(type))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(obj, Read(v, f.FieldType));
            }
            return obj;
        }
    }
}
