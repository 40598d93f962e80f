// The host's "inspector": small reflection helpers the scene builders use to set what a Unity scene
// file would hold (serialized fields, persistent UI events, child objects for UI references).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Wiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Root GameObjects made by the builders (kept so inactive objects can be found too).</summary>
    public static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>The instance field of that name on the target's type or a base class.</summary>
    public static FieldInfo Field(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo info = t.GetField(field, Fields);
            if (info != null)
                return info;
        }
        throw new MissingFieldException(type.Name, field);
    }

    /// <summary>Sets a field (private ones and base-class ones included); returns the target.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        if (target == null)
            throw new ArgumentNullException(nameof(target), "Wiring.Set " + field + " on null");
        FieldInfo info = Field(target.GetType(), field);
        info.SetValue(target, Convert(value, info.FieldType));
        return target;
    }

    public static object Get(object target, string field)
    {
        if (target == null)
            throw new ArgumentNullException(nameof(target), "Wiring.Get " + field + " on null");
        return Field(target.GetType(), field).GetValue(target);
    }

    /// <summary>Arrays/lists from any sequence; a GameObject given for a Component field gives its component.</summary>
    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
            return value;
        var go = value as GameObject;
        if (go != null && typeof(Component).IsAssignableFrom(type))
            return go.GetComponent(type);
        var comp = value as Component;
        if (comp != null && type == typeof(GameObject))
            return comp.gameObject;
        var items = value as System.Collections.IEnumerable;
        if (items != null && type.IsArray)
        {
            var list = new List<object>();
            foreach (object item in items)
                list.Add(item);
            Array array = Array.CreateInstance(type.GetElementType(), list.Count);
            for (int i = 0; i < list.Count; i++)
                array.SetValue(Convert(list[i], type.GetElementType()), i);
            return array;
        }
        if (items != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (object item in items)
                list.Add(Convert(item, type.GetGenericArguments()[0]));
            return list;
        }
        return value;
    }

    /// <summary>A new GameObject (child of parent, or a root) with a component T; inactive objects awake on activation.</summary>
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent, active, typeof(T));
        return typeof(T) == typeof(Transform) ? (T)(object)go.transform : go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A new GameObject; RectTransform when a UI type is among the components.</summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true, params Type[] components)
    {
        bool ui = Array.Exists(components, t => t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t == typeof(RectTransform));
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        else
            Roots.Add(go);
        go.SetActive(active);
        foreach (Type type in components)
            if (!typeof(Transform).IsAssignableFrom(type) && go.GetComponent(type) == null)
                go.AddComponent(type);
        return go;
    }

    /// <summary>"_levelName" -> "LevelName".</summary>
    public static string ObjectName(string field)
    {
        string name = field.TrimStart('_');
        if (name.StartsWith("m_"))
            name = name.Substring(2);
        return name.Length == 0 ? field : char.ToUpperInvariant(name[0]) + name.Substring(1);
    }

    /// <summary>Gives every still-null serialized GameObject/Transform/engine-component field (and game components
    /// too when asked, wired the same way) a new child named after the field. Arrays and other fields are left alone.</summary>
    public static T AutoWire<T>(T owner, bool gameComponents = false) where T : Component
    {
        for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    continue;
                Type type = f.FieldType;
                bool engine = type.Assembly == typeof(GameObject).Assembly;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract || (object)(f.GetValue(owner) as UnityEngine.Object) != null)
                    continue;
                if (type != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(type) && (engine || gameComponents)))
                    continue;
                GameObject child = Make(ObjectName(f.Name), owner.transform, true, type == typeof(GameObject) ? Type.EmptyTypes : new[] { type });
                if (type == typeof(GameObject))
                    f.SetValue(owner, child);
                else
                {
                    Component c = typeof(Transform).IsAssignableFrom(type) ? child.transform : child.GetComponent(type);
                    f.SetValue(owner, c);
                    if (!engine)
                        AutoWire(c, true);
                }
            }
        }
        return owner;
    }

    /// <summary>A persistent (inspector) call of target.method on the event, e.g. a button's onClick, with a fixed argument if given.</summary>
    public static void Persist(UnityEventBase ev, UnityEngine.Object target, string method, object argument = null)
    {
        var calls = (List<PersistentCall>)Get(ev, "m_PersistentCalls");
        calls.Add(new PersistentCall { target = target, methodName = method, argument = argument });
    }

    /// <summary>A Button whose click (onClick) calls target.method, as wired in the inspector.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
    {
        var button = Add<Button>(name, parent);
        Persist(button.onClick, target, method, argument);
        return button;
    }

    /// <summary>A Toggle whose onValueChanged(bool) calls target.method.</summary>
    public static Toggle Toggle(string name, Transform parent, UnityEngine.Object target, string method)
    {
        var toggle = Add<Toggle>(name, parent);
        Persist(toggle.onValueChanged, target, method);
        return toggle;
    }

    /// <summary>Every component of type T under the builders' roots and the live scene, inactive ones included.</summary>
    public static List<T> FindAll<T>() where T : Component
    {
        var found = new List<T>();
        foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
            found.Add(c);
        Roots.RemoveAll(r => r == null);
        foreach (GameObject root in Roots)
            foreach (T c in root.GetComponentsInChildren<T>(true))
                if (!found.Contains(c))
                    found.Add(c);
        return found;
    }
}
