// Stand-in for the Unity engine (UnityEngine): JsonUtility, JSON for plain [Serializable] objects on Unity's field rules.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Enums are written as numbers (read as numbers or names); Unity object references are written as null and not read.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                    WriteObject(writer, obj, 0);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            object result = Serializer.New(typeof(T));
            FromJsonOverwrite(json, result);
            return (T)result;
        }

        /// <summary>Sets the fields present in the JSON; others keep their values.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json))
                return;
            using (JsonDocument document = JsonDocument.Parse(json))
                Serializer.ReadFields(document.RootElement, objectToOverwrite, new Serializer.ReadContext { File = "JsonUtility" });
            Serializer.ApplyDefaults(objectToOverwrite);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in Serializer.FieldsOf(obj.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Any UnityEngine.Object field is written as a JSON null here. Unity's JsonUtility instead
        /// writes such a reference as an object that holds the referenced object's instanceID.
        /// </summary>
        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
                writer.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool))
                writer.WriteBooleanValue((bool)value);
            else if (type == typeof(float))
                writer.WriteNumberValue((float)value);
            else if (type == typeof(double))
                writer.WriteNumberValue((double)value);
            else if (type.IsEnum || type.IsPrimitive)
                writer.WriteNumberValue(Convert.ToInt64(value));
            else if (typeof(Object).IsAssignableFrom(type))
                writer.WriteNullValue();
            else if (Serializer.ElementType(type) != null)
            {
                writer.WriteStartArray();
                if (value != null)
                    foreach (object item in (IEnumerable)value)
                        WriteValue(writer, item, Serializer.ElementType(type), depth + 1);
                writer.WriteEndArray();
            }
            else if (depth < 10)
                WriteObject(writer, value ?? Serializer.New(type), depth);
            else
                writer.WriteNullValue();
        }
    }
}
