// The start: loads the main scene, runs it until the main menu shows, prints the screen, then
// plays the commands typed on standard input (README: wait, send, key, show).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    public static void Main()
    {
        MainScene.Start();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            float seconds;
            KeyCode key;
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Engine.Run(seconds);
            }
            else if (words[0] == "send" && words.Length >= 3)
            {
                Send(words[1], words[2], words.Length > 3 ? words[3] : "");
            }
            else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out key))
            {
                Engine.PressKey(key);
                Engine.Step();
            }
            else if (words[0] == "key")
            {
                Console.WriteLine("no key " + (words.Length > 1 ? words[1] : ""));
            }
            else if (words[0] == "show")
            {
                Show();
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim());
            }
        }
        // Unity writes PlayerPrefs when the application quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// What a ButtonMessage does: SendMessage to the object of that name, active ones first.
    /// </summary>
    static void Send(string name, string method, string value)
    {
        GameObject target = Engine.SceneObjects.Where(go => go.name == name).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no object " + name);
        }
        else if (!target.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == method)))
        {
            Console.WriteLine("no method " + method + " on " + name);
        }
        else if (!target.activeInHierarchy)
        {
            Console.WriteLine(name + " is not active");
        }
        else
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The active windows and screens, then every active text that holds something.
    /// </summary>
    static void Show()
    {
        var active = Engine.SceneObjects.Where(go => go.activeInHierarchy).ToList();
        Console.WriteLine("windows: " + string.Join(", ", active.Where(go => IsWindow(go.name)).Select(go => go.name)));
        foreach (GameObject go in active)
        {
            TextMesh mesh = go.GetComponent<TextMesh>();
            Text text = go.GetComponent<Text>();
            string shown = mesh != null ? mesh.text : text != null && text.enabled ? text.text : null;
            if (!string.IsNullOrEmpty(shown))
            {
                string parent = go.transform.parent != null ? go.transform.parent.name + "/" : "";
                Console.WriteLine("  " + parent + go.name + ": " + Regex.Replace(shown, "<[^>]*>", ""));
            }
        }
    }

    static bool IsWindow(string name)
    {
        return name.ToLower().Contains("window") || name == "MainMenu" || name == "SplashScreen" || name == "DailyRewards" || name == "Settings";
    }
}
