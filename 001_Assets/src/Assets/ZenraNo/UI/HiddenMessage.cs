/*
 * Keeps a single persistent overlay that, once toggled on, prints the message, the screen dpi and
 * the loaded level name in the bottom-right corner. The toggle is a mouse gesture. Update records
 * the stroke as corner points, and on release ProcessResult turns consecutive points into snapped
 * directions and compares them with the secret built in Start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class HiddenMessage : MonoBehaviour
    {
        private static HiddenMessage instance;
        private bool show;

        public string message;

        private string finalMessage;

        private Vector2 textSize;
        private GUIStyle guiStyle;
        private List<Vector2> capturedPoints = new List<Vector2>();
        private bool captured;

        private List<int> secret = new List<int>();
        /// <summary>
        /// Number of direction buckets; with 4, Snap maps right, up, left and down to 0, 1, 2 and
        /// 3.
        /// </summary>
        private int ANGLES_COUNT = 4;

        /// <summary>
        /// The first instance survives scene loads, and any later copy destroys itself here.
        /// </summary>
        void Awake()
        {
            if (instance)
                Destroy(gameObject);
            else
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        void Start()
        {
            Rebuild();
            {
                var secretTemp = new List<Vector2>();
                var strokeDirections = new List<Vector2>()
                {
                    new Vector2(1, 0),
                    new Vector2(0, -1),
                    new Vector2(-1, 0),
                    new Vector2(0, 1)
                };

                // The secret is the strokes right, down, left and up repeated three times, which
                // snap to 0, 3, 2, 1 three times over, twelve directions in all.
                const int COUNT = 3;

                for (int i = 0; i < COUNT; i++)
                {
                    secretTemp.AddRange(strokeDirections);
                }

                secret.AddRange(secretTemp.Select(p => VectorToSnap(p)));
            }

            guiStyle = new GUIStyle();
            // A 1×1 half-transparent black texture serves as the label background.
            var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.5f));
            texture.Apply();
            guiStyle.normal.background = texture;
            guiStyle.normal.textColor = Color.white;
        }

        /// <summary>
        /// Rebuilt on each level load because the text includes the loaded level name.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            var sb = new StringBuilder();
            sb.Append(message).Append('\n');
            sb.Append(Screen.dpi).Append("dpi").Append('\n');
            sb.Append(Application.loadedLevelName);

            finalMessage = sb.ToString();

            var lines = finalMessage.Split('\n');
            var maxLineLength = lines.UnityMax(str => str.Length);
            var lineCount = lines.Length;
            // Box size is estimated at 7 px per character and 15 px per line, so a value of 20
            // with 3 lines gives 140×45.
            textSize = new Vector2(maxLineLength * 7, lineCount * 15);
        }

        void OnGUI()
        {
            if (!show)
            {
                return;
            }
            GUI.Label(new Rect(Screen.width - textSize.x, Screen.height - textSize.y, textSize.x, textSize.y), finalMessage, guiStyle);
        }

        void Update()
        {
            var isDown = Input.GetMouseButtonDown(0);
            var isUp = Input.GetMouseButtonUp(0);
            var mousePoint = (Vector2)Input.mousePosition;
            if (isDown)
            {
                capturedPoints.Clear();
                capturedPoints.Add(mousePoint);
                captured = true;
            }

            if (isUp)
            {
                ProcessResult();
                captured = false;
            }

            // The press frame is skipped because its point was just recorded.
            if (captured && !isDown)
            {
                var current = mousePoint;
                var prev = capturedPoints[capturedPoints.Count - 1];
                var diff = (prev - current);
                // A point counts only after the mouse moves more than a twentieth of the screen
                // height from the last one, for example 54 px on a 1080 px screen.
                var THRESHOLD = Screen.height/20f;
                var delta = diff.magnitude;

                if (delta > THRESHOLD)
                {
                    if (capturedPoints.Count > 1)
                    {
                        var prev2 = capturedPoints[capturedPoints.Count - 2];
                        var prevPair = prev - prev2;
                        var currentPair = current - prev;
                        int p1 = VectorToSnap(prevPair);
                        int p2 = VectorToSnap(currentPair);

                        // A move in the same direction as the previous segment extends it by
                        // moving the last point, so a straight stroke stays one segment; a turn
                        // starts a new one.
                        if (p1 == p2)
                        {
                            capturedPoints[capturedPoints.Count - 1] = current;
                        }
                        else
                        {
                            capturedPoints.Add(current);
                        }
                    }
                    else
                    {
                        capturedPoints.Add(current);
                    }
                }
            }
        }

        int VectorToSnap(Vector2 v)
        {
            return Snap(Mathf.Atan2(v.y, v.x));
        }

        int Snap(float angle)
        {
            if (angle < 0f)
            {
                // Shifts negative Atan2 results into 0 to 2π, so (0,-1) gives -π/2, then 3π/2,
                // then 3; the modulo wraps a rounded 4 back to 0.
                angle = Mathf.PI * 2 + angle;
            }
            return Mathf.RoundToInt(angle / (Mathf.PI * 2) * ANGLES_COUNT) % ANGLES_COUNT;
        }

        void ProcessResult()
        {
            var res = new List<int>();

            for (int i = 0; i < capturedPoints.Count - 1; i++)
            {
                var a = capturedPoints[i];
                var b = capturedPoints[i + 1];
                res.Add(VectorToSnap(b - a));
            }

            // A stroke with the wrong number of segments fails on the count alone; a full match
            // toggles the overlay on or off.
            if (res.Count == secret.Count)
            {
                if (res.SequenceEqual(secret))
                {
                    show = !show;
                }
            }
        }
    }
}
