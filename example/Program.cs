using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for the scene named by the first argument, taking the user's
/// input from standard input, a line each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Build(args.Length > 0 ? args[0] : "drawing");
        // The window shows its first frame before the user can act on it.
        Player.Frame(0f);
        string line;
        while (!Player.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    break;
                case "wait":
                    Wait(float.Parse(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Call(words[0], string.Join(" ", words.Skip(1)));
                    break;
            }
        }
    }

    // Runs frames in real time at the target frame rate.
    static void Wait(float seconds)
    {
        int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
        for (int frame = 0; frame < seconds * rate && !Player.HasQuit; frame++)
        {
            Player.Frame(1f / rate);
            Thread.Sleep(1000 / rate);
        }
    }

    // Object.Method [argument], as a UI button or an event trigger calls it.
    static void Call(string target, string argument)
    {
        int dot = target.LastIndexOf('.');
        GameObject gameObject = Player.Scene.FirstOrDefault(o => dot > 0 && o.name == target.Substring(0, dot));
        foreach (Component component in gameObject?.GetComponents<Component>() ?? new Component[0])
        {
            MethodInfo method = component.GetType().GetMethod(target.Substring(dot + 1));
            if (method != null)
            {
                try
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { argument });
                }
                catch (TargetInvocationException e)
                {
                    // Logged and passed over, as the engine does with an event handler's exception.
                    Console.WriteLine(e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("No such object or method: " + target);
    }

    static void Show()
    {
        foreach (GameObject gameObject in Player.Scene)
        {
            Console.WriteLine($"{gameObject.name} ({(gameObject.activeSelf ? "active" : "inactive")}) at {gameObject.transform.position}");
            foreach (Component component in gameObject.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                // The component's own public fields and properties, not those of every component.
                var values = component.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.DeclaringType.IsSubclassOf(typeof(Component)) && m.DeclaringType != typeof(MonoBehaviour))
                    .Select(m => m is FieldInfo f ? $"{f.Name}={Format(f.GetValue(component))}"
                        : m is PropertyInfo p ? $"{p.Name}={Format(p.GetValue(component))}" : null)
                    .Where(value => value != null);
                Console.WriteLine($"  {component.GetType().Name}: {string.Join(", ", values)}");
                if (component is TMP_Text text)
                {
                    TMP_TextInfo info = text.textInfo;
                    Console.WriteLine("    " + string.Join(" ", info.characterInfo.Select(c => $"'{c.character}' {info.meshInfo[0].colors32[c.vertexIndex]}")));
                }
            }
        }
        Console.WriteLine($"Screen {Screen.width}x{Screen.height} {Screen.fullScreenMode}, Application targetFrameRate {Application.targetFrameRate}, QualitySettings antiAliasing {QualitySettings.antiAliasing}");
    }

    static string Format(object value)
    {
        return value is GameObject gameObject ? gameObject.name : value is Component component ? component.gameObject.name : value is string text ? $"\"{text}\"" : $"{value}";
    }
}
