using UnityEngine;

namespace Assets.ZenraNo.UI
{
    /// <summary>
    /// Places its object at the centre of the FlexibleCamera's view, plus indent in app units
    /// (y up). A new indent takes effect at once, since windows slide by changing it
    /// every frame; the place is applied again when the camera's size changes.
    /// </summary>
    public class Anchor : MonoBehaviour
    {
        public FlexibleCamera flexibleCamera;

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
            Vector3 cameraPosition = flexibleCamera.transform.position;
            transform.position = new Vector3(cameraPosition.x + _indent.x, cameraPosition.y + _indent.y, transform.position.z);
        }
    }
}
