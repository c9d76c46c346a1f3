/*
 * Relays the input messages it receives to another object by SendMessage. One flag per message
 * type chooses which of press, tap, drag and flexible drag are passed on. Messages whose flag is
 * off are dropped.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class EventProxy : MonoBehaviour
    {
        public GameObject target;
        public bool press;
        public bool tap;
        public bool drag;
        public bool flexibleDrag;

        public void OnPress(bool pressed)
        {
            if (press) Send("OnPress", pressed);
        }

        public void OnTap()
        {
            if (tap) Send("OnTap");
        }

        public void OnDrag(Vector2 delta)
        {
            if (drag) Send("OnDrag", delta);
        }

        public void OnFlexibleDrag(Vector2 delta)
        {
            if (flexibleDrag) Send("OnFlexibleDrag", delta);
        }

        /// <summary>
        /// Nothing is sent while target is unset, so the proxy does nothing until one is assigned.
        /// </summary>
        private void Send(string methodName, object value)
        {
            if (target)
            {
                target.SendMessage(methodName, value);
            }
        }

        private void Send(string methodName)
        {
            if (target)
            {
                target.SendMessage(methodName);
            }
        }
    }
}
