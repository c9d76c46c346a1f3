// Headless stand-in for the Unity engine (4.6 API shape): Component and Behaviour.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tr; } }
        internal override string GetName() { return go == null ? objName : go.name; }

        internal override void SetName(string value)
        {
            if (go == null)
            {
                objName = value;
            }
            else
            {
                go.name = value;
            }
        }

        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool active { get { return go.active; } set { go.active = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        // Called on the clone after Instantiate copied the fields.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool onState;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Engine.RefreshComponent(this);
                }
            }
        }
    }
}
