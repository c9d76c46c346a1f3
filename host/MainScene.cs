// The host's part that Unity's scene file would play: builds the game's main scene in code and runs
// it until the main menu shows. The objects the code finds each other through are stated in
// MainScene.Objects.cs; every other inspector reference gets a blank placeholder here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    public const string Name = "main";

    /// <summary>
    /// Registers the scene with the engine; the prefabs it instantiates are made once here.
    /// </summary>
    public static void Register()
    {
        MakePrefabs();
        Engine.RegisterScene(Name, Build);
    }

    /// <summary>
    /// Registers and loads the scene, then runs frames until the splash has gone and the main menu
    /// shows.
    /// </summary>
    public static void Start()
    {
        Register();
        Engine.LoadScene(Name);
        for (float t = 0; !MenuShown; t += Engine.FrameTime)
        {
            if (t > 60)
            {
                throw new InvalidOperationException("The main menu did not show within 60 s.");
            }
            Engine.Step();
        }
    }

    public static bool MenuShown
    {
        get
        {
            return SplashScreen.instance != null && !SplashScreen.instance.gameObject.activeSelf
                && MainMenuController.main != null && MainMenuController.main.gameObject.activeInHierarchy;
        }
    }

    // ---- building ----

    // Roots in the order they are made (Start order) and woken (Awake order), and placeholders'
    // parents where they are not the component's own object.
    static List<GameObject> roots;
    static HashSet<GameObject> inactiveRoots;
    static Dictionary<Component, GameObject> placeUnder;

    // Placeholder objects start inactive when their field names a window, or is one of these.
    static readonly string[] StartInactive = { "buyFullVersion" };

    // Components a placeholder of the key type brings along, because the code looks them up on it.
    static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>
    {
        { typeof(UserObject), new[] { typeof(Mask) } },
        { typeof(ParticleSystem), new[] { typeof(ParticleSystemRenderer) } },
    };

    static void Build()
    {
        roots = new List<GameObject>();
        inactiveRoots = new HashSet<GameObject>();
        placeUnder = new Dictionary<Component, GameObject>();
        BuildObjects();
        FillPlaceholders(roots, true);
        foreach (GameObject root in roots)
        {
            if (!inactiveRoots.Contains(root))
            {
                root.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A root object; all roots wake in the order made, once the scene is filled. An inactive one
    /// stays off until the code opens it.
    /// </summary>
    static GameObject Root(string name, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        if (!active)
        {
            inactiveRoots.Add(go);
        }
        return go;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static GameObject[] Children(GameObject parent, string name, int count, bool active = true)
    {
        var all = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = Child(parent, name + i, active);
        }
        return all;
    }

    static T[] Children<T>(GameObject parent, string name, int count) where T : Component
    {
        var all = new T[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = Child<T>(parent, name + i);
        }
        return all;
    }

    static T[] Blanks<T>(string name, int count) where T : UnityEngine.Object
    {
        var all = new T[count];
        for (int i = 0; i < count; i++)
        {
            all[i] = (T)Blank(typeof(T), name + i);
        }
        return all;
    }

    /// <summary>
    /// A prefab asset: outside the scene until instantiated.
    /// </summary>
    static GameObject Prefab(string name)
    {
        return Engine.Prefab(new GameObject(name));
    }

    // ---- placeholders ----

    /// <summary>
    /// Gives every unset inspector field of the game's behaviours under these roots a blank
    /// value: an object named after the field (with the component its type asks for), an empty
    /// array or list, "", a flat curve, a blank asset. Behaviours on placeholders are filled too.
    /// In the scene a field whose behaviour type has exactly one instance links to it.
    /// </summary>
    static void FillPlaceholders(IEnumerable<GameObject> trees, bool linkInScene)
    {
        var queue = new Queue<MonoBehaviour>();
        var single = new Dictionary<Type, MonoBehaviour>();
        var seen = new HashSet<Type>();
        foreach (GameObject tree in trees)
        {
            foreach (MonoBehaviour mb in tree.GetComponentsInChildren<MonoBehaviour>(true))
            {
                queue.Enqueue(mb);
                if (!seen.Add(mb.GetType()))
                {
                    single.Remove(mb.GetType());
                }
                else
                {
                    single[mb.GetType()] = mb;
                }
            }
        }
        if (!linkInScene)
        {
            single.Clear();
        }
        while (queue.Count > 0)
        {
            MonoBehaviour mb = queue.Dequeue();
            if (mb.GetType().Assembly != typeof(Game).Assembly)
            {
                continue;
            }
            GameObject under;
            if (!placeUnder.TryGetValue(mb, out under))
            {
                under = mb.gameObject;
            }
            FillFields(mb, under, "", single, queue);
        }
    }

    static void FillFields(object target, GameObject under, string prefix, Dictionary<Type, MonoBehaviour> single, Queue<MonoBehaviour> queue)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
                if (!serialized || f.IsInitOnly || f.IsDefined(typeof(HideInInspector), false))
                {
                    continue;
                }
                object value = f.GetValue(target);
                object blank = BlankFor(f.FieldType, value, prefix + f.Name, under, single, queue);
                if (blank != null)
                {
                    f.SetValue(target, blank);
                }
            }
        }
    }

    /// <summary>
    /// The blank a field of this type gets, or null to leave it as it is.
    /// </summary>
    static object BlankFor(Type type, object value, string name, GameObject under, Dictionary<Type, MonoBehaviour> single, Queue<MonoBehaviour> queue)
    {
        bool unset = value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value);
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            if (unset)
            {
                return type.IsArray ? (object)Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
            }
            var list = (IList)value;
            for (int i = 0; i < list.Count; i++)
            {
                object item = list[i] == null ? BlankFor(element, null, name + i, under, single, queue) : null;
                if (item != null)
                {
                    list[i] = item;
                }
            }
            return null;
        }
        if (!unset)
        {
            return null;
        }
        if (type == typeof(string))
        {
            return "";
        }
        if (type == typeof(AnimationCurve))
        {
            return AnimationCurve.Linear(0, 1, 1, 1);
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            MonoBehaviour linked;
            if (single.TryGetValue(type, out linked))
            {
                return linked;
            }
            if (type.IsAbstract)
            {
                return null;
            }
            bool active = type != typeof(GameObject) || (!name.ToLower().Contains("window") && Array.IndexOf(StartInactive, name) < 0);
            GameObject go = Child(under, name, active);
            if (type == typeof(GameObject))
            {
                return go;
            }
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            Component c = go.AddComponent(type);
            Type[] more;
            if (Companions.TryGetValue(type, out more))
            {
                foreach (Type m in more)
                {
                    go.AddComponent(m);
                }
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                queue.Enqueue(mb);
            }
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            return Blank(type, name);
        }
        if (type.IsClass && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            object plain = Activator.CreateInstance(type);
            FillFields(plain, under, name + ".", single, queue);
            return plain;
        }
        return null;
    }

    /// <summary>
    /// A blank asset (sprite, clip, texture, material, text...) named after the field.
    /// </summary>
    static UnityEngine.Object Blank(Type type, string name)
    {
        UnityEngine.Object asset;
        if (type == typeof(TextAsset))
        {
            asset = new TextAsset("");
        }
        else if (type == typeof(Texture) || type == typeof(Texture2D))
        {
            asset = new Texture2D(1, 1);
        }
        else
        {
            asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        }
        asset.name = name;
        return asset;
    }
}
