// Headless stand-in for the Unity engine (4.6 API shape): GameObject with its components, activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool assetRoot;
        internal bool keep;
        internal bool dying;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objName = name;
            tr = new Transform();
            Attach(tr);
            Engine.Register(this);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeFlag; } }

        // Active itself and up the parents, and part of the scene (not a prefab asset, not being destroyed).
        public bool activeInHierarchy
        {
            get
            {
                if (!activeFlag || dying || destroyed)
                {
                    return false;
                }
                Transform p = tr.parentTr;
                return p == null ? !assetRoot : p.gameObject.activeInHierarchy;
            }
        }

        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool IsAsset { get { return tr.root.gameObject.assetRoot; } }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Component AddComponent(Type componentType)
        {
            // Only m_Type0 of each RequireComponent attribute is read here, while Unity also adds
            // the second and third types that the attribute can name.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            Collect(type, list, false, true);
            return list.ToArray();
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        internal static T[] Cast<T>(Component[] found)
        {
            var result = new T[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        internal void Collect(Type type, List<Component> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !(IsAsset ? activeFlag : activeInHierarchy))
            {
                return;
            }
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    list.Add(c);
                }
            }
            if (children)
            {
                foreach (Transform child in tr.children)
                {
                    child.gameObject.Collect(type, list, true, includeInactive);
                }
            }
        }

        public Component GetComponentInChildren(Type type)
        {
            var list = new List<Component>();
            Collect(type, list, true, false);
            return list.Count > 0 ? list[0] : null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, list, true, includeInactive);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public void SendMessage(string methodName) { Engine.OnMain(() => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver)); }
        public void SendMessage(string methodName, object value) { Engine.OnMain(() => Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver)); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.OnMain(() => Messages.Send(this, methodName, value, true, options));
        }

        /// <summary>
        /// Matches only the whole name of an active object; Unity's GameObject.Find also accepts a
        /// path whose parts are separated by '/'.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.objName == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
