/*
 * Sets one text on several text meshes. When restrict is on, it shrinks the object uniformly so
 * that the widest and tallest mesh fit inside restrictSize in local units. Fitting runs on enable
 * and after each text change, and the scale never rises above 1.
 */
using System.Linq;
using UnityEngine;

namespace Assets.ZenraNo
{
    public class TextMeshSet : MonoBehaviour
    {
        public TextMesh[] textmeshes;

        public bool restrict;
        public Vector2 restrictSize;

        void OnEnable()
        {
            CheckSize();
        }

        public string text
        {
            // Every mesh gets the same text, and a null array makes the setter do nothing. The
            // getter reads only the first mesh.
            set
            {
                if (textmeshes != null)
                {
                    foreach (var tm in textmeshes)
                        tm.text = value;

                    CheckSize();
                }
            }

            get
            {
                if (textmeshes != null && textmeshes.Length > 0)
                    return textmeshes[0].text;

                return null;
            }
        }

        public void CheckSize()
        {
            if (!restrict)
                return;

            // Resets to unit scale first, so the bounds measure the text's natural size rather
            // than a previous fit.
            transform.localScale = Vector3.one;

            float scale;

            if (textmeshes == null || textmeshes.Length == 0)
            {
                scale = 1;
            }
            else
            {
                Bounds[] boundses = textmeshes.Select(tm => tm.renderer.bounds).ToArray();

                // В мировых координатах
                Vector2 maxSize = Vector2.zero;

                foreach (var b in boundses)
                {
                    maxSize.x = Mathf.Max(b.size.x, maxSize.x);
                    maxSize.y = Mathf.Max(b.size.y, maxSize.y);
                }

                // Для размера игнорируем масштабирование, которое происходит из-за родительского объекта
                maxSize = InvertSmartScale(maxSize);

                // For example, restrictSize (4, 1) and a measured size of (8, 0.5) give kx 0.5 and
                // ky 2, so the scale is 0.5. When both sizes already fit, the result is above 1
                // and is capped to 1.
                float kx = restrictSize.x / maxSize.x;
                float ky = restrictSize.y / maxSize.y;

                float _scale = Mathf.Min(kx, ky);
                scale = _scale < 1 ? _scale : 1;
            }

            transform.localScale = Vector3.one * scale;
        }

        Vector2 SmartScale(Vector2 size)
        {
            Vector3 parentScale = transform.parent ? transform.parent.lossyScale : Vector3.one;
            size.Scale(parentScale);
            return size;
        }

        Vector2 InvertSmartScale(Vector2 size)
        {
            Vector3 parentScale = transform.parent ? transform.parent.lossyScale : Vector3.one;
            Vector3 invertScale = new Vector3(1 / parentScale.x, 1 / parentScale.y, 1 / parentScale.z);
            size.Scale(invertScale);
            return size;
        }

        /// <summary>
        /// In the editor, draws the restrict box around each mesh, scaled by the parent so it
        /// matches what CheckSize compares against.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!restrict)
                return;

            if (textmeshes == null || textmeshes.Length == 0)
                return;

            foreach (var tm in textmeshes)
                Gizmos.DrawWireCube(tm.transform.position, SmartScale(restrictSize));
        }
    }
}
