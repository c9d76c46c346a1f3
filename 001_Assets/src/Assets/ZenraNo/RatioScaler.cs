/*
 * Once, in Awake, shrinks the object's x and y scale when the screen is wider than normalRatio and
 * leaves z alone. For example, 1920×1080 gives a ratio of 1.78 and a factor of 1.34/1.78 ≈ 0.75,
 * while narrower screens keep factor 1.
 */
using UnityEngine;

namespace Assets.ZenraNo
{
    public class RatioScaler : MonoBehaviour
    {
        public float normalRatio = 1.34f;

        void Awake()
        {
            DoScale();
        }

        private float GetCurrentRatio()
        {
            return (float)Screen.width / (float)Screen.height;
        }

        private void DoScale()
        {
            float currentRatio = GetCurrentRatio();

            float scaleFactor;
            if (currentRatio > normalRatio)
                scaleFactor = normalRatio / currentRatio;
            else
                scaleFactor = 1;

            Vector3 curScale = transform.localScale;
            Vector3 newScale = curScale * scaleFactor;
            newScale.z = curScale.z;

            transform.localScale = newScale;
        }
    }
}
