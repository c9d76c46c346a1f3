// What the tests drive the game with: the host's scene, and the messages its buttons send.
using System.Linq;
using UnityEngine;

static class Play
{
    /// <summary>
    /// A first start of the game on a new machine, up to the main menu.
    /// </summary>
    public static void Fresh()
    {
        Engine.Reset();
        MainScene.Start();
    }

    /// <summary>
    /// The program started again on the same machine, up to the main menu.
    /// </summary>
    public static void Again()
    {
        Engine.Restart();
        MainScene.Start();
    }

    /// <summary>
    /// What a button does: SendMessage to the active object of that name.
    /// </summary>
    public static void Send(string name, string method, string value = "")
    {
        GameObject target = GameObject.Find(name);
        Xunit.Assert.True(target != null, name + " is not active");
        target.SendMessage(method, value);
    }

    /// <summary>
    /// Runs frames until the condition holds; a web request that the game waits for takes real
    /// time, so this gives up after ten seconds of it.
    /// </summary>
    public static void Until(System.Func<bool> condition)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < 10)
        {
            Engine.Step();
        }
        Xunit.Assert.True(condition(), "still waiting after ten seconds");
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// The text of the active label of that name (TextMesh or uGUI Text).
    /// </summary>
    public static string Label(string name)
    {
        GameObject go = Engine.SceneObjects.First(o => o.name == name && o.activeInHierarchy);
        TextMesh mesh = go.GetComponent<TextMesh>();
        return mesh != null ? mesh.text : go.GetComponent<UnityEngine.UI.Text>().text;
    }
}
