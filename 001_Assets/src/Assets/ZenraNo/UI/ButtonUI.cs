/*
 * Shows one of two visuals for a button, swapping the normal and pressed objects on press
 * messages.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class ButtonUI : MonoBehaviour
    {
        public GameObject normal;
        public GameObject pressed;
        public bool dragDenied;

        /// <summary>
        /// Resets to the normal look so a button disabled while held does not come back pressed;
        /// with dragDenied, dragging also cancels the pressed look.
        /// </summary>
        private void OnEnable()
        {
            OnPress(false);
        }

        public void OnPress(bool press)
        {
            if (normal)
            {
                normal.SetActive(!press);
            }
            if (pressed)
            {
                pressed.SetActive(press);
            }
        }

        public void OnDrag(Vector2 delta)
        {
            if (dragDenied)
            {
                OnPress(false);
            }
        }
    }
}
