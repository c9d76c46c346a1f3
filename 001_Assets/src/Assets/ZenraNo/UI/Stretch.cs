/*
 * Scales a sprite against the flexible camera's size by the mode in byCoord: fit to width, fit to
 * height, cover both axes with one factor, or stretch each axis separately. The screen size is
 * polled each fixed step, and the scale is recomputed only when it changes.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Stretch : MonoBehaviour
    {
        public enum ByCoord
        {
            None = 0,
            X = 1,
            Y = 2,
            Auto = 3,
            Stretch = 4
        }

        public ByCoord byCoord;
        public FlexibleCamera flexibleCamera;

        SpriteRenderer spriteRenderer;

        /// <summary>
        /// Both start at 0, so the first FixedUpdate, called from Start, differs for any nonzero
        /// screen and applies the scale.
        /// </summary>
        int lastWidth;
        int lastHeight;

        void Start()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            FixedUpdate();
        }

        void UpdateScale()
        {
            var sprite = spriteRenderer.sprite;

            // A missing sprite or the None mode leaves the current scale unchanged.
            if (sprite && byCoord != ByCoord.None)
            {
                // Sprite bounds are in world units; a 4×3 sprite against a camera width of 8 and
                // height of 9 gives 2 for X, 3 for Y, 3 for Auto and (2, 3) for Stretch.
                var size = sprite.bounds.size;
                var width = size.x;
                var height = size.y;
                Vector2 scale;

                switch (byCoord)
                {
                    case ByCoord.X:
                        
                        var scaleByWidth = flexibleCamera.width/width;
                        scale = new Vector2(scaleByWidth, scaleByWidth);

                        break;

                    case ByCoord.Y:
                        
                        var scaleByHeight = flexibleCamera.height / height;
                        scale = new Vector2(scaleByHeight, scaleByHeight);
                        
                        break;

                    case ByCoord.Auto:

                        var scaleX = flexibleCamera.width/width;
                        var scaleY = flexibleCamera.height/height;
                        var max = Mathf.Max(scaleX, scaleY);
                        scale = new Vector2(max, max);

                        break;

                    case ByCoord.Stretch:

                        var scaleX2 = flexibleCamera.width/width;
                        var scaleY2 = flexibleCamera.height/height;
                        scale = new Vector2(scaleX2, scaleY2);

                        break;

                    default:
                        scale = Vector2.one;
                        break;
                }

                // The Vector2 converts implicitly to a Vector3, so the z scale becomes 0.
                transform.localScale = scale;
            }
        }

        void FixedUpdate()
        {
            if (lastWidth != Screen.width || lastHeight != Screen.height)
            {
                lastWidth = Screen.width;
                lastHeight = Screen.height;

                UpdateScale();
            }
        }
    }
}
