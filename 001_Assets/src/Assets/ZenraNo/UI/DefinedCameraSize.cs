/*
 * Scales its object uniformly so a design of width by height fits inside the flexible camera's
 * size, and recomputes whenever the camera raises its size-change event.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class DefinedCameraSize : MonoBehaviour
    {
        public FlexibleCamera flexibleCamera;
        public int width = 1024;
        public int height = 768;

        void Awake()
        {
            this.FindAndSetInNotNull(ref flexibleCamera);

            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize += UpdateSize;
            }
        }

        void OnDestroy()
        {
            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize -= UpdateSize;
            }
        }

        void UpdateSize()
        {
            var scaleX = (float) flexibleCamera.width / width;
            var scaleY = (float) flexibleCamera.height / height;
            // Min keeps both axes inside: a camera of 2048×768 against 1024×768 gives scaleX 2 and
            // scaleY 1, so the scale is 1.
            var availScale = Mathf.Min(scaleX, scaleY);

            gameObject.transform.localScale = availScale * Vector3.one;
        }
    }
}
