/*
 * Scales its object by the ratio of the flexible camera's current size to its fixed size, measured
 * on height, on width or on the larger of the two, as fixedBy chooses. It runs on the camera's
 * size event and, in edit mode too, whenever fixedBy changes.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    [ExecuteInEditMode]
    public class PersonalRatioFixer : MonoBehaviour
    {
        public FlexibleCamera flexibleCamera;
        public FlexibleCamera.FixedBy fixedBy;
        /// <summary>
        /// Last fixedBy that was applied; FixedUpdate compares against it so that a change made in
        /// the inspector triggers a rescale.
        /// </summary>
        private FlexibleCamera.FixedBy _fixedBy;

        void Awake()
        {
            this.FindAndSetInNotNull(ref flexibleCamera);
            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize += UpdateScale;
            }
        }

        void OnDestroy()
        {
            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize -= UpdateScale;
            }
        }

        public void UpdateScale()
        {
            _fixedBy = fixedBy;

            float scale;
            switch (fixedBy)
            {
                case FlexibleCamera.FixedBy.Height:
                    scale = (float)flexibleCamera.height / flexibleCamera.fixedHeight;
                    break;
                case FlexibleCamera.FixedBy.Width:
                    scale = (float)flexibleCamera.width / flexibleCamera.fixedWidth;
                    break;
                default:
                    var scaleHeight = (float)flexibleCamera.height / flexibleCamera.fixedHeight;
                    var scaleWidth = (float)flexibleCamera.width / flexibleCamera.fixedWidth;
                    // Other values take the larger ratio: height 768 over 768 gives 1 and width
                    // 1280 over 1024 gives 1.25, so the scale is 1.25.
                    scale = Mathf.Max(scaleHeight, scaleWidth);
                    break;
            }

            transform.localScale = scale*Vector3.one;
        }

        void FixedUpdate()
        {
            if (_fixedBy != fixedBy)
            {
                UpdateScale();
            }
        }
    }
}
