/*
 * Parses and runs text commands against the live scene, capturing everything printed while each
 * command runs. Run splits a line into words and hands them to Execute, which dispatches to Click,
 * Call, frame waits, the Show hierarchy dump or quitting; any exception ends as a "Command failed"
 * line. Click and Call hand their work to InputModule.Perform, which runs it in the Update of one
 * frame. Call and the public Invoke share Bind and TryParse, which pick a public method by name
 * and convert each argument word to its parameter type. The last non-void result is kept in _last
 * for the argument "$".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The typed commands of the example: click PATH, call PATH Component.Method [ARGS],
/// call Type.Method [ARGS], wait SECONDS, show [PATH], quit. A click or call is input: it is
/// performed inside one frame of 1/60 s (see InputModule).
/// </summary>
public static class Commands
{
    /// <summary>
    /// Result of the last Call whose method returns a value, null results included; TryParse hands
    /// it out for the argument "$". It is static, so it carries over from one command to the next.
    /// </summary>
    private static object _last;

    /// <summary>
    /// Runs one command line and returns what was printed meanwhile (the log included).
    /// </summary>
    public static string Run(string line)
    {
        // The writer is swapped for a Tee so output still reaches the console while being
        // captured. The finally block restores the saved writer even when the command throws, so a
        // failed command does not leave later output captured.
        TextWriter console = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(new Tee(console, captured));
        try
        {
            // A quoted run becomes one word without its quotes; an unquoted word is the whole
            // match, split on whitespace. For example, show "Canvas/Main Menu" gives ["show",
            // "Canvas/Main Menu"], and "" gives one empty word.
            List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            Execute(words);
        }
        catch (Exception e)
        {
            // Only the message is printed, so the failure lands in the captured text returned to
            // the caller instead of escaping Run.
            Console.WriteLine("Command failed: " + e.Message);
        }
        finally
        {
            Console.SetOut(console);
        }
        return captured.ToString();
    }

    private static void Execute(List<string> words)
    {
        // An empty or all-blank line yields no words, so FirstOrDefault is null and nothing runs.
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                Click(Need(words, 1));
                break;
            case "call":
                Call(Need(words, 1), words.ElementAtOrDefault(2), words.Skip(3).ToArray());
                break;
            case "wait":
                // Seconds become frames of 1/60 s, rounded and at least one: "wait 0.5" runs 30
                // frames, and "wait 0" or "wait 0.001" runs 1. The loop stops early once quit is
                // requested. A malformed number throws from float.Parse and is reported by Run.
                for (int i = Math.Max(1, (int)Math.Round(float.Parse(Need(words, 1), CultureInfo.InvariantCulture) * 60)); i > 0 && !Application.QuitRequested; i--)
                {
                    Host.RunFrame(1f / 60f);
                }
                break;
            // With a path, only that object and its subtree are listed; otherwise every root from
            // SceneHelpers.Roots is listed.
            case "show":
                (words.Count > 1 ? new List<GameObject> { Target(words[1]) } : SceneHelpers.Roots()).ForEach(go => Show(go, 0));
                break;
            case "quit":
                Application.QuitRequested = true;
                break;
            default:
                // words[0] is non-null here because an empty word list was handled by the null
                // case.
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    #region Commands

    /// <summary>
    /// Simulates a tap: the object's pointer-up handlers run, then the Button's onClick, all inside
    /// one InputModule frame.
    /// </summary>
    private static void Click(string path)
    {
        GameObject go = Target(path);
        if (!go.activeInHierarchy)
        {
            throw new ArgumentException(path + " is not active");
        }
        IPointerUpHandler[] handlers = go.GetComponents<IPointerUpHandler>();
        Button button = go.GetComponent<Button>();
        // Either a Button or a pointer-up handler is enough; only an object with neither is
        // refused.
        if (button == null && handlers.Length == 0)
        {
            throw new ArgumentException(path + " has no Button");
        }
        // A disabled or non-interactable Button does not fire onClick. It is reported, and the
        // object's pointer-up handlers still run.
        bool pressed = button != null && button.enabled && button.IsInteractable();
        if (button != null && !pressed)
        {
            Console.WriteLine(path + " is not interactable");
        }
        InputModule.Perform(() =>
        {
            // Each handler gets a fresh PointerEventData with default fields, and all handlers run
            // before onClick.
            foreach (IPointerUpHandler handler in handlers)
            {
                handler.OnPointerUp(new PointerEventData());
            }
            if (pressed)
            {
                button.onClick.Invoke();
            }
        });
    }

    /// <summary>
    /// Accepts two forms. In "call Type.Method ARGS", first has a dot and no slash, and the second
    /// word becomes the first argument. In "call PATH Component.Method ARGS", for example "call
    /// Canvas/MainMenu MainMenu2.OnClickVS", the code looks up MainMenu2 on that object and binds
    /// OnClickVS.
    /// </summary>
    private static void Call(string first, string second, string[] args)
    {
        object target = null;
        // The target is fetched through a delegate so that a dialog target is looked up when the
        // call runs inside the frame, not while the command is being parsed.
        Func<object> getTarget = () => target;
        Type type;
        string member = first;
        // A slash marks a scene path, so "A.B" alone names a type and method, while "Canvas/X.Y"
        // does not.
        bool isStatic = first.Contains('.') && !first.Contains('/');
        if (isStatic)
        {
            args = second == null ? args : args.Prepend(second).ToArray();
            type = FindType(first.Substring(0, first.LastIndexOf('.')));
        }
        else
        {
            // Here second must read Component.Method; its last dot splits the component name (or
            // "GameObject") from the method name.
            member = second != null && second.Contains('.') ? second : throw new ArgumentException("call PATH Component.Method [ARGS] or call Type.Method [ARGS]");
            string component = second.Substring(0, second.LastIndexOf('.'));
            if (first.StartsWith("Dialogs/"))
            {
                // Under "Dialogs/", the rest of the path is a dialog type name, not a scene path.
                // The instance comes from DialogManager.GetDialog, made generic for that type by
                // reflection.
                type = FindType(first.Substring("Dialogs/".Length));
                getTarget = () => typeof(DialogManager).GetMethod("GetDialog").MakeGenericMethod(type).Invoke(DialogManager.Instance, null);
            }
            else
            {
                GameObject go = Target(first);
                // The component name "GameObject" targets the object itself; any other name
                // targets the object's component of that type, and a missing one throws below.
                target = component == "GameObject" ? go : go.GetComponent(FindType(component));
                type = target?.GetType() ?? throw new ArgumentException(first + " has no " + component);
            }
        }
        // Only the text after the last dot is the method name. A static call considers only static
        // methods, while an instance call considers both.
        MethodInfo bound = Bind(type, isStatic, member.Substring(member.LastIndexOf('.') + 1), args, out object[] values);
        object result = null;
        // getTarget is called only for instance methods, so a static method bound through a path
        // never looks up its target.
        InputModule.Perform(() => result = bound.Invoke(bound.IsStatic ? null : getTarget(), values));
        // Void methods leave _last unchanged; any other return value, null included, replaces it
        // and is printed.
        if (bound.ReturnType != typeof(void))
        {
            _last = result;
            Console.WriteLine("=> " + Format(result));
        }
    }

    /// <summary>
    /// Prints one line per object, indented two spaces per depth, adding its text in quotes, its
    /// sprite name in angle brackets and a button marker.
    /// </summary>
    private static void Show(GameObject go, int depth)
    {
        StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        // An object that is inactive in the hierarchy is printed with "(inactive)", and its
        // children are skipped.
        if (!go.activeInHierarchy)
        {
            Console.WriteLine(line.Append(" (inactive)"));
            return;
        }
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        Button button = go.GetComponent<Button>();
        if (text != null && text.text.Length > 0)
        {
            line.Append(" \"").Append(text.text).Append('"');
        }
        if (image != null && image.enabled && image.sprite != null)
        {
            line.Append(" <").Append(image.sprite.name).Append('>');
        }
        if (button != null)
        {
            line.Append(button.enabled && button.IsInteractable() ? " [button]" : " [button, not interactable]");
        }
        Console.WriteLine(line);
        // Children with activeSelf false are not printed at all. Only a root or the requested
        // object can therefore show up as "(inactive)".
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Show(child, depth + 1);
            }
        }
    }

    #endregion

    #region Reflection

    /// <summary>
    /// The public method of that name (static, or also instance ones) whose parameters the
    /// arguments parse to: numbers, bools, strings, enum names, ISO dates, comma lists for arrays,
    /// paths for objects and components, "null", and "$" for the last call's result.
    /// </summary>
    private static MethodInfo Bind(Type type, bool isStatic, string method, string[] args, out object[] values)
    {
        // Candidates taking exactly as many parameters as there are arguments sort first, because
        // false orders before true; ties keep reflection order. Generic method definitions are
        // skipped because a command gives no type arguments.
        foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
            .Where(m => m.Name == method && !m.IsGenericMethodDefinition && (m.IsStatic || !isStatic))
            .OrderBy(m => m.GetParameters().Length != args.Length))
        {
            ParameterInfo[] parameters = candidate.GetParameters();
            // Starting from each parameter's default value fills in the optional parameters the
            // arguments leave out.
            values = parameters.Select(p => p.DefaultValue).ToArray();
            // A candidate is refused when there are more arguments than parameters, or when a
            // parameter past the arguments is not optional. For example, Foo(int a, bool b =
            // false) with the one argument "3" binds to (3, false).
            bool parsed = args.Length <= parameters.Length && parameters.Skip(args.Length).All(p => p.IsOptional);
            for (int i = 0; i < args.Length && parsed; i++)
            {
                parsed = TryParse(args[i], parameters[i].ParameterType, out values[i]);
            }
            if (parsed)
            {
                return candidate;
            }
        }
        // Reached when no method of that name accepts the arguments, including when no method has
        // the name at all.
        throw new ArgumentException(type.Name + " has no public " + method + " taking (" + string.Join(", ", args) + ")");
    }

    /// <summary>
    /// Calls target's public method by name with the arguments parsed to its parameter types;
    /// target is a component or a game object.
    /// </summary>
    public static void Invoke(Object target, string method, string[] args)
    {
        // Binds as an instance call, so both instance and static methods qualify. Unlike Call, it
        // invokes at once rather than through InputModule, and the result is discarded.
        MethodInfo bound = Bind(target.GetType(), false, method, args, out object[] values);
        bound.Invoke(bound.IsStatic ? null : target, values);
    }

    /// <summary>
    /// Converts one argument word to type and returns false when it cannot; value is only
    /// meaningful when the method returns true.
    /// </summary>
    private static bool TryParse(string text, Type type, out object value)
    {
        // "$" yields the last result and "null" yields null. Null fits only reference types, and
        // the last result must be an instance of the parameter type.
        value = text == "$" ? _last : null;
        if (text == "$" || text == "null")
        {
            return value == null ? !type.IsValueType : type.IsInstanceOfType(value);
        }
        if (type == typeof(string) || type == typeof(object))
        {
            // Any text is accepted for string or object parameters, so those parameters never fail
            // to parse.
            value = text;
        }
        else if (type.IsEnum)
        {
            // Names match case-insensitively, and Enum.TryParse also accepts a numeric string.
            return Enum.TryParse(type, text, true, out value);
        }
        else if (type == typeof(DateTime))
        {
            // RoundtripKind keeps the kind the ISO text states: a trailing Z gives a UTC date.
            bool ok = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime date);
            value = date;
            return ok;
        }
        else if (type.IsArray)
        {
            // Items are split on commas without trimming, and each is parsed recursively to the
            // element type. For example, "1,2,3" for an int[] gives three ints. An empty word
            // gives one empty item.
            string[] items = text.Split(',');
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                if (!TryParse(items[i], type.GetElementType(), out object item))
                {
                    return false;
                }
                array.SetValue(item, i);
            }
            value = array;
        }
        else if (typeof(Object).IsAssignableFrom(type))
        {
            // A Unity object argument is a scene path. It gives the object itself for GameObject,
            // otherwise its component of that type. A missing object or component leaves value
            // null, so parsing fails.
            GameObject go = SceneHelpers.Find(text);
            value = type == typeof(GameObject) ? go : go?.GetComponent(type);
        }
        else if (type.IsPrimitive)
        {
            try
            {
                // Parsed with the invariant culture, so "1.5" works for a float whatever the
                // machine's locale. Malformed text leaves value null. An OverflowException from an
                // out-of-range number passes out of this method and ends the command through Run's
                // handler.
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
            }
        }
        // Any other type, such as a struct other than DateTime, leaves value null and is refused.
        return value != null;
    }

    /// <summary>
    /// Searches the game's assembly and Unity's core assembly, accepting a full or a short name.
    /// The first match wins, so a short name shared by two types resolves to whichever comes first.
    /// </summary>
    private static Type FindType(string name)
    {
        return new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.FullName == name || t.Name == name) ?? throw new ArgumentException("no type " + name);
    }

    #endregion

    #region Text

    private static string Need(List<string> words, int index)
    {
        // The message names the command word, so the printed failure says which command lacked its
        // argument.
        return index < words.Count ? words[index] : throw new ArgumentException(words[0] + ": missing argument");
    }

    private static GameObject Target(string path)
    {
        return SceneHelpers.Find(path) ?? throw new ArgumentException("no object " + path);
    }

    /// <summary>
    /// string is tested before IEnumerable so text prints whole rather than as a list of
    /// characters. Collections print recursively in brackets, so an int[] {1, 2} prints [1, 2], and
    /// dates use the round-trip "o" form.
    /// </summary>
    private static string Format(object value)
    {
        return value switch
        {
            null => "null",
            string text => text,
            DateTime date => date.ToString("o"),
            IEnumerable items => "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };
    }

    /// <summary>
    /// Writes to the console and to the capture of the running command.
    /// </summary>
    private sealed class Tee : TextWriter
    {
        private readonly TextWriter _first;
        private readonly TextWriter _second;

        public Tee(TextWriter first, TextWriter second)
        {
            _first = first;
            _second = second;
        }

        public override Encoding Encoding => _first.Encoding;

        /// <summary>
        /// Only the single-character Write is overridden. TextWriter's other Write and WriteLine
        /// overloads funnel down to it, so every printed character reaches both writers.
        /// </summary>
        public override void Write(char value)
        {
            _first.Write(value);
            _second.Write(value);
        }
    }

    #endregion
}

/// <summary>
/// The example's stand-in for Unity's EventSystem: input (a click, a call) is performed in its
/// Update, inside a frame, as Unity delivers input; each input runs one frame of 1/60 s.
/// </summary>
public class InputModule : MonoBehaviour
{
    /// <summary>
    /// Input waiting for the next Update: Perform sets it and Update takes it.
    /// </summary>
    private static Action _pending;
    /// <summary>
    /// The single hidden component that receives Update. It is created on first use and kept across
    /// scene loads.
    /// </summary>
    private static InputModule _live;

    /// <summary>
    /// Runs one frame that performs the input in its Update.
    /// </summary>
    public static void Perform(Action input)
    {
        // Unity's null check is also true after the object is destroyed, so a destroyed module is
        // created again.
        if (_live == null)
        {
            GameObject go = new GameObject("EventSystem");
            DontDestroyOnLoad(go);
            _live = go.AddComponent<InputModule>();
        }
        _pending = input;
        // Call reads the input's result right after this returns.
        Host.RunFrame(1f / 60f);
    }

    private void Update()
    {
        // Clearing the field before invoking means each input runs in one Update only; frames
        // without input do nothing.
        Action input = _pending;
        _pending = null;
        input?.Invoke();
    }
}
