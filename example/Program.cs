/*
 * Drives the game from standard input until it ends. Each non-blank line becomes one command,
 * followed by one played frame. The commands are "show" to print the scene tree, "wait" to play
 * for a number of seconds, "key" to press a key, and "Type.Method" to call a public method on the
 * first active component of that type. All game state lives in EngineHost, so every command sees
 * whatever the frames before it left behind.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays Unity's part on a terminal: loads the scenes, calls the scripts, and turns each line typed
// into a tap on a button, then plays one frame.
public static class Program
{
    public static void Main()
    {
        // Registers a builder for every scene name before the first load, since a scene can only
        // be built from a registered builder.
        Scenes.Register();
        Open("Main Menu");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped and play no frame.
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                // Splits only at the first space, so the rest stays one argument: "X.Y a b" gives
                // "X.Y" and "a b".
                Run(line.Trim().Split(' ', 2));
                // Playing a frame after each command lets queued destroys, a requested scene load
                // and a pressed key take effect before the next line is read.
                EngineHost.PlayFrame();
            }
        }
    }

    // Loads the scene and plays until its Starts have run: one frame loads it, the next starts it.
    public static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.PlayFrame();
        EngineHost.PlayFrame();
    }

    // The first active component of that type, the persistent Game Manager's included.
    public static Component FindActive(Type type)
    {
        // Objects are searched in the order they went live, and inactive ones are skipped, so
        // components on hidden panels are never picked.
        return EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
    }

    private static void Run(string[] words)
    {
        // The argument is null when the line has a single word.
        string argument = words.Length > 1 ? words[1].Trim() : null;
        if (words[0] == "show")
        {
            Console.WriteLine("Scene: " + EngineHost.SceneName);
            foreach (GameObject root in EngineHost.Objects.Where(o => o.transform.parent == null))
            {
                Show(root.transform, "  ");
            }
        }
        else if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Play rounds seconds to whole frames: "wait 1" plays 50 frames of 0.02 s, and Main
            // then plays one more. The invariant culture makes "0.5" parse the same under any
            // locale.
            EngineHost.Play(seconds);
        }
        else if (words[0] == "key" && Enum.TryParse(argument, out KeyCode key))
        {
            // The key is read by Input in the next frame, which the frame Main plays after this
            // command supplies.
            EngineHost.PressKey(key);
        }
        else if (words[0].Contains('.'))
        {
            // Only the first two dot-separated parts are used; "A." gives an empty method name,
            // which is reported as unknown.
            Tap(words[0].Split('.')[0], words[0].Split('.')[1], argument);
        }
        else
        {
            // "wait" or "key" followed by an argument that does not parse also ends up here.
            Console.WriteLine("Unknown command: " + string.Join(" ", words));
        }
    }

    // Calls the public method on the active component of that type, as a button would.
    private static void Tap(string typeName, string methodName, string argument)
    {
        // Assembly.GetType needs the full type name, so a type inside a namespace must be typed
        // with that namespace.
        Type type = typeof(GameManager).Assembly.GetType(typeName);
        Component component = type == null ? null : FindActive(type);
        // The overload is chosen by parameter count: none without an argument, one with an
        // argument. The first match wins.
        MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (type == null || method == null)
        {
            Console.WriteLine("Unknown " + (type == null ? "type " + typeName : "method " + typeName + "." + methodName)
                + (argument == null ? " without" : " with") + " an argument");
        }
        else if (component == null)
        {
            Console.WriteLine("No active " + typeName + " in this scene");
        }
        else
        {
            try
            {
                // The text argument is converted to the parameter's type, so "3" becomes an int. A
                // failed conversion throws and is reported below.
                object[] arguments = method.GetParameters()
                    .Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                object result = method.Invoke(component, arguments);
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine(result);
                }
            }
            catch (Exception error)
            {
                // Invoke wraps exceptions thrown by the called method, so the inner message is the
                // one that explains the failure.
                Console.WriteLine("Error: " + (error.InnerException ?? error).Message);
            }
        }
    }

    // Prints an active object and its active children, each with what it shows.
    private static void Show(Transform t, string indent)
    {
        // An inactive object hides its whole subtree, so neither it nor any of its children is
        // printed.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string line = indent + t.gameObject.name;
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        Renderer renderer = t.GetComponent<Renderer>();
        if (text)
        {
            // Newlines are flattened so that each object stays on one output line.
            line += ": \"" + text.text?.Replace("\n", " ") + "\"";
        }
        if (image)
        {
            line += ": image " + image.sprite?.name;
        }
        if (renderer)
        {
            line += ": rotation " + t.rotation.eulerAngles;
            // The emission colour is shown only while the material's emission keyword is on.
            if (renderer.material != null && renderer.material.IsKeywordEnabled("_EMISSION"))
            {
                line += ", emission " + renderer.material.GetColor("_EmissionColor");
            }
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), indent + "  ");
        }
    }
}
