// The start: builds a scene (default SplashScreen), then reads commands on standard input, one a
// line, doing the engine's part: input, frames, menu buttons and the screen as text.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The scene named by the first argument is built before any input is read. Main returns 0 once
    /// standard input ends, whatever errors were reported on the way.
    /// </summary>
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : "SplashScreen");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A FormatException from parsing a number is reported as a bad command, and an
            // ArgumentException, such as LoadScene's for an unknown scene, is reported with its
            // message. Any other exception is not caught here and ends the loop.
            try
            {
                Command(line);
            }
            catch (FormatException)
            {
                Console.Error.WriteLine("bad command: " + line);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
        return 0;
    }

    /// <summary>Runs one command line of the start.</summary>
    public static void Command(string line)
    {
        line = line.Trim();
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Each command needs a minimum number of words. A swipe needs four coordinates (five
        // words), tap and click need three words, and frames, open and load need two. For example,
        // "tap 10" has two words, fewer than three, so it is rejected.
        int needed = words[0] == "swipe" ? 5 : words[0] == "tap" || words[0] == "click" ? 3 : words[0] == "frames" || words[0] == "open" || words[0] == "load" ? 2 : 1;
        if (words.Length < needed)
        {
            Console.Error.WriteLine("bad command: " + line);
            return;
        }
        // The rest keeps the spaces inside names. For example, "open MenuSystem/How To Play" gives
        // "MenuSystem/How To Play".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "frames":
                Engine.Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                // The press lasts one frame and the release comes in the next. SetPointer marks
                // the pointer as down only in the first held frame.
                Engine.SetPointer(true, Number(words[1]), Number(words[2]));
                Engine.Frame();
                Engine.SetPointer(false, Number(words[1]), Number(words[2]));
                Engine.Frame();
                break;
            case "swipe":
                float x1 = Number(words[1]), y1 = Number(words[2]), x2 = Number(words[3]), y2 = Number(words[4]);
                Engine.SetPointer(true, x1, y1);
                Engine.Frame();
                // This step adds ten evenly spaced moves. For example, x1 0 and x2 100 give x 10,
                // 20 … 100. With the press frame and the release frame, a swipe takes twelve
                // frames.
                for (int i = 1; i <= 10; i++)
                {
                    Engine.SetPointer(true, x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
                    Engine.Frame();
                }
                Engine.SetPointer(false, x2, y2);
                Engine.Frame();
                break;
            case "key":
                Engine.SetKey(true);
                Engine.Frame();
                // The release is not followed by a frame, so the key is up again before the next
                // command runs any frames.
                Engine.SetKey(false);
                break;
            case "click":
                // The last word is the method and everything before it is the object name, so
                // names may contain spaces. For example, "click Swipe Controls X" gives object
                // "Swipe Controls" and method "X".
                Click(rest.Substring(0, rest.LastIndexOf(' ')), words[words.Length - 1]);
                break;
            case "open":
                UnityEngine.Object prefab = Resources.Load(rest);
                // Instantiate puts a copy into the live scene. The prefab itself stays out of the
                // scene.
                if (prefab != null) UnityEngine.Object.Instantiate(prefab);
                else Console.Error.WriteLine("no prefab " + rest);
                break;
            case "load":
                Engine.LoadScene(rest);
                break;
            case "show":
                Console.Write(Scenes.Show());
                break;
            default:
                Console.Error.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>A UI button's click: METHOD on the live object NAME's components.</summary>
    public static void Click(string objectName, string method)
    {
        // Find gives the first live object with that name.
        GameObject target = GameObject.Find(objectName);
        if (target == null)
        {
            Console.Error.WriteLine("no live object named " + objectName);
            return;
        }
        // Scripts are tried in the object's component order. Only the first one that has a
        // parameterless instance method of that name, public or not, gets called.
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo found = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (found != null)
            {
                found.Invoke(script, null);
                return;
            }
        }
        Console.Error.WriteLine(objectName + " has no " + method);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
