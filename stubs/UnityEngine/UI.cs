// Headless stand-in for the Unity engine (4.6 API shape): uGUI components (UnityEngine.UI) as state holders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;

        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string value = "";

        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Mask : UIBehaviour
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field in this stub, so setting it raises no value-changed event as Unity's
        /// InputField does.
        /// </summary>
        public string text = "";
    }
}
