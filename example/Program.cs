/*
 * Builds the scene that the first argument names, or the drawing scene when there is none, and
 * runs a zero-length first frame. It then takes commands from standard input until the input ends
 * or the application quits. "mouse x y" sets the pointer, "wait s" runs real-time frames, and
 * "show" prints every object with its components' public values. Any other line calls a public
 * method named as Object.Method, with the rest of the line as its argument.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the scene that the first argument names, with the user's
/// input from standard input, a line each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes float.Parse expect a dot and makes the printed vectors and
        // colours use one, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Build(args.Length > 0 ? args[0] : "drawing");
        // This frame runs Awake and Start of the built objects before the first command arrives.
        Player.Frame(0f);
        string line;
        // HasQuit is tested before reading, so no line after Application.Quit is handled.
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ');
            if (words[0] == "mouse")
            {
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
            }
            else if (words[0] == "wait")
            {
                Wait(float.Parse(words[1]));
            }
            else if (words[0] == "show")
            {
                Show();
            }
            else
            {
                // The remaining words are joined again with single spaces, so
                // "SavedPrompt.InitPrompt my plan" passes "my plan".
                Call(words[0], string.Join(" ", words.Skip(1)));
            }
        }
    }

    // Runs frames in real time at the target frame rate.
    static void Wait(float seconds)
    {
        // An unset rate, -1 in the stub, falls back to 60 frames a second.
        int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
        // "wait 4" at 60 runs 240 frames of 1/60 s, each followed by a 16 ms sleep from the
        // integer division, and stops early once the application quits.
        for (int frame = 0; frame < seconds * rate && !Player.HasQuit; frame++)
        {
            Player.Frame(1f / rate);
            Thread.Sleep(1000 / rate);
        }
    }

    // Object.Method [argument], as a UI button or an event trigger calls it.
    static void Call(string target, string argument)
    {
        string[] names = target.Split('.');
        // Only the first object with that name is searched, and on it only the first component
        // that has a public method of that name.
        GameObject gameObject = Player.Scene.FirstOrDefault(o => o.name == names[0]);
        Component component = gameObject?.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod(names.Last()) != null);
        MethodInfo method = component?.GetType().GetMethod(names.Last());
        // A method with parameters gets the joined argument string as its only argument; a method
        // without parameters gets none.
        method?.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { argument });
        // Reached when the object, a component with the method, or the method is not found;
        // nothing is called then.
        if (method == null) Console.WriteLine("No such object or method: " + target);
    }

    static void Show()
    {
        foreach (GameObject gameObject in Player.Scene)
        {
            Console.WriteLine($"{gameObject.name} ({(gameObject.activeSelf ? "active" : "inactive")}) at {gameObject.transform.position}");
            // Transforms are left out, since the object's line already prints the position.
            foreach (Component component in gameObject.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                // The component's own public fields and properties, not those that every component has.
                var values = component.GetType().GetMembers()
                    .Where(m => m.MemberType is MemberTypes.Field or MemberTypes.Property && m.DeclaringType.IsSubclassOf(typeof(Component)) && m.DeclaringType != typeof(MonoBehaviour))
                    .Select(m => m.Name + "=" + Format(m is FieldInfo f ? f.GetValue(component) : ((PropertyInfo)m).GetValue(component)));
                Console.WriteLine($"  {component.GetType().Name}: {string.Join(", ", values)}");
                // For texts, each character is printed with the colour of its first vertex, which
                // shows colour changes made to the mesh.
                if (component is TMP_Text text)
                {
                    TMP_TextInfo info = text.textInfo;
                    Console.WriteLine("    " + string.Join(" ", info.characterInfo.Select(c => $"'{c.character}' {info.meshInfo[0].colors32[c.vertexIndex]}")));
                }
            }
        }
        // The window, frame rate and anti-aliasing settings close the output; the updater tests
        // look for this line.
        Console.WriteLine($"Screen {Screen.width}x{Screen.height} {Screen.fullScreenMode}, Application targetFrameRate {Application.targetFrameRate}, QualitySettings antiAliasing {QualitySettings.antiAliasing}");
    }

    static string Format(object value)
    {
        // References to objects and components print as the object's name, strings in quotes, and
        // null as empty text.
        return value is GameObject gameObject ? gameObject.name : value is Component component ? component.gameObject.name : value is string text ? $"\"{text}\"" : $"{value}";
    }
}
