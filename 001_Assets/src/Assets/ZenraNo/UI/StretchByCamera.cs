/*
 * Scales its object uniformly from the flexible camera's size against a base size, recomputing
 * only when the polled screen size changes. Start forces the first pass because the cached sizes
 * start at 0.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class StretchByCamera : MonoBehaviour
    {
        public FlexibleCamera flexibleCamera;
        public int baseWidth;
        public int baseHeight;

        int lastWidth;
        int lastHeight;

        void Start()
        {
            FixedUpdate();
        }

        void FixedUpdate()
        {
            if (lastWidth != Screen.width || lastHeight != Screen.height)
            {
                lastWidth = Screen.width;
                lastHeight = Screen.height;

                UpdateSize();
            }
        }

        void UpdateSize()
        {
            float ratioCurrent = (float) flexibleCamera.width/flexibleCamera.height;
            float ratioBase = (float) baseWidth/baseHeight;

            float scale;
            // An aspect wider than the base scales by width and any other scales by height, so the
            // larger factor always wins: base 1024×768 with a camera of 1280×720 gives 1.25, not
            // 0.94.
            if (ratioCurrent > ratioBase)
            {
                scale = (float) flexibleCamera.width/baseWidth;
            }
            else
            {
                scale = (float) flexibleCamera.height/baseHeight;
            }

            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
