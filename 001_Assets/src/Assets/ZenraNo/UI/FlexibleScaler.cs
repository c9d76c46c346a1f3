/*
 * Scales its object so the desired camera's width and height fit inside the area the main
 * orthographic camera shows. It recomputes on the desired camera's size event and, because
 * orthographic size has no event, compares it with the cached value each fixed step.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class FlexibleScaler : MonoBehaviour
    {
        public Camera mainCamera;
        public FlexibleCamera desiredCamera;

        private float _orthographicSize;
        
        public void OnEnable()
        {
            desiredCamera.OnChangeSize += Handle;
            Handle();
        }

        public void OnDisable()
        {
            desiredCamera.OnChangeSize -= Handle;
        }

        private void Handle()
        {
            _orthographicSize = mainCamera.orthographicSize;
            var width = desiredCamera.width;
            var height = desiredCamera.height;

            if (width != 0 && height != 0)
            {
                // Visible height is twice the orthographic size: size 5 on a 1920×1080 screen
                // gives 10 by 17.78 world units, and for 1024×768 the smaller factor, 0.0130, is
                // used over 0.0174.
                var actualHeight = _orthographicSize*2;
                var actualWidth = Screen.width*(actualHeight/Screen.height);
                var desiredWidth = actualWidth / width;
                var desiredHeight = actualHeight / height;
                var scale = Mathf.Min(desiredWidth, desiredHeight);

                transform.localScale = Vector3.one*scale;
            }
        }

        void FixedUpdate()
        {
            var orthographicSize = mainCamera.orthographicSize;
            if (orthographicSize != _orthographicSize)
            {
                Handle();
            }
        }
    }
}
