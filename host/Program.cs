// The example host: does Unity's part for the game on the stand-in engine. It loads the menu, runs
// frames at a fixed step and takes typed commands from standard input, one a line:
//   Type.Method [arg]   calls that public method on the live component of that type, as a click would
//   key A | key D       presses the key for the next frame
//   wait SECONDS        runs frames for that much game time
//   show                prints the active objects with their Text, Image sprite and alpha
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float STEP = 0.02f;

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
            try {
                Run(line);
            }
            catch (Exception e) {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Opens the menu and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        Engine.Load(0);
        Engine.Step(STEP);
    }

    public static void Run(string _command)
    {
        string[] words = _command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string arg = words.Length > 1 ? words[1].Trim() : null;

        switch (words[0]) {
            case "key":
                Input.Press(Enum.Parse<KeyCode>(arg, true));
                return;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / STEP); i > 0 && !Engine.QuitRequested; i--)
                    Engine.Step(STEP);
                return;
            case "show":
                foreach (GameObject obj in Engine.Objects)
                    if (obj.transform.parent == null)
                        Show(obj.transform, 0);
                return;
        }

        string[] names = words[0].Split('.');
        Type type = names.Length == 2 ? typeof(GameManager).Assembly.GetType(names[0]) : null;
        Component component = null;
        if (type != null)
            foreach (GameObject obj in Engine.Objects)
                if ((component = obj.GetComponent(type)) != null)
                    break;
        MethodInfo method = component == null ? null : type.GetMethod(names[1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null) {
            Console.WriteLine("no live component and method for " + words[0]);
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] args = parameters.Length == 0 ? null :
            new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    private static void Show(Transform _transform, int _depth)
    {
        if (!_transform.gameObject.activeSelf)
            return;
        string line = new string(' ', 2 * _depth) + _transform.gameObject.name;
        Text text = _transform.GetComponent<Text>();
        if (text != null)
            line += ": \"" + text.text.Replace("\n", "\\n") + "\"";
        Image image = _transform.GetComponent<Image>();
        if (image != null)
            line += " [" + (image.sprite == null ? "no sprite" : image.sprite.name) + ", alpha " + image.color.a.ToString(CultureInfo.InvariantCulture) + "]";
        Console.WriteLine(line);
        for (int i = 0; i < _transform.childCount; i++)
            Show(_transform.GetChild(i), _depth + 1);
    }
}
