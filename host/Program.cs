// The example that plays Unity's part: loads the scene, then takes one command a line on standard input,
// applies its input and runs one frame. Debug.Log lines are printed; `show` prints the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Reads one command per line from standard input until the input ends or a line reads quit, and
/// hands each line to Run. Run changes Input, Engine.PointerOver or the scene's UI, then runs
/// Engine.Frame once, or N times for `frames`. Any exception a command throws is printed and the
/// loop goes on. Show rebuilds the labels map that NameOf and PathOf read, so names print as NAME#k
/// after a show. Find reads the same #k suffix, but it numbers only the active objects that carry
/// the wanted component and match.
/// </summary>
public static class Program
{
    const string Help = @"help                 list the commands
show                 print the active scene: each object's path, position, z rotation and its components' public fields
frames N             run N frames
move X Y             put the mouse at world point (X, Y)
down [B] / up [B]    press / release mouse button B (0 left, 1 right, 2 middle; default 0)
scroll D             turn the mouse wheel by D
key K / unkey K      hold / release key K (a KeyCode name: LeftShift, A, D, Backspace, LeftArrow, ...)
press NAME           click the active UI button named NAME, or whose label reads NAME
over NAME            put the pointer over the active UI element NAME; `over` alone takes it off the UI
type NAME TEXT       type TEXT into the input field NAME and end the edit
pick PATH / cancel   answer the open file dialog with a file (relative to its folder), or cancel it
quit
Where several active objects share a name, NAME#k is the k-th in hierarchy order, as `show` prints it.";

    /// <summary>
    /// Built anew by each show. Before the first show, and for objects added since the last one,
    /// objects print under their plain name.
    /// </summary>
    static Dictionary<GameObject, string> labels = new Dictionary<GameObject, string>();

