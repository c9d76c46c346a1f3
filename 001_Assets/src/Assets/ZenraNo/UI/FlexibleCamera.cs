using System;
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    /// <summary>
    /// Keeps the orthographic camera at a virtual resolution in app units: fixedHeight high (the
    /// width follows the screen's aspect), fixedWidth wide, or, with Auto, the smallest size that
    /// shows all of fixedWidth×fixedHeight. The screen is polled, and OnChangeSize fires whenever
    /// the size changes, and once at Start for those that subscribed in Awake or OnEnable.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class FlexibleCamera : MonoBehaviour
    {
        public enum FixedBy
        {
            Width,
            Height,
            Auto
        }

        public FixedBy fixedBy = FixedBy.Height;
        public int fixedWidth = 1024;
        public int fixedHeight = 768;

        public event Action OnChangeSize;

        /// <summary>
        /// Virtual width in app units, for the screen as it is now: components that poll the
        /// screen in FixedUpdate read it before this camera's Update has seen the change.
        /// </summary>
        public int width
        {
            get
            {
                int w, h;
                Measure(out w, out h);
                return w;
            }
        }

        /// <summary>
        /// Virtual height in app units; the camera's orthographic size is half of it.
        /// </summary>
        public int height
        {
            get
            {
                int w, h;
                Measure(out w, out h);
                return h;
            }
        }

        private Camera cam;
        private int lastScreenWidth;
        private int lastScreenHeight;
        private FixedBy lastFixedBy;
        private int lastFixedWidth;
        private int lastFixedHeight;

        void Awake()
        {
            cam = GetComponent<Camera>();
            UpdateSize();
        }

        void Start()
        {
            if (OnChangeSize != null)
            {
                OnChangeSize();
            }
        }

        void Update()
        {
            if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height
                || lastFixedBy != fixedBy || lastFixedWidth != fixedWidth || lastFixedHeight != fixedHeight)
            {
                UpdateSize();
                if (OnChangeSize != null)
                {
                    OnChangeSize();
                }
            }
        }

        private void UpdateSize()
        {
            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;
            lastFixedBy = fixedBy;
            lastFixedWidth = fixedWidth;
            lastFixedHeight = fixedHeight;

            cam.orthographicSize = height / 2f;
        }

        private void Measure(out int w, out int h)
        {
            float aspect = (float)Screen.width / Screen.height;
            bool byWidth = fixedBy == FixedBy.Width
                || (fixedBy == FixedBy.Auto && aspect < (float)fixedWidth / fixedHeight);

            if (byWidth)
            {
                w = fixedWidth;
                h = Mathf.RoundToInt(fixedWidth / aspect);
            }
            else
            {
                h = fixedHeight;
                w = Mathf.RoundToInt(fixedHeight * aspect);
            }
        }

        /// <summary>
        /// Converts screen pixels (a position or a drag delta) to app units.
        /// </summary>
        public Vector2 ToAppCoord(Vector2 screen)
        {
            return screen * ((float)height / Screen.height);
        }
    }
}
