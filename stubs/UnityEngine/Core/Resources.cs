// Stand-in for the Unity engine (UnityEngine): Resources, loading assets and prefabs from JSON files under Resources.Root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Loads &lt;Root&gt;/&lt;path&gt;.json (a "$type" and the serialized fields by name), one cached object per path.
    /// Missing art (Sprite, Texture, Texture2D, Material, AudioClip, RuntimeAnimatorController) loads as a blank placeholder.</summary>
    public static class Resources
    {
        /// <summary>Stand-in API: the folder the assets are read from.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, List<Type>> s_Types = new Dictionary<string, List<Type>>();
        static int s_ScannedAssemblyCount;
        static readonly HashSet<string> s_ArtTypes = new HashSet<string>
        {
            "Sprite", "Texture", "Texture2D", "Material", "AudioClip", "RuntimeAnimatorController",
        };

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadAsset(path, systemTypeInstance);
            var prefab = asset as GameObject;
            if (prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return prefab.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Assets stay loaded (a no-op).</summary>
        public static void UnloadUnusedAssets()
        {
        }

        /// <summary>
        /// Reads a JSON file under Root in place of Unity's built assets. A missing file gives
        /// null, as in Unity, except for the listed UnityEngine art types, which get a blank cached
        /// placeholder named after the last path segment.
        /// </summary>
        static Object LoadAsset(string path, Type wanted)
        {
            path = path.Replace('\\', '/').Trim('/');
            Object cached;
            if (s_Cache.TryGetValue(path, out cached) && cached != null)
                return cached;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file))
            {
                if (wanted.Namespace != "UnityEngine" || !s_ArtTypes.Contains(wanted.Name))
                    return null;
                var placeholder = (Object)Serializer.New(wanted);
                placeholder.name = path.Substring(path.LastIndexOf('/') + 1);
                s_Cache[path] = placeholder;
                return placeholder;
            }
            var ctx = new Serializer.ReadContext { File = file, Strict = true, ResolveObjects = true };
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file),
                    new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    JsonElement json = document.RootElement;
                    Type type = ResolveType(TypeName(json, ctx), typeof(Object), ctx);
                    if (type == typeof(GameObject))
                        return LoadPrefab(json, path, ctx);
                    if (typeof(Component).IsAssignableFrom(type))
                        throw Serializer.Error(ctx, "a component must be listed in a GameObject prefab");
                    var asset = (Object)Serializer.New(type);
                    asset.name = path.Substring(path.LastIndexOf('/') + 1);
                    s_Cache[path] = asset;
                    Serializer.ReadFields(json, asset, ctx);
                    Serializer.ApplyDefaults(asset);
                    return asset;
                }
            }
            catch (Exception e)
            {
                s_Cache.Remove(path);
                if (e is FormatException)
                    throw;
                // Any failure to read or parse the file comes out as a FormatException naming the
                // file, which Unity's Resources.Load does not throw. The cache entry is removed
                // first, so a later load reads the file again.
                throw new FormatException(file + ": " + e.Message, e);
            }
        }

        static GameObject LoadPrefab(JsonElement json, string path, Serializer.ReadContext ctx)
        {
            var components = new List<KeyValuePair<JsonElement, Component>>();
            GameObject root;
            Lifecycle.s_CreatingAssets++;
            try
            {
                root = BuildNode(json, null, path.Substring(path.LastIndexOf('/') + 1), components, ctx);
            }
            finally
            {
                Lifecycle.s_CreatingAssets--;
            }
            s_Cache[path] = root;
            ctx.PrefabRoot = root;
            foreach (KeyValuePair<JsonElement, Component> pair in components)
            {
                Serializer.ReadFields(pair.Key, pair.Value, ctx);
                Serializer.ApplyDefaults(pair.Value);
            }
            return root;
        }

        static GameObject BuildNode(JsonElement json, Transform parent, string defaultName, List<KeyValuePair<JsonElement, Component>> components,
            Serializer.ReadContext ctx)
        {
            if (json.ValueKind != JsonValueKind.Object)
                throw Serializer.Error(ctx, "a GameObject must be a JSON object");
            string name = defaultName;
            bool active = true;
            Type transformType = typeof(Transform);
            JsonElement value;
            if (json.TryGetProperty("name", out value))
                name = value.GetString();
            if (json.TryGetProperty("active", out value))
                active = value.GetBoolean();
            if (json.TryGetProperty("components", out value))
                foreach (JsonElement c in value.EnumerateArray())
                    if (typeof(Transform).IsAssignableFrom(ResolveType(TypeName(c, ctx), typeof(Component), ctx)))
                        transformType = ResolveType(TypeName(c, ctx), typeof(Component), ctx);
            var go = new GameObject(name, transformType);
            go.m_ActiveSelf = active;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            foreach (JsonProperty property in json.EnumerateObject())
            {
                switch (property.Name)
                {
                    case "$type":
                    case "name":
                    case "active":
                        break;
                    case "position":
                        go.m_Transform.m_LocalPosition = ReadVector(property.Value, go.m_Transform.m_LocalPosition, ctx);
                        break;
                    case "localScale":
                        go.m_Transform.m_LocalScale = ReadVector(property.Value, go.m_Transform.m_LocalScale, ctx);
                        break;
                    case "components":
                        foreach (JsonElement c in property.Value.EnumerateArray())
                        {
                            Type type = ResolveType(TypeName(c, ctx), typeof(Component), ctx);
                            if (typeof(Transform).IsAssignableFrom(type))
                            {
                                components.Add(new KeyValuePair<JsonElement, Component>(c, go.m_Transform));
                                continue;
                            }
                            if (type.IsAbstract)
                                throw Serializer.Error(ctx, "component type " + type.Name + " is abstract");
                            var component = (Component)Activator.CreateInstance(type, true);
                            go.Attach(component);
                            components.Add(new KeyValuePair<JsonElement, Component>(c, component));
                        }
                        break;
                    case "children":
                        foreach (JsonElement child in property.Value.EnumerateArray())
                            BuildNode(child, go.m_Transform, "GameObject", components, ctx);
                        break;
                    default:
                        throw Serializer.Error(ctx, "unknown key '" + property.Name + "' for GameObject '" + name + "'");
                }
            }
            return go;
        }

        static Vector3 ReadVector(JsonElement json, Vector3 current, Serializer.ReadContext ctx)
        {
            object boxed = current;
            Serializer.ReadFields(json, boxed, ctx);
            return (Vector3)boxed;
        }

        static string TypeName(JsonElement json, Serializer.ReadContext ctx)
        {
            JsonElement value;
            if (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty("$type", out value))
                throw Serializer.Error(ctx, "missing \"$type\"");
            return value.GetString();
        }

        /// <summary>A type by simple name ("Outer+Inner" when nested) or full name, over the loaded (non-system) assemblies.</summary>
        static Type ResolveType(string name, Type required, Serializer.ReadContext ctx)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            List<Type> candidates;
            if (!s_Types.TryGetValue(name, out candidates) || s_ScannedAssemblyCount != assemblies.Length)
            {
                ScanTypes(assemblies);
                s_Types.TryGetValue(name, out candidates);
            }
            var matches = new List<Type>();
            if (candidates != null)
                foreach (Type t in candidates)
                    if (required.IsAssignableFrom(t) && !matches.Contains(t))
                        matches.Add(t);
            if (matches.Count == 1)
                return matches[0];
            if (matches.Count == 0)
                throw Serializer.Error(ctx, "unknown type '" + name + "' (must derive from " + required.Name + ")");
            throw Serializer.Error(ctx, "ambiguous type '" + name + "': use the full name");
        }

        static void ScanTypes(Assembly[] assemblies)
        {
            s_Types.Clear();
            s_ScannedAssemblyCount = assemblies.Length;
            foreach (Assembly assembly in assemblies)
            {
                string assemblyName = assembly.GetName().Name;
                if (assembly.IsDynamic || assemblyName.StartsWith("System", StringComparison.Ordinal) || assemblyName.StartsWith("Microsoft", StringComparison.Ordinal)
                    || assemblyName == "mscorlib" || assemblyName == "netstandard" || assemblyName.StartsWith("xunit", StringComparison.Ordinal))
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || t.FullName == null)
                        continue;
                    string simple = string.IsNullOrEmpty(t.Namespace) ? t.FullName : t.FullName.Substring(t.Namespace.Length + 1);
                    AddType(simple, t);
                    if (simple != t.FullName)
                        AddType(t.FullName, t);
                }
            }
        }

        static void AddType(string key, Type t)
        {
            List<Type> list;
            if (!s_Types.TryGetValue(key, out list))
                s_Types[key] = list = new List<Type>();
            list.Add(t);
        }

        /// <summary>A reference field's value: an asset path, "./" or "./Child/Grandchild" inside a prefab, or null.</summary>
        internal static Object ResolveReference(string reference, Type fieldType, Serializer.ReadContext ctx)
        {
            if (reference == null)
                return null;
            GameObject target;
            if (reference == "." || reference.StartsWith("./", StringComparison.Ordinal))
            {
                if (ctx.PrefabRoot == null)
                    throw Serializer.Error(ctx, "'" + reference + "' is only allowed inside a prefab");
                Transform t = ctx.PrefabRoot.m_Transform.Find(reference.Substring(1));
                if (t == null)
                    throw Serializer.Error(ctx, "no child at '" + reference + "'");
                target = t.m_GameObject;
            }
            else
            {
                Object asset = LoadAsset(reference, fieldType);
                if (asset == null)
                    throw Serializer.Error(ctx, "missing asset '" + reference + "'");
                target = asset as GameObject;
                if (target == null)
                {
                    if (!fieldType.IsInstanceOfType(asset))
                        throw Serializer.Error(ctx, "asset '" + reference + "' is a " + asset.GetType().Name + ", not a " + fieldType.Name);
                    return asset;
                }
            }
            if (fieldType.IsInstanceOfType(target))
                return target;
            Component component = typeof(Component).IsAssignableFrom(fieldType) ? target.GetComponent(fieldType) : null;
            if (component == null)
                throw Serializer.Error(ctx, "'" + reference + "' has no " + fieldType.Name);
            return component;
        }
    }
}
