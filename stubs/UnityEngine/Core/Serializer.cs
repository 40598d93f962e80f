// Stand-in for the Unity engine (UnityEngine): Unity's serialization rules (which fields), defaults (never-null fields), deep copy and JSON reading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Serialized fields (public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type), base class first.</summary>
        internal static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
                return fields;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType))
                        list.Add(f);
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            FieldInfo found = null;
            foreach (FieldInfo f in FieldsOf(type))
                if (f.Name == name)
                    found = f;
            return found;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (IsList(t))
                return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            return IsNested(t);
        }

        /// <summary>A [Serializable] class/struct of the game or engine (or any engine struct such as Color or Vector3): stored as nested fields.</summary>
        internal static bool IsNested(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t))
                return false;
            if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.ContainsGenericParameters)
                return false;
            string assembly = t.Assembly.GetName().Name;
            if (t.Assembly == typeof(object).Assembly || assembly.StartsWith("System", StringComparison.Ordinal))
                return false;
            return t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        internal static object New(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Unity never leaves a serialized [Serializable] class, array, List or string null.</summary>
        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                object value = f.GetValue(target);
                object filled = Default(value, f.FieldType, depth);
                if (!ReferenceEquals(value, filled) || f.FieldType.IsValueType)
                    f.SetValue(target, filled);
            }
        }

        static object Default(object value, Type type, int depth)
        {
            if (type == typeof(string))
                return value ?? "";
            Type element = ElementType(type);
            if (element != null)
            {
                if (value == null)
                    value = type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
                if (element == typeof(string) || IsNested(element))
                {
                    var list = (IList)value;
                    for (int i = 0; i < list.Count; i++)
                        list[i] = Default(list[i], element, depth + 1);
                }
                return value;
            }
            if (!IsNested(type) || depth >= MaxDepth)
                return value;
            if (value == null)
                value = New(type);
            ApplyDefaults(value, depth + 1);
            return value;
        }

        /// <summary>Copies the serialized fields of source into target; Unity objects found in the map are replaced by their clones.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            var unityObject = value as Object;
            if (unityObject != null)
            {
                Object clone;
                return map.TryGetValue(unityObject, out clone) ? clone : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return value;
            if (type.IsArray)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(Copy(source.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (!IsNested(type) || depth >= MaxDepth)
                return value;
            object result = type.IsValueType ? value : New(type);
            foreach (FieldInfo f in FieldsOf(type))
                f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            return result;
        }

        // ---- JSON reading (Resources assets and JsonUtility) ----

        internal sealed class ReadContext
        {
            public string File;
            public bool Strict;
            public GameObject PrefabRoot;
            public bool ResolveObjects;
        }

        /// <summary>Sets the target's serialized fields from a JSON object (missing keys keep their values).</summary>
        internal static void ReadFields(JsonElement json, object target, ReadContext ctx)
        {
            if (json.ValueKind != JsonValueKind.Object)
                throw Error(ctx, "expected a JSON object for " + target.GetType().Name);
            Type type = target.GetType();
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (property.Name == "$type")
                    continue;
                FieldInfo f = FindField(type, property.Name);
                if (f == null)
                {
                    // Unity's JsonUtility ignores keys that match no field; this stub throws on
                    // them when Strict is set.
                    if (ctx.Strict)
                        throw Error(ctx, "unknown key '" + property.Name + "' for " + type.Name);
                    continue;
                }
                if (!ctx.ResolveObjects && typeof(Object).IsAssignableFrom(f.FieldType))
                    continue;
                try
                {
                    f.SetValue(target, ReadValue(property.Value, f.FieldType, f.GetValue(target), ctx));
                }
                catch (Exception e) when (!(e is FormatException))
                {
                    throw Error(ctx, "key '" + property.Name + "' of " + type.Name + ": " + e.Message);
                }
            }
        }

        internal static FormatException Error(ReadContext ctx, string message)
        {
            return new FormatException((ctx.File ?? "JSON") + ": " + message);
        }

        static object ReadValue(JsonElement json, Type type, object existing, ReadContext ctx)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? existing : null;
            if (type == typeof(string))
                return json.GetString();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            if (type == typeof(char))
                return json.ValueKind == JsonValueKind.String ? json.GetString()[0] : (char)json.GetInt32();
            if (type.IsPrimitive)
            {
                long whole;
                object number = json.TryGetInt64(out whole) ? (object)whole : json.GetDouble();
                return Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return ctx.ResolveObjects ? Resources.ResolveReference(json.GetString(), type, ctx) : null;
            Type element = ElementType(type);
            if (element != null)
            {
                if (json.ValueKind != JsonValueKind.Array)
                    throw Error(ctx, "expected a JSON array for " + type.Name);
                var items = new List<object>();
                foreach (JsonElement item in json.EnumerateArray())
                    items.Add(ReadValue(item, element, IsNested(element) ? New(element) : null, ctx));
                IList result = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                        result[i] = items[i];
                    else
                        result.Add(items[i]);
                }
                return result;
            }
            if (IsNested(type))
            {
                object target = existing ?? New(type);
                ReadFields(json, target, ctx);
                return target;
            }
            throw Error(ctx, "cannot read a value of type " + type.Name);
        }
    }
}
