// The host's typed commands: what a player's clicks, taps and keys do in Unity, one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ControlFreak2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Command lines: `Object.Method args`, `wait SECONDS`, `key Escape`, `press Button1` (or `press Horizontal 1`
/// for an axis), `text Object`, `quit`. `Name[i]` picks the i-th active object of that name,
/// `Parent/Name` one below an object named Parent.
/// </summary>
public static class Commands
{
    /// <summary>Runs lines until `quit` or the end of input; each line is echoed with "> ".</summary>
    public static void RunAll(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
            if (!Run(line))
                return;
    }

    /// <summary>Runs one command line (echoed); false when it was `quit` or the game asked to quit (Application.Quit).</summary>
    public static bool Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        Console.Out.WriteLine("> " + line);
        List<string> words = Split(line);
        string head = words[0];
        words.RemoveAt(0);
        try
        {
            switch (head)
            {
                case "quit":
                    return false;
                case "wait":
                    PlayerLoop.Run(float.Parse(words[0], CultureInfo.InvariantCulture), GameHost.FrameTime);
                    return true;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[0], true));
                    break;
                case "press":
                    Press(words);
                    break;
                case "text":
                    Console.Out.WriteLine(words[0] + ": " + (TextOf(words[0]) ?? "(no such text)"));
                    break;
                default:
                    Call(head, words);
                    break;
            }
        }
        catch (Exception e)
        {
            e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Console.Out.WriteLine("error: " + (e is HostError ? e.Message : Describe(e)));
        }
        Frame();
        // As Unity's player does, the host ends once the game asks to quit.
        return !Application.QuitRequested;
    }

    static void Frame()
    {
        try
        {
            GameHost.Frame();
        }
        catch (Exception e)
        {
            Console.Out.WriteLine("error in frame: " + Describe(e));
        }
    }

    /// <summary>"Type: message (at the first stack line)".</summary>
    static string Describe(Exception e)
    {
        string[] stack = (e.StackTrace ?? "").Split('\n');
        return e.GetType().Name + ": " + e.Message + (stack[0].Length > 0 ? " (" + stack[0].Trim() + ")" : "");
    }

    class HostError : Exception
    {
        public HostError(string message) : base(message)
        {
        }
    }

    static List<string> Split(string line)
    {
        var words = new List<string>();
        foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
            words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
        return words;
    }

    /// <summary>The active GameObjects of that name ("Name[i]" = the i-th only), in scene order.</summary>
    public static List<GameObject> Find(string name)
    {
        int index = -1;
        Match m = Regex.Match(name, "^(.*)\\[(\\d+)\\]$");
        if (m.Success)
        {
            name = m.Groups[1].Value;
            index = int.Parse(m.Groups[2].Value);
        }
        // "A/B/C": an object C with ancestors named B then A (not necessarily its direct parents).
        string[] path = name.Split('/');
        var found = new List<GameObject>();
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            if (go.name != path[path.Length - 1])
                continue;
            Transform t = go.transform.parent;
            int i = path.Length - 2;
            for (; i >= 0 && t != null; t = t.parent)
                if (t.name == path[i])
                    i--;
            if (i < 0)
                found.Add(go);
        }
        if (index >= 0)
            return index < found.Count ? new List<GameObject> { found[index] } : new List<GameObject>();
        return found;
    }

    /// <summary>The text of the object's Text or TextMeshProUGUI (on it or below it); null if none.</summary>
    public static string TextOf(string name)
    {
        foreach (GameObject go in Find(name))
        {
            Text text = go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>(true);
            if (text != null)
                return text.text;
            TMP_Text tmp = go.GetComponent<TMP_Text>() ?? go.GetComponentInChildren<TMP_Text>(true);
            if (tmp != null)
                return tmp.text;
        }
        return null;
    }

    static void Press(List<string> words)
    {
        InputRig rig = Object.FindObjectOfType<InputRig>();
        if (rig == null)
            foreach (InputRig r in Wiring.FindAll<InputRig>())
                rig = rig ?? r;
        if (rig == null)
            throw new HostError("no InputRig in this scene");
        if (words.Count > 1)
            rig.SetAxis(words[0], float.Parse(words[1], CultureInfo.InvariantCulture));
        else
            rig.PressButton(words[0]);
    }

    /// <summary>Object.Method args: the first component (of the active objects of that name, in order) with a public
    /// method of that name whose parameters the arguments convert to.</summary>
    static void Call(string head, List<string> args)
    {
        int dot = head.LastIndexOf('.');
        if (dot <= 0)
            throw new HostError("unknown command '" + head + "'");
        string objectName = head.Substring(0, dot), methodName = head.Substring(dot + 1);
        // Receivers: the components of the active objects of that name, then the GameObject itself;
        // with no such object, an asset at that Resources path (e.g. a ScriptableObject).
        var receivers = new List<Object>();
        foreach (GameObject go in Find(objectName))
        {
            receivers.AddRange(go.GetComponents<Component>());
            receivers.Add(go);
        }
        if (receivers.Count == 0 && Resources.Load(objectName) != null)
            receivers.Add(Resources.Load(objectName));
        if (receivers.Count == 0)
            throw new HostError("no active object '" + objectName + "'");
        bool named = false;
        foreach (Object c in receivers)
        {
            foreach (MethodInfo method in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                // Property accessors (set_text, get_value) count; event and operator methods do not.
                if (method.Name != methodName || method.IsSpecialName && !method.Name.StartsWith("set_") && !method.Name.StartsWith("get_"))
                    continue;
                named = true;
                object[] values;
                if (!Arguments(method.GetParameters(), args, out values))
                    continue;
                object result = method.Invoke(c, values);
                if (method.ReturnType != typeof(void) && !(result is System.Collections.IEnumerator))
                    Console.Out.WriteLine(objectName + "." + methodName + " = " + result);
                return;
            }
        }
        throw new HostError(named
            ? "'" + objectName + "." + methodName + "' takes other arguments than: " + string.Join(" ", args)
            : "'" + objectName + "' has no public method '" + methodName + "'");
    }

    static bool Arguments(ParameterInfo[] parameters, List<string> args, out object[] values)
    {
        values = new object[parameters.Length];
        if (args.Count > parameters.Length)
            return false;
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            if (i >= args.Count)
            {
                // Missing trailing arguments: defaults, or the pointer data a click carries.
                if (parameters[i].HasDefaultValue)
                    values[i] = parameters[i].DefaultValue;
                else if (typeof(BaseEventData).IsAssignableFrom(type))
                    values[i] = new PointerEventData();
                else
                    return false;
                continue;
            }
            if (!Convert(args[i], type, out values[i]))
                return false;
        }
        return true;
    }

    static bool Convert(string text, Type type, out object value)
    {
        value = null;
        CultureInfo inv = CultureInfo.InvariantCulture;
        if (text == "null" && !type.IsValueType)
            return true;
        if (type == typeof(string))
            value = text;
        else if (type == typeof(bool))
        {
            bool b;
            if (!bool.TryParse(text, out b))
                return false;
            value = b;
        }
        else if (type.IsEnum)
        {
            object e;
            if (!Enum.TryParse(type, text, true, out e))
                return false;
            value = e;
        }
        else if (type == typeof(int) || type == typeof(float) || type == typeof(double) || type == typeof(long))
        {
            double d;
            if (!double.TryParse(text, NumberStyles.Float, inv, out d) || (type == typeof(int) || type == typeof(long)) && d != Math.Floor(d))
                return false;
            value = System.Convert.ChangeType(d, type, inv);
        }
        else if (type == typeof(Color))
        {
            // r,g,b[,a] in 0..1
            string[] parts = text.Split(',');
            float[] f = { 0, 0, 0, 1 };
            if (parts.Length < 3 || parts.Length > 4)
                return false;
            for (int i = 0; i < parts.Length; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, inv, out f[i]))
                    return false;
            value = new Color(f[0], f[1], f[2], f[3]);
        }
        else if (typeof(Object).IsAssignableFrom(type))
            value = ObjectArgument(text, type);
        return value != null;
    }

    /// <summary>An object of the scene by name (inactive ones too), else a Resources path.</summary>
    static Object ObjectArgument(string text, Type type)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var candidates = Find(text);
            foreach (Transform t in Wiring.FindAll<Transform>())
                if (t.name == text && !candidates.Contains(t.gameObject))
                    candidates.Add(t.gameObject);
            foreach (GameObject go in candidates)
            {
                Object o = type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
                if (o != null)
                    return o;
            }
        }
        return Resources.Load(text, type);
    }
}
