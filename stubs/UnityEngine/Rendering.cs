// Headless stand-in for the Unity engine (4.6 API shape): renderers, sprites, textures, camera, text and particles as state holders; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            objName = source.objName;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public void SetColor(string propertyName, Color value)
        {
            // Only _Color is stored in this stub, while Unity sets whichever color property of the
            // shader is named.
            if (propertyName == "_Color")
            {
                color = value;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal bool seen;
        Material mat;
        bool ownMat;

        // An instance of its own on first use, as Unity's renderer.material.
        public Material material
        {
            get
            {
                if (!ownMat)
                {
                    mat = mat == null ? new Material() : new Material(mat);
                    ownMat = true;
                }
                return mat;
            }
            set
            {
                mat = value;
                ownMat = true;
            }
        }

        /// <summary>
        /// This stub gives a zero-size box at the position, while Unity's bounds enclose the
        /// rendered geometry.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal override void OnCloned() { ownMat = false; }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                return tm == null ? base.bounds : tm.Bounds;
            }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale, p = transform.position;
                var size = new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z));
                return new Bounds(p + Vector3.Scale(b.center, s), size);
            }
        }
    }

    public class Texture : Object
    {
        internal int w, h;

        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }

        /// <summary>
        /// The format and mipmap arguments are dropped in this stub, while Unity keeps the format
        /// and builds mip levels when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// SetPixel and Apply keep no pixel data in this stub, while in Unity SetPixel writes the
        /// pixel and Apply uploads the changes.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        // pivot is normalized (0..1) as in Sprite.Create; stored in pixels as Unity's Sprite.pivot.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class TextAsset : Object
    {
        byte[] data;

        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Engine.LiveObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabledFlag)
                    {
                        continue;
                    }
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                    // Unity's Camera.main gives null when no enabled camera is tagged MainCamera,
                    // so this fallback to the first enabled camera is the stub's own.
                    first = first ?? c;
                }
                return first;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Camera rotation and perspective projection are ignored here, while Unity applies
            // both.
            Vector3 p = transform.position;
            float unit = orthographicSize * 2f / Screen.height;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z + position.z);
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public float characterSize = 1f;
        public Color color = Color.white;

        // Text size from its length: a line is characterSize * fontSize / 10 units high, a character half as wide.
        internal Bounds Bounds
        {
            get
            {
                string[] lines = (text ?? "").Split('\n');
                int longest = 0;
                foreach (string l in lines)
                {
                    longest = Math.Max(longest, l.Length);
                }
                float line = characterSize * (fontSize > 0 ? fontSize : 13) / 10f;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(longest * line * 0.5f * s.x), Math.Abs(lines.Length * line * s.y), 0f));
            }
        }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public Material material = new Material();
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        /// <summary>
        /// Play and Stop do nothing here, while in Unity they start and stop emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
    }

    // Immediate-mode GUI: OnGUI is never called here; these draw nothing.
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
