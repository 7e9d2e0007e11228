/*
 * Drives the game from text commands. Boot resets the engine, fills the scene table, boots the
 * first scene and then settles a few frames. Execute parses one command line and acts on the live
 * tree of active objects, then settles again. Find and Call both search that tree breadth first,
 * so the topmost match wins. Show and Print write the same tree, with Describe summing up each
 * component's visible state and the methods that call can reach. A failing command has its error
 * message printed and the session goes on; only "quit" makes Execute return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the start: boots the first scene, runs frames, and carries out a person's
/// commands (show, call, click, type, toggle, slide, wait, quit) on what is live.
/// </summary>
public static class Host
{
    public static void Boot()
    {
        // The engine is reset before the table is filled, so Boot(FirstScene) finds fresh scene
        // entries.
        Engine.Reset();
        SceneTable.Fill();
        Engine.Boot(SceneTable.FirstScene);
        // what the inspector gives the personnel service
        PersonnelService.Instance.hirePersonnelPrefab = Resources.Load<HirePersonnelView>("Prefabs/HirePersonnel");
        // The prefab is assigned before these frames run, so Starts that run in them can already
        // use it.
        Settle();
    }

    /// <summary>Runs a few frames so that Starts run and queued scene loads happen.</summary>
    static void Settle()
    {
        for (int i = 0; i < 3; i++) Engine.Frame();
    }

    /// <summary>Carries out one command; false when the person quits.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Splits into at most two parts, the command word and everything after it. For example,
        // "type Name some text" keeps "Name some text" whole for Split. A null line reads as
        // empty, and an empty line does nothing.
        string[] words = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                // quit, show, wait and unknown commands return before the Settle below: wait runs
                // the engine itself and show only reads.
                case "quit": return false;
                case "show": Show(output); return true;
                // Seconds are parsed with the invariant culture, so "0.5" works in any locale; an
                // unparsable number throws into the catch below.
                case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
                case "call": Call(rest, output); break;
                // A button that is not interactable is reported rather than clicked. When Find
                // returns null, ?. skips Let, and Find has already printed the not-found message.
                case "click": Find<Button>(rest, output)?.Let(b => { if (b.IsInteractable()) b.onClick.Invoke(); else output.WriteLine("not interactable: " + rest); }); break;
                // Sets the text and then raises onEndEdit with it, as finishing an edit would. For
                // example, "type NameField Jo Bloggs" gives that field "Jo Bloggs".
                case "type": Split(rest, out string field, out string text); Find<InputField>(field, output)?.Let(f => { f.text = text; f.onEndEdit.Invoke(text); }); break;
                // Any state other than exactly "on" turns the toggle off.
                case "toggle": Split(rest, out string toggle, out string state); Find<Toggle>(toggle, output)?.Let(t => t.isOn = state == "on"); break;
                case "slide": Split(rest, out string slider, out string value); Find<Slider>(slider, output)?.Let(s => s.value = float.Parse(value, CultureInfo.InvariantCulture)); break;
                default: output.WriteLine("unknown command: " + words[0]); return true;
            }
        }
        catch (Exception e)
        {
            // Method.Invoke wraps a thrown exception in TargetInvocationException, so for call
            // commands the inner exception's message is the one shown.
            output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
        }
        // Acting commands settle so that scene loads and Starts queued by their handlers take
        // effect before the next command.
        Settle();
        return true;
    }

    /// <summary>
    /// Lets the result of a null-conditional Find run a statement lambda.
    /// </summary>
    static void Let<T>(this T value, Action<T> action) => action(value);

    static void Split(string rest, out string name, out string value)
    {
        // The first word is the name and the rest is the value, spaces kept; a missing part
        // becomes "".
        string[] parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        name = parts.Length > 0 ? parts[0] : "";
        value = parts.Length > 1 ? parts[1] : "";
    }

    /// <summary>The live active objects, topmost first (breadth first).</summary>
    static IEnumerable<GameObject> Objects()
    {
        // Only children whose own activeSelf is true are queued, so an inactive object hides its
        // whole subtree. The order is roots first, then each deeper level.
        var queue = new Queue<GameObject>(Engine.Roots.Where(r => r.activeSelf));
        while (queue.Count > 0)
        {
            GameObject g = queue.Dequeue();
            yield return g;
            for (int i = 0; i < g.transform.childCount; i++)
                if (g.transform.GetChild(i).gameObject.activeSelf) queue.Enqueue(g.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Builds the path by recursing up to the root, e.g. "Canvas/Panel/Ok".
    /// </summary>
    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>The topmost object named so (or whose path ends so) that holds a T; "name#n" is the n-th of them.</summary>
    static T Find<T>(string name, TextWriter output) where T : Component
    {
        string[] parts = name.Split('#');
        // For "Ok#2" the parts are ["Ok","2"] and skip is 1, so the first match is passed over and
        // the second returned. A non-numeric suffix throws into Execute's catch.
        int skip = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        foreach (GameObject g in Objects())
            if ((g.name == parts[0] || PathOf(g).EndsWith("/" + parts[0])) && g.GetComponents<T>().FirstOrDefault() is T found && skip-- == 0)
                return found;
        output.WriteLine("no " + typeof(T).Name + " named " + name);
        return null;
    }

    static void Call(string rest, TextWriter output)
    {
        // For "Foo.bar 1", target is "Foo.bar" and args is "1".
        Split(rest, out string target, out string args);
        string[] parts = target.Split('.');
        if (parts.Length != 2) { output.WriteLine("usage: call <Component>.<method> [args]"); return; }
        // Takes the first MonoBehaviour, in breadth-first order, whose type name without namespace
        // equals the component part.
        MonoBehaviour component = Objects().SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (component == null) { output.WriteLine("no component " + parts[0]); return; }
        // Only methods that Callable yields can be reached; among overloads, the first one with
        // that name is used.
        MethodInfo method = Callable(component.GetType()).FirstOrDefault(m => m.Name == parts[1]);
        if (method == null) { output.WriteLine("no method " + target); return; }
        ParameterInfo[] parameters = method.GetParameters();
        // Callable allows at most one parameter, so a one-parameter method gets the whole argument
        // text unsplit; "hello world" reaches a string parameter intact.
        string[] values = parameters.Length == 1 ? new[] { args } : args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or empty argument uses the declared default, else a new instance of the type,
        // which for primitives and enums is the zero value.
        object[] arguments = parameters.Select((p, i) => i < values.Length && values[i] != ""
            ? Convert(values[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : Activator.CreateInstance(p.ParameterType)).ToArray();
        method.Invoke(component, arguments);
    }

    /// <summary>
    /// Enum names parse case-insensitively; other values convert with the invariant culture, so
    /// "1.5" becomes a float.
    /// </summary>
    static object Convert(string value, Type type) => type.IsEnum
        ? Enum.Parse(type, value, true)
        : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

    /// <summary>The public methods of the game's component that a scene button, toggle or slider could call.</summary>
    static IEnumerable<MethodInfo> Callable(Type type)
    {
        // Climbs base types only while they come from the same assembly as ServiceFactory, so
        // Unity's own base-class methods are left out.
        for (Type t = type; t != null && t.Assembly == typeof(ServiceFactory).Assembly; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (!m.IsSpecialName && m.GetParameters().Length <= 1 && m.GetParameters().All(p =>
                        p.ParameterType.IsPrimitive || p.ParameterType == typeof(string) || p.ParameterType.IsEnum || p.ParameterType == typeof(UnityEngine.EventSystems.PointerEventData)))
                    yield return m;
    }

    public static void Show(TextWriter output)
    {
        string title = "";
        NavigationService navigation = UnityEngine.Object.FindObjectOfType<NavigationService>();
        // The title is shown only while its object is active in the hierarchy.
        if (navigation != null && navigation.titleObject != null && navigation.titleObject.gameObject.activeInHierarchy)
            title = navigation.title;
        output.WriteLine("== " + Application.loadedLevelName + (title != "" ? " — " + title : ""));
        // Skips roots whose MonoBehaviours are all services; a root with no MonoBehaviour at all
        // is still printed.
        foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf && !(r.GetComponents<MonoBehaviour>().Any() && r.GetComponents<MonoBehaviour>().All(c => c is IService))))
            Print(root, 0, output);
    }

    static void Print(GameObject g, int depth, TextWriter output)
    {
        var lines = new List<string>();
        foreach (Component c in g.GetComponents<Component>())
        {
            string line = Describe(c);
            if (line != null) lines.Add(line);
        }
        // Indents two spaces per depth and joins the component descriptions with "; ".
        output.WriteLine(new string(' ', depth * 2) + g.name + (lines.Count > 0 ? ": " + string.Join("; ", lines) : ""));
        for (int i = 0; i < g.transform.childCount; i++)
        {
            GameObject child = g.transform.GetChild(i).gameObject;
            // Inactive children are skipped along with their subtree, as in Objects.
            if (child.activeSelf) Print(child, depth + 1, output);
        }
    }

    /// <summary>A plain image's colour (when not white) and the share of it filled (when not full).</summary>
    static string Tint(Image i)
    {
        // Uses RGB only, ignoring alpha; (1,0,0) gives "colour #FF0000", and white gives "".
        string colour = i.color.r == 1 && i.color.g == 1 && i.color.b == 1 ? "" : "colour #" + string.Concat(new[] { i.color.r, i.color.g, i.color.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
        string fill = i.fillAmount < 1 ? "fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "";
        // When both parts are empty this returns null, so the image adds nothing; Trim drops the
        // joining space when one part is empty.
        return colour + fill == "" ? null : (colour + " " + fill).Trim();
    }

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text t: return t.text != "" ? "\"" + t.text + "\"" : null;
            case TMP_Text t: return t.text != "" ? "\"" + t.text + "\"" : null;
            case InputField f: return "input \"" + f.text + "\"";
            case Toggle t: return "toggle " + (t.isOn ? "on" : "off") + (t.IsInteractable() ? "" : " (disabled)");
            case Slider s: return "slider " + s.value.ToString(CultureInfo.InvariantCulture) + " [" + s.minValue.ToString(CultureInfo.InvariantCulture) + ".." + s.maxValue.ToString(CultureInfo.InvariantCulture) + "]";
            // A sprite's name is preferred; a plain image falls back to its tint and fill.
            case Image i: return i.sprite != null ? "image " + i.sprite.name : Tint(i);
            case Button b: return "button" + (b.IsInteractable() ? "" : " (disabled)");
            case WMG_Series s: return s.pointValues.Count > 0 ? "points " + string.Join(" ", s.pointValues.Select(p => "(" + p.x.ToString(CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")")) : null;
            case WMG_Axis_Graph g: return g.xAxis.axisLabels.Any(l => l != "") ? "x labels " + string.Join(" | ", g.xAxis.axisLabels) : null;
        }
        if (c is MonoBehaviour && c.GetType().Assembly == typeof(ServiceFactory).Assembly)
        {
            // Distinct drops repeated signatures that the base-type walk can yield.
            string[] methods = Callable(c.GetType()).Select(m => m.Name + "(" + string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name)) + ")").Distinct().ToArray();
            return methods.Length > 0 ? c.GetType().Name + " { " + string.Join(" ", methods) + " }" : null;
        }
        return null;
    }
}
