// The start: does the engine's part for the scripts. Registers the scenes, loads scene 0 and reads commands from standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    /// <summary>
    /// Last touch position, kept between commands: touch sets it, move starts from it and leaves it
    /// at its end point, and release and cancel report it again. It is (0, 0) until the first
    /// touch.
    /// </summary>
    static Vector2 finger;

    public static void Main(string[] args)
    {
        // Makes the invariant culture the default, so formatting and parsing calls that pass no
        // culture of their own use a dot as the decimal separator.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // The builders must be registered before the first load; index 0 is the intro builder that
        // Scenes.Register puts there.
        Scenes.Register();
        // An optional first argument names the data folder; otherwise a "data" folder three levels
        // above the program's base directory is used.
        Host.Reset(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "data"));
        Host.LoadScene(0);

        string line;
        // One command per line until standard input ends, when ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting with RemoveEmptyEntries lets words be separated by any number of spaces;
            // blank lines and lines whose first word starts with # are skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
            {
                // Only format, argument, index and null errors are printed as "? line: message"
                // and the loop goes on; any other exception leaves Main.
                Console.WriteLine("? " + line + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// A word that isn't a number throws FormatException, which Main reports.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Turns a missing object into an ArgumentException naming the path, so the command is reported
    /// instead of failing later on a null object.
    /// </summary>
    static GameObject Find(string path) => Host.Find(path) ?? throw new ArgumentException("no object " + path);

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "touch":
                finger = new Vector2(Number(words[1]), Number(words[2]));
                Host.SetTouch(finger, TouchPhase.Began);
                Host.Frame();
                break;
            case "move":
                // move interpolates linearly from the last finger position, one Moved touch and
                // one frame per step. Example: finger at (0, 0), "move 100 0 4" gives (25, 0),
                // (50, 0), (75, 0), (100, 0). With the default of 1 step it jumps straight to the
                // target; 0 or a negative count runs no step and leaves the finger where it was.
                Vector2 from = finger, to = new Vector2(Number(words[1]), Number(words[2]));
                int frames = words.Length > 3 ? int.Parse(words[3]) : 1;
                for (int i = 1; i <= frames; i++)
                {
                    finger = from + (to - from) * ((float)i / frames);
                    Host.SetTouch(finger, TouchPhase.Moved);
                    Host.Frame();
                }
                break;
            case "release":
            case "cancel":
                // release and cancel both end the touch at the last finger position and differ
                // only in the phase.
                Host.SetTouch(finger, words[0] == "cancel" ? TouchPhase.Canceled : TouchPhase.Ended);
                Host.Frame();
                break;
            case "key":
                // An unknown key name makes Enum.Parse throw ArgumentException, which Main
                // reports.
                Host.ReleaseKey(Enum.Parse<KeyCode>(words[1]));
                Host.Frame();
                break;
            case "wait":
                Host.Run(Number(words[1]));
                break;
            case "press":
                // Everything after the method name is joined with single spaces into one argument,
                // so "press Board SetText hello world" sends the string "hello world"; with no
                // words after the method, null is passed.
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? Argument(string.Join(" ", words.Skip(3))) : null);
                break;
            case "enter":
                // Each pointer handler on the object is called directly with a newly constructed
                // PointerEventData.
                foreach (IPointerEnterHandler handler in Find(words[1]).GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(new PointerEventData());
                break;
            case "exit":
                foreach (IPointerExitHandler handler in Find(words[1]).GetComponents<IPointerExitHandler>()) handler.OnPointerExit(new PointerEventData());
                break;
            case "place":
                Find(words[1]).transform.localPosition = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                break;
            case "platform":
                Host.SetPlatform(Enum.Parse<RuntimePlatform>(words[1]));
                break;
            case "show":
                Show(Find(words[1]));
                break;
            case "scene":
                Console.WriteLine("scene " + Host.ActiveScene + " " + Host.ActiveSceneName + (Host.PendingLoad ? " (a load is pending)" : ""));
                break;
            case "prefs":
                foreach (var pref in PlayerPrefs.All) Console.WriteLine("pref " + pref.Key + " = " + Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("? unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Tried in this order: int, then float, then bool, then the plain string. "3" becomes an int,
    /// "3.5" a float, "1e2" a float, "True" or "false" a bool, and anything else stays text.
    /// </summary>
    static object Argument(string word)
    {
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (bool.TryParse(word, out bool b)) return b;
        return word;
    }

    /// <summary>
    /// Property names left out of Show; public fields are printed whatever their names.
    /// </summary>
    static readonly string[] hidden = { "gameObject", "transform", "name", "tag", "material" };

    /// Prints the object's state and each component's public fields and properties.
    static void Show(GameObject g)
    {
        Transform t = g.transform;
        // A screen position is added only for non-UI objects and only when a main camera exists.
        string screen = t is RectTransform || Camera.main == null ? "" : ", screen " + Camera.main.WorldToScreenPoint(t.position);
        Console.WriteLine(g.name + ": active " + g.activeInHierarchy + ", position " + t.position + ", local " + t.localPosition + ", rotation " + t.eulerAngles + ", scale " + t.localScale + screen);
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Public instance fields come first, then readable properties that take no index and
            // aren't in hidden.
            var members = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, Value: f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !hidden.Contains(p.Name)).Select(p => (p.Name, Value: p.GetValue(c))));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join("; ", members.Select(m => m.Name + " " + Format(m.Value))));
        }
    }

    /// <summary>
    /// The order of cases matters. Material comes before UnityEngine.Object, so it prints through
    /// ToString rather than by name. A UnityEngine.Object that tests false prints "null". Strings
    /// come before IEnumerable, so they print quoted, not as lists of characters. Lists are
    /// formatted element by element with this method. Floats keep at most three decimals: 0.12345
    /// prints "0.123" and 2 prints "2".
    /// </summary>
    static string Format(object value)
    {
        switch (value)
        {
            case null: return "null";
            case Material m: return m.ToString();
            case UnityEngine.Object o: return o ? o.name : "null";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case string s: return "\"" + s.Replace("\n", "\\n") + "\"";
            case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
