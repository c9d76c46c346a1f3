using UnityEngine;

namespace Assets.ZenraNo.UI
{
    /// <summary>
    /// Places its object at an edge (or the centre) of the FlexibleCamera's view, plus indent in
    /// app units (y up). A new indent takes effect at once, since windows slide by changing it
    /// every frame; the place is applied again when the camera's size changes.
    /// </summary>
    public class Anchor : MonoBehaviour
    {
        public enum Horizontal
        {
            Center,
            Left,
            Right
        }

        public enum Vertical
        {
            Center,
            Top,
            Bottom
        }

        public FlexibleCamera flexibleCamera;
        public Horizontal horizontal;
        public Vertical vertical;

        [SerializeField]
        private Vector2 _indent;

        public Vector2 indent
        {
            get { return _indent; }
            set
            {
                _indent = value;
                UpdatePosition();
            }
        }

        void Awake()
        {
            this.FindAndSetInNotNull(ref flexibleCamera);
            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize += UpdatePosition;
            }
        }

        void Start()
        {
            UpdatePosition();
        }

        void OnDestroy()
        {
            if (flexibleCamera)
            {
                flexibleCamera.OnChangeSize -= UpdatePosition;
            }
        }

        public void SetPosition(Vector2 indent)
        {
            this.indent = indent;
        }

        private void UpdatePosition()
        {
            this.FindAndSetInNotNull(ref flexibleCamera);

            float x = 0;
            if (horizontal == Horizontal.Left)
            {
                x = -flexibleCamera.width / 2f;
            }
            else if (horizontal == Horizontal.Right)
            {
                x = flexibleCamera.width / 2f;
            }

            float y = 0;
            if (vertical == Vertical.Top)
            {
                y = flexibleCamera.height / 2f;
            }
            else if (vertical == Vertical.Bottom)
            {
                y = -flexibleCamera.height / 2f;
            }

            Vector3 cameraPosition = flexibleCamera.transform.position;
            transform.position = new Vector3(cameraPosition.x + x + _indent.x, cameraPosition.y + y + _indent.y, transform.position.z);
        }
    }
}