    public static void Main()
    {
        MainScene.Load();
        // One frame runs before any command, so each enabled, active behaviour has had its Start
        // and first Update when input begins.
        Engine.Frame();
        string line, dialog = null;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            // The dialog notice prints only when it differs from the last one seen, so commands
            // run while the same dialog stays open don't repeat it. Once the dialog closes, dialog
            // returns to null and the next dialog prints again.
            string open = FileBrowser.IsOpen ? $"File dialog \"{FileBrowser.Title}\" is open in {FileBrowser.Folder}: pick PATH or cancel" : null;
            if (open != null && open != dialog)
                Console.WriteLine(open);
            dialog = open;
        }
    }

    static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // rest keeps everything after the command word, inner spaces included: `type Order 3 4`
        // gives rest "Order 3 4".
        string rest = line.Substring(words[0].Length).Trim();
        int frames = 1;
        switch (words[0])
        {
            case "help": Console.WriteLine(Help); break;
            case "show": Show(); break;
            case "frames": frames = int.Parse(rest); break;
            case "move":
                // The point is taken on the z = 0 plane. Clearing PointerOver means a move also
                // takes the pointer off any UI element set by `over`.
                Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0)));
                Engine.PointerOver = null;
                break;
            case "down":
            case "up": Input.SetButton(rest == "" ? 0 : int.Parse(rest), words[0] == "down"); break;
            case "scroll": Input.SetMouse(Input.mousePosition, Number(rest)); break;
            case "key":
            case "unkey": Input.SetKey(Enum.Parse<KeyCode>(rest), words[0] == "key"); break;
            case "press": Find<Button>(rest).onClick.Invoke(); break;
            case "over": Engine.PointerOver = rest == "" ? null : Find<Transform>(rest).gameObject; break;
            case "type":
                var field = Find<TMP_InputField>(words[1]);
                // The text is what follows the field name in rest, so `type Order 3` sets "3", and
                // onEndEdit receives that same text.
                field.text = rest.Substring(words[1].Length).Trim();
                field.onEndEdit.Invoke(field.text);
                break;
            case "pick":
                if (!FileBrowser.Pick(rest))
                    Console.WriteLine($"Refused: no file {rest} in {FileBrowser.Folder}");
                break;
            case "cancel": FileBrowser.Cancel(); break;
            default: throw new ArgumentException($"Unknown command {words[0]}: try help");
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // NAME or NAME#k: the k-th active object in hierarchy order with a T whose name, or label, is NAME.
    static T Find<T>(string name) where T : Component
    {
        // A suffix counts only after a '#' that is not the first character, and only if it parses
        // as an integer. "Eye#2" gives name Eye and k 2. "A#b" keeps the whole string as the name
        // and sets k back to 1, because a failed TryParse leaves k at 0.
        int hash = name.LastIndexOf('#'), k = 1;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k))
            name = name.Substring(0, hash);
        else
            k = 1;
        // An object matches on its own name or on the text of the first TextMeshProUGUI in it or
        // its children. Skip(k - 1) then picks the k-th match in hierarchy order; a k of 0 or less
        // skips nothing.
        var found = Engine.Scene.Where(go => go.activeInHierarchy && go.GetComponent<T>() != null
            && (go.name == name || go.GetComponentInChildren<TextMeshProUGUI>()?.text == name)).Skip(k - 1).FirstOrDefault();
        return found ? found.GetComponent<T>() : throw new ArgumentException($"No active {typeof(T).Name} {name}#{k}");
    }

    static void Show()
    {
        labels = new Dictionary<GameObject, string>();
        // Only active objects get labels. A name shared by several of them is numbered from 1 in
        // hierarchy order, since GroupBy keeps the order of first appearance. A unique name, or
        // any inactive object, keeps its plain name.
        foreach (var same in Engine.Scene.Where(go => go.activeInHierarchy).GroupBy(go => go.name))
        {
            int k = 0;
            foreach (var go in same)
                labels[go] = same.Count() > 1 ? $"{go.name}#{++k}" : go.name;
        }
        foreach (var go in Engine.Scene)
        {
            Console.WriteLine($"{PathOf(go)}{(go.activeInHierarchy ? "" : " [inactive]")}{(go.layer != 0 ? $" layer {go.layer}" : "")} pos {go.transform.position} rot {go.transform.rotation}");
            foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType));
                string off = c is Behaviour b && !b.enabled ? " (off)" : "";
                Console.WriteLine($"  {c.GetType().Name}{off}: {string.Join(", ", fields.Select(f => f.Name + "=" + Format(f.GetValue(c), 0)))}");
            }
        }
    }

    static string NameOf(GameObject go) => labels.TryGetValue(go, out var label) ? label : go.name;
    static string PathOf(GameObject go) => go.transform.parent ? PathOf(go.transform.parent.gameObject) + "/" + NameOf(go) : NameOf(go);

    /// <summary>
    /// Turns a field value into text. Unity objects print as their object's label, or "null" once
    /// destroyed; floats print with at most three decimals in the invariant culture; lists print
    /// element by element. depth counts the nesting, and lists raise it too.
    /// </summary>
    static string Format(object value, int depth)
    {
        switch (value)
        {
            case null: return "null";
            case GameObject go: return go ? NameOf(go) : "null";
            case Component c: return c ? NameOf(c.gameObject) : "null";
            case UnityEngine.Object o: return o ? o.ToString() : "null";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case string s: return s;
            case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(x => Format(x, depth + 1))) + "]";
        }
        var type = value.GetType();
        // && binds tighter than ||, so a value prints through ToString when its type declares its
        // own ToString or when it is deeper than depth 1. Otherwise its public fields are spread
        // out as {field=value}, so a plain struct is expanded at depths 0 and 1.
        if (type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(ValueType) && type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) || depth > 1)
            return value.ToString();
        return "{" + string.Join(", ", type.GetFields().Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)).Select(f => f.Name + "=" + Format(f.GetValue(value), depth + 1))) + "}";
    }
}
