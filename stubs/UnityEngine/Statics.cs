// Headless stand-in for the Unity engine (4.6 API shape): Time, Input, Screen, Application, Resources, Debug and small enums/attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float now, delta;
        internal static float fixedDelta = 0.02f;
        internal static float scale = 1f;
        internal static int frames;
        internal static bool inFixed;

        internal static void BeginFrame(float frameTime)
        {
            frames++;
            delta = frameTime * scale;
            now += delta;
        }

        public static float time { get { return now; } }
        public static float deltaTime { get { return inFixed ? fixedDelta : delta; } }
        public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
        public static float timeScale { get { return scale; } set { scale = value; } }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public enum ScreenOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        AutoRotation,
        Landscape = 3
    }

    // Keys and the left mouse button, set by the host through Engine; edges last one frame.
    public static class Input
    {
        internal static List<KeyCode> queued = new List<KeyCode>();
        internal static List<KeyCode> down = new List<KeyCode>();
        internal static Vector3 mousePos;
        internal static bool mouseWanted, mouseHeld, mouseDown, mouseUp;
        internal static DeviceOrientation orientation = DeviceOrientation.LandscapeLeft;

        internal static void BeginFrame()
        {
            down = queued;
            queued = new List<KeyCode>();
            mouseDown = mouseWanted && !mouseHeld;
            mouseUp = !mouseWanted && mouseHeld;
            mouseHeld = mouseWanted;
        }

        internal static void EndFrame()
        {
            down = new List<KeyCode>();
            mouseDown = false;
            mouseUp = false;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked in this stub, so here and in GetMouseButtonUp buttons 1 and 2
        /// always give false, while Unity reports them too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static Vector3 mousePosition { get { return mousePos; } }
        public static DeviceOrientation deviceOrientation { get { return orientation; } }
    }

    public static class Screen
    {
        internal static int w = 1280, h = 720;
        internal static ScreenOrientation orient = ScreenOrientation.LandscapeLeft;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        /// <summary>
        /// A fixed 160 in this stub, where Unity gives the dpi the device reports.
        /// </summary>
        public static float dpi { get { return 160f; } }

        public static ScreenOrientation orientation { get { return orient; } set { orient = value; } }
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }

        /// <summary>
        /// The fullscreen argument is ignored in this stub, while Unity also switches the window to
        /// or from fullscreen.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
        }
    }

    public static class Application
    {
        internal static int level = -1;
        internal static string levelName = "";

        public static int targetFrameRate = -1;

        public static int loadedLevel { get { return level; } }
        public static string loadedLevelName { get { return levelName; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name), null); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index, null); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return LoadLevelAsync(Engine.SceneIndex(levelName)); }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(index, op);
            return op;
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneIndex(levelName) >= 0; }
        /// <summary>
        /// In this stub the URL is only recorded in Engine.OpenedUrls, while Unity hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
        /// <summary>
        /// Only a flag in this stub, while Unity ends the running player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Host-registered objects first, then Resources/<path>.txt or .bytes beside the program as a TextAsset.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found) && found)
            {
                return found;
            }
            // Unless a TextAsset fits the requested type, an unregistered path gives null in this
            // stub, while Unity loads any asset type from a Resources folder.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            foreach (string ext in new[] { ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        /// <summary>
        /// The operation is already done when returned in this stub, while in Unity the unload
        /// finishes asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, prog = 1f }; }
    }

    // The console: the game has its own silent Debug, and nothing here reads the engine's messages.
    public static class Debug
    {
        public static void Log(object message) { }
        public static void LogError(object message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // Android interop: nothing to call here; calls do nothing and return default values.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
